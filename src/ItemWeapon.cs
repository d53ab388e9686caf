/*
 * A trap that shoots: while the rider is ahead within range it fires one of its projectiles at the
 * rider from the muzzle, then reloads for the time the difficulty of the run gives.
 */
using UnityEngine;

public class ItemWeapon : Item
{
	public Transform muzzle;
	public ItemWeaponShoot[] shoots = new ItemWeaponShoot[0];
	public float range = 120f;
	public float defaultReloadTime = 2f;

	private float reload;

	protected override void OnInit()
	{
		base.OnInit();
		reload = 0f;
		for (int i = 0; i < shoots.Length; i++)
		{
			if (shoots[i] != null)
			{
				shoots[i].gameObject.SetActive(false);
			}
		}
	}

	/// <summary>
	/// Called after each shot; weapons play their sound or effect here.
	/// </summary>
	protected virtual void OnShoot(ItemWeaponShoot shoot)
	{
	}

	public virtual void Update()
	{
		reload -= Time.deltaTime;
		if (reload > 0f)
		{
			return;
		}
		Vector3 player = CharHelper.GetAvatarPosition();
		Transform from = muzzle != null ? muzzle : transform;
		Vector3 toPlayer = player - from.position;
		if (toPlayer.sqrMagnitude > range * range || toPlayer.sqrMagnitude < 1f)
		{
			return;
		}
		ItemWeaponShoot shoot = GetFreeShoot();
		if (shoot == null)
		{
			return;
		}
		shoot.transform.parent = null;
		shoot.Shoot(from.position, toPlayer);
		OnShoot(shoot);

		DifficultyByDistance difficulty = MonoBehaviorSingleton<DifficultyParameters>.Instance.GetDifficultyByDistance();
		reload = difficulty != null ? difficulty.trapShootReloadTime : defaultReloadTime;
	}

	private ItemWeaponShoot GetFreeShoot()
	{
		for (int i = 0; i < shoots.Length; i++)
		{
			if (shoots[i] != null && !shoots[i].IsFlying)
			{
				return shoots[i];
			}
		}
		return null;
	}
}
