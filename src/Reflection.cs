/*
 * Draws a mirrored copy of this object's first child mesh when the object hovers above a water
 * track chunk near the player. Reflection data is recomputed only after the object has moved, and
 * each render reuses the cached matrix and material, drawing with the main camera on layer 17.
 */
using UnityEngine;

public class Reflection : MonoBehaviour 
{
	public const float REFLECTION_DRAW_DISTANCE = 300f;
	
	private MeshRenderer firstMeshRenderer;
	private MeshFilter firstMeshFilter;
	private Material reflectionMaterial;
	private Transform meshRendererTransform;
	private Transform trans;
	
	private TrackChunk lastChunkBelow;
	private bool renderReflection;
	private Matrix4x4 reflectionMatrix;
	
	/// <summary>
	/// Starts at an unlikely position so the first render computes reflection info.
	/// </summary>
	private Vector3 lastPosition = new Vector3(-1, -1, -1);
	
	public void Awake() 
	{
		trans = transform;
		firstMeshRenderer = GetComponentInChildren<MeshRenderer>();
		firstMeshFilter = GetComponentInChildren<MeshFilter>();
		
		if (firstMeshRenderer != null)
		{
			meshRendererTransform = firstMeshRenderer.transform;
		}
	}
	
	public void OnRenderObject()
	{
		if (trans.position != lastPosition)
		{
			// Position changed, re-calculate reflection info
			UpdateReflectionInfo();
		}
	
		if (renderReflection && reflectionMaterial != null && CloseToPlayer())
		{
			Mesh mesh = firstMeshFilter.sharedMesh;
			Graphics.DrawMesh(mesh, reflectionMatrix, reflectionMaterial, 17, Camera.mainCamera);
		}			
	}
	
	private bool CloseToPlayer()
	{
		PlayerAvatar player = CharHelper.GetAvatar();
		// Measured from the last recalculated position, not the live one.
		return player && (lastPosition - player.transform.position).magnitude < REFLECTION_DRAW_DISTANCE;
	}
	
	private void UpdateReflectionInfo()
	{	
		lastPosition = trans.position;
		
		TrackChunkHitInfo hitInfo = MonoBehaviorSingleton<TrackManager>.Instance.CurrentPath.GetChunkBelowInfo(lastPosition, Vector3.down, trans.forward, 0f);
		lastChunkBelow = hitInfo.chunk;
		
		if (lastChunkBelow != null)
		{
			float waterHeight = hitInfo.waypoint.position.y;
			// Three condition to be met
			// The bounds of the mesh are entirely above water level
			// The chunk bwlow is WATER
			// The filter and the mesh rendered should not be null
			renderReflection = firstMeshFilter != null && firstMeshRenderer != null
								&& (firstMeshRenderer.bounds.center.y - firstMeshRenderer.bounds.extents.y > waterHeight) 
								&& lastChunkBelow.trackMeshGenerator.type == TrackMeshGeneratorType.Water;
			
			if (renderReflection)
			{
				Matrix4x4 objectTrans = meshRendererTransform.localToWorldMatrix;
				// Mirrors the mesh in its local Z, then shifts it by twice its pivot's height
				// above the water: a pivot at 5 over water at 2 moves by -6, to -1.
				Matrix4x4 localMovement =  Matrix4x4.TRS(new Vector3(0, (waterHeight - meshRendererTransform.position.y) * 2, 0), Quaternion.identity, Vector3.one);
				Matrix4x4 localScale = Matrix4x4.TRS(Vector3.zero, Quaternion.identity, new Vector3(1, 1, -1));
				
				reflectionMatrix = localMovement * objectTrans * localScale;
				
				// This should only be called once
				if (reflectionMaterial == null)
				{
					// Stays null when the manager has no matching shader, which stops drawing and
					// repeats this lookup on the next recalculation.
					reflectionMaterial = ReflectionMaterialsManager.Instance.GetReflectionMaterial(firstMeshRenderer.sharedMaterial);
				}
			}
		}
		else
		{
			// With no chunk below, the flag is cleared so an old reflection is not drawn.
			renderReflection = false;	
		}
	}
}
