/*
 * The spear an eskimo throws. Init puts it back in the thrower's hand; ThrowSpear aims it where the
 * rider will be when the spear gets there (less precise on easier stretches of the run) and lets
 * it fly in an arc, hurting the rider as a trap does if it reaches it; Reset hides it.
 */
using UnityEngine;

public class SpearController : MonoBehaviour
{
	public Transform spear;
	public float spearSpeed = 60f;
	public float gravity = 9.8f;
	public float maxFlightTime = 4f;
	/// <summary>
	/// Metres from the rider's middle within which the flying spear hits it.
	/// </summary>
	public float hitRadius = 1f;

	private Transform hand;
	private Vector3 handLocalPosition;
	private Quaternion handLocalRotation;
	private bool flying;
	private Vector3 velocity;
	private float flightTime;
	private bool initialized;
	private PlayerAvatar aimedAt;

	private void Setup()
	{
		if (initialized)
		{
			return;
		}
		initialized = true;
		if (spear == null)
		{
			spear = transform;
		}
		hand = spear.parent;
		handLocalPosition = spear.localPosition;
		handLocalRotation = spear.localRotation;
	}

	/// <summary>
	/// The spear in the hand, ready to throw.
	/// </summary>
	public void Init()
	{
		Setup();
		flying = false;
		spear.parent = hand;
		spear.localPosition = handLocalPosition;
		spear.localRotation = handLocalRotation;
		spear.gameObject.SetActive(true);
	}

	/// <summary>
	/// Leaves the hand and flies toward where the player will be.
	/// </summary>
	public void ThrowSpear(PlayerAvatar player)
	{
		Setup();
		if (player == null)
		{
			return;
		}
		Vector3 start = spear.position;
		Vector3 target = player.trans.position;
		Vector3 targetVelocity = player.physics.velocity;
		// where the rider will be, its height too: down a slope it is lower when the spear gets there
		Vector3 landing;
		if (MathUtils.CalculateIntersection(start, target, targetVelocity, spearSpeed, out landing))
		{
			target = landing;
		}

		DifficultyByDistance difficulty = MonoBehaviorSingleton<DifficultyParameters>.Instance.GetDifficultyByDistance();
		float precision = difficulty != null ? Mathf.Clamp01(difficulty.trapShootPrecision / 100f) : 1f;
		target += Random.insideUnitSphere * (1f - precision) * 6f;

		Vector3 flat = target - start;
		flat.y = 0f;
		float time = Mathf.Clamp(flat.magnitude / Mathf.Max(1f, spearSpeed), 0.1f, maxFlightTime);
		velocity = flat / time;
		velocity.y = (target.y - start.y) / time + 0.5f * gravity * time;

		spear.parent = null;
		aimedAt = player;
		flying = true;
		flightTime = 0f;
	}

	public void Update()
	{
		if (!flying)
		{
			return;
		}
		float dt = Time.deltaTime;
		flightTime += dt;
		velocity += Vector3.down * gravity * dt;
		spear.position += velocity * dt;
		if (velocity.sqrMagnitude > 0.01f)
		{
			spear.rotation = Quaternion.LookRotation(velocity.normalized, Vector3.up);
		}
		if (aimedAt && aimedAt.Alive && (spear.position - aimedAt.trans.position).sqrMagnitude < hitRadius * hitRadius)
		{
			aimedAt.WeaponHit(AvatarDeathType.Impale);
			Reset();
		}
		else if (flightTime > maxFlightTime)
		{
			Reset();
		}
	}

	/// <summary>
	/// Stops the flight and hides the spear until the next Init.
	/// </summary>
	public void Reset()
	{
		Setup();
		flying = false;
		spear.parent = hand;
		spear.localPosition = handLocalPosition;
		spear.localRotation = handLocalRotation;
		if (spear != transform)
		{
			spear.gameObject.SetActive(false);
		}
	}
}
