/*
 * One projectile of a weapon item: flies straight at its speed until its life runs out, then
 * hides itself for reuse.
 */
using UnityEngine;

public class ItemWeaponShoot : MonoBehaviour
{
	public float speed = 30f;
	public float lifeTime = 3f;

	private Vector3 direction;
	private float time;

	public bool IsFlying
	{
		get { return gameObject.activeSelf; }
	}

	public void Shoot(Vector3 position, Vector3 shootDirection)
	{
		transform.position = position;
		direction = shootDirection.normalized;
		if (direction.sqrMagnitude > 0f)
		{
			transform.rotation = Quaternion.LookRotation(direction, Vector3.up);
		}
		time = 0f;
		gameObject.SetActive(true);
	}

	public void Update()
	{
		time += Time.deltaTime;
		transform.position += direction * speed * Time.deltaTime;
		if (time > lifeTime)
		{
			gameObject.SetActive(false);
		}
	}
}
