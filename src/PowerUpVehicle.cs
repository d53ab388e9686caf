/*
 * Shows the vehicle a power-up grants by loading that vehicle's prefab, stripping it down to a
 * display-only model and placing it under the power-up's rotating transform with the currently
 * selected skin. Model paths and skins come from PowerUpManager, so its Reset must have filled
 * them before OnInit runs. When an avatar touches the power-up, the pickup succeeds only for the
 * allowed vehicle combinations, and the vehicle type is then handed to the avatar's flags.
 */
using System;
using UnityEngine;


public class PowerUpVehicle : PowerUp
{	
	public VehicleType vehicleTypeToEquip;
	public bool dontLoadModel;
	
	// Key to get vehicle path
	protected System.String path;
	
	protected override void OnInit ()
	{
		base.OnInit ();
		
		LoadSelectedVehicleMesh();
	}
	
	protected void LoadSelectedVehicleMesh()
	{
		if(!dontLoadModel)
		{
			System.String lastPath = path;
			path = PowerUpManager.Instance.GetVehiclePath(vehicleTypeToEquip);
			
			Texture skinToApply = PowerUpManager.Instance.GetVehicleSkin(vehicleTypeToEquip);
			
			if(lastPath == null || path != lastPath)
			{
				lastPath = path;
				// Lets load a different model
				GameObject model = Resources.Load(path) as GameObject;	
				if(model != null)
				{
					GameObject vehicleModel = Instantiate(model) as GameObject;
					
					// Physics, vehicle behaviour, lights and, for snow vehicles, trail targets are
					// removed so the copy is only a visual and cannot move, collide or light the
					// scene.
					if(vehicleModel.rigidbody)
					{
						Destroy(vehicleModel.rigidbody);
					}
					if(vehicleModel.collider)
					{
						Destroy(vehicleModel.collider);
					}
					if(vehicleModel.GetComponent<Vehicle>())
					{
						Destroy(vehicleModel.GetComponent<Vehicle>());
					}
					if(vehicleModel.GetComponent<VehicleSnowball>())
					{
						Destroy(vehicleModel.GetComponent<VehicleSnowball>());
					}
					
					Light[] l =  vehicleModel.gameObject.GetComponentsInChildren<Light>(true);
					foreach( Light light in l)
					{
						Destroy(light.gameObject);	
					}
					
					if(vehicleTypeToEquip == VehicleType.Snowmobile || vehicleTypeToEquip == VehicleType.Snowball)
					{
						VehicleTrailTarget[] vehicleTrailTargets =  vehicleModel.GetComponentsInChildren<VehicleTrailTarget>(true);
						foreach( VehicleTrailTarget trailTarget in vehicleTrailTargets)
						{
							Destroy(trailTarget);	
						}
					}
					
					// Deactivate the current vehicle meshes
					
					Renderer[] childeRenderer =  rotateTransform.gameObject.GetComponentsInChildren<Renderer>(true);
					// The power-up's own renderers are hidden before the new model is parented, so
					// the new model's renderers are not caught by this loop and stay visible.
					foreach( Renderer r in childeRenderer)
					{
						r.enabled = false;	
					}
					
					//Set new mesh
					
					vehicleModel.transform.parent = this.rotateTransform;
					vehicleModel.transform.localPosition = Vector3.zero;
					vehicleModel.transform.localRotation = Quaternion.identity;
					vehicleModel.transform.localScale = Vector3.one*0.9f;
					
					if(skinToApply)
					{
						CharBuilder.RecursiveReskin(vehicleModel.transform, skinToApply, false);
					}
				}
				else
				{
					Debug.LogWarning("Could not load vehicle prefab " + vehicleTypeToEquip +" for powerup, in path '" + path + "', switching to default");	
				}
			}
		}
	}

	protected override void OnHitByAvatar(Avatar avatar, Collider collider)
	{
		// && binds tighter than ||, so pickup happens when the avatar has no vehicle, is on a
		// jetpack, is on a snowmobile and this grants a bird or snowmobile, or this grants a
		// jetpack; otherwise the power-up stays on the track.
		if(	avatar.ActiveVehicleType == VehicleType.None 											|| 
			avatar.ActiveVehicleType == VehicleType.Jetpack 										||
			avatar.ActiveVehicleType == VehicleType.Snowmobile 										&& vehicleTypeToEquip == VehicleType.Bird			||
			avatar.ActiveVehicleType == VehicleType.Snowmobile 										&& vehicleTypeToEquip == VehicleType.Snowmobile		||
			vehicleTypeToEquip == VehicleType.Jetpack															)
		{
	        gameObject.SetActive(false);
			avatar.flags.VehicleHit(vehicleTypeToEquip);
		}
	}
}
