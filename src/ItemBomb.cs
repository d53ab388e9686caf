/*
 * A bomb that can stand still or be thrown as a physics body. Throw adds a sphere collider and
 * rigidbody with the given velocities and starts a lifetime countdown. On each unpaused frame with
 * physics on, its velocity is mirrored back when it drifts past the track edge. When the lifetime
 * drops below zero it plays an explosion and returns to the pool. Hitting an avatar does the same
 * at once.
 */
using UnityEngine;

public class ItemBomb : Item
{
    public GameObject model;
    public float physicsColliderRadius = 1.0f;

    private float lifeTime;

    protected bool physicsEnabled;
    protected Rigidbody rb;
    protected SphereCollider sphereCollider;

    protected override void OnInit()
    {
        // float.MaxValue means no lifetime, and UpdateLifeTime skips counting while it holds.
        lifeTime = float.MaxValue;
        DisablePhysics();
    }

    public void Throw(Vector3 velocity, Vector3 angularVelocity, float maxLifeTime = 20.0f)
    {
        EnablePhysics(velocity, angularVelocity);
        SetLifeTime(maxLifeTime);
    }

    public void EnablePhysics(Vector3 velocity, Vector3 angularVelocity)
    {
        // Components are added only once; a second call just overwrites the velocities.
        if (!physicsEnabled)
        {
            sphereCollider = gameObject.AddComponent<SphereCollider>();
            sphereCollider.radius = physicsColliderRadius;
            rb = gameObject.AddComponent<Rigidbody>();
            physicsEnabled = true;
        }

        rb.velocity = velocity;
        rb.angularVelocity = angularVelocity;
    }

    public void DisablePhysics()
    {
        if (physicsEnabled)
        {
            // Destroy takes effect at the end of the frame, but the fields are cleared at once so
            // physicsEnabled guards every later access.
            Destroy(rb);
            Destroy(sphereCollider);
            rb = null;
            sphereCollider = null;
            physicsEnabled = false;
        }
    }

    public void SetLifeTime(float lifeTime)
    {
        this.lifeTime = lifeTime;
    }

    public virtual void Update()
    {
        if (PauseManager.Pause)
			return;

        if (physicsEnabled)
            RestrictMovementToTrack();
        UpdateLifeTime();
    }

    private void RestrictMovementToTrack()
    {
        TrackChunkHitInfo trackInfo = MonoBehaviorSingleton<TrackManager>.Instance.CurrentPath.GetChunkBelowInfoWithoutPlatforms(trans.position, Vector3.down, trans.forward, sphereCollider.radius);
        // Acts only when the bomb is past the edge, that is when |pathTangetDistance| exceeds the
        // waypoint's halfWidth.
        if (trackInfo.chunk != null && Mathf.Abs(trackInfo.pathTangetDistance) > trackInfo.waypoint.halfWidth)
        {
            float dot = Vector3.Dot(rb.velocity, trackInfo.waypoint.tangent);
            // Reflects only a velocity that points further outward. With unit tangent (1,0,0),
            // velocity (3,0,5) and a positive offset, dot is 3 and the velocity becomes (-3,0,5).
            if (Mathf.Sign(trackInfo.pathTangetDistance) == Mathf.Sign(dot))
            {
                rb.velocity -= trackInfo.waypoint.tangent * dot * 2.0f;
            }
        }
    }

    private void UpdateLifeTime()
    {
        if (lifeTime != float.MaxValue)
        {
            lifeTime -= Time.deltaTime;
            if (lifeTime < 0.0f)
            {
                MonoBehaviorSingleton<ParticleSystemManager>.Instance.PlayExplosion(trans.position);
                ReturnToPool();
            }
        }
    }

    public override void OnDrawGizmosSelected()
	{
		Gizmos.color = Color.green;
		Gizmos.DrawWireSphere(transform.position, physicsColliderRadius);
	}

    protected override void OnHitByAvatar(Avatar avatar, Collider collider)
    {
        MonoBehaviorSingleton<ParticleSystemManager>.Instance.PlayExplosion(trans.position);

        ReturnToPool();
    }
}
