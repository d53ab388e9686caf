/*
 * Flies a pooled meteor straight along its forward axis with its two tails spinning. It stops
 * after 1000 units or when it reaches the point its first raycast hit. On impact it spawns an item
 * or crater on the target track chunk, plays a sound and shakes the camera. It then shrinks its
 * tails each physics step and hands itself back to MeteorPool under the index given by its two
 * item flags. Initialize resets it for reuse, and whoever places it can set its pose any time
 * before the first Move, since the target is picked from the transform at that point.
 */
using UnityEngine;

public class Meteor : MonoBehaviour
{
    public Transform fireball;
    public Transform innerTail;
    public Transform outsideTail;
    public LightProxy meteorLight;
    public PlayerCollisionReceiver collisionReceiver;

    private Transform trans;
    private float distance;
    public const float MAX_DISTANCE = 1000;
    /// <summary>
    /// Set by the spawner; CreateMeteorItem looks up this chunk's behaviour and spawns nothing if
    /// there is none.
    /// </summary>
    public TrackChunk targetChunk;
    /// <summary>
    /// Degrees per second; the default signs make the two tails spin in opposite directions.
    /// </summary>
    public float innerTailRotationSpeed = 720;
    public float outsideTailRotationSpeed = -720;
    public float speed = 150;
    private bool targetSelected;
    private bool exploded;
    private bool meteorIllumination;
    private float targetDistance;
    private Vector3 targetPosition;
    private Vector3 targetNormal;
    private float initialLightIntensity;
    [HideInInspector]
    public bool createMeteorItem;
    [HideInInspector]
    public bool meteorItemExplodesWhenPlayerNear;

    public void Awake()
    {
        trans = transform;
        // The light is animated only with high quality shading; otherwise it is switched off and
        // stays off.
        if ( QualityManager.HasHighQualityShading() && meteorLight)
        {
            meteorIllumination = true;
            initialLightIntensity = meteorLight.lightIntensity;
        }
        else if (meteorLight)
        {
            meteorLight.gameObject.SetActive(false);
        }
        Initialize();
    }

    public void Initialize()
    {
        distance = 0;
        targetSelected = false;
        // The pose resets to the origin, so the spawner must place and aim the meteor before its
        // first Move chooses a target from it.
        trans.position = Vector3.zero;
        trans.rotation = Quaternion.identity;
        trans.localScale = Vector3.one;
        // The tails shrink after an explosion, so they must be restored before reuse.
        innerTail.localScale = Vector3.one;
        outsideTail.localScale = Vector3.one;
        exploded = false;
    }

    public void FixedUpdate()
    {
        // move and rotate tail
        RotateTail();
        if (exploded)
        {
            ScaleTail();
            ScaleMeteorLight();
        }
        if (!exploded)
        {
            Move();
            AnimateMeteorLight();
        }
    }

    public void ScaleMeteorLight()
    {
        if (meteorIllumination)
        {
            meteorLight.lightIntensity *= 0.8f;
        }
    }
    
    public void AnimateMeteorLight()
    {
        if (meteorIllumination)
        {
            // Flickers between 75% and 125% of the intensity captured in Awake, so there is no
            // drift across frames.
            meteorLight.lightIntensity = initialLightIntensity*Mathf.SmoothStep(0.75f, 1.25f, Random.value);    
        }
    }
    
    private void ScaleTail()
    {
        // Starting from 1 and multiplied by 0.8 per step, z falls below 0.1 after 11 steps (0.8^11
        // ≈ 0.086). The meteor is therefore returned on the 12th step after exploding.
        if (innerTail.localScale.z < 0.1f)
        {
            MonoBehaviorSingleton<MeteorPool>.Instance.ReturnMeteor(gameObject, GetMeteorType());
        }
        innerTail.localScale = Vector3.Scale(innerTail.localScale, new Vector3(1,1, 0.8f));
        outsideTail.localScale = Vector3.Scale(outsideTail.localScale, new Vector3(1, 1, 0.8f));
    }

    private void RotateTail()
    {
        // Inside FixedUpdate, Time.deltaTime is the fixed step, so this rotates 720 degrees per
        // second of game time.
        innerTail.localRotation = Quaternion.AngleAxis(innerTailRotationSpeed * Time.deltaTime, Vector3.forward) * innerTail.localRotation;
        outsideTail.localRotation = Quaternion.AngleAxis(outsideTailRotationSpeed * Time.deltaTime, Vector3.forward) * outsideTail.localRotation;
    }

    private void Move()
    {
        if(!targetSelected)
        {
            SelectTarget();
        }
        // At the default speed of 150, the meteor covers MAX_DISTANCE in about 6.7 seconds.
        float deltaMove = Time.deltaTime * speed;
        trans.position = trans.position + trans.forward * deltaMove;
        distance += deltaMove;
        targetDistance -= deltaMove;
        // When the raycast missed, targetDistance starts at MAX_DISTANCE, so both limits are
        // reached on the same step. This branch comes first, so the meteor is returned without
        // exploding.
        if (distance >= MAX_DISTANCE)
        {
            MonoBehaviorSingleton<MeteorPool>.Instance.ReturnMeteor(gameObject, GetMeteorType());
        }
        else if (targetDistance <= 0)
        {
            Explode(targetPosition, targetNormal);
        }
    }

    private void SelectTarget()
    {
        targetSelected = true;
        RaycastHit hit;
        // The ray starts at the collision receiver's offset point and searches up to MAX_DISTANCE
        // along forward with layer mask 2048.
        if (Physics.Raycast(trans.TransformPoint(collisionReceiver.offset), trans.forward, out hit, MAX_DISTANCE, 2048))
        {
            targetPosition = hit.point;
            targetNormal = hit.normal;
            targetDistance = hit.distance;
        }
        else
        {
            targetDistance = MAX_DISTANCE;
        }
    }

    /// <summary>
    /// Gives the pool queue index. The near-player flag is checked first, so it yields 2 even when
    /// createMeteorItem is false.
    /// </summary>
    private int GetMeteorType()
    {
        if (meteorItemExplodesWhenPlayerNear)
        {
            return 2;
        }
        if (createMeteorItem)
        {
            return 1;
        }
        return 0;
    }

    private void Explode(Vector3 position, Vector3 normal)
    {
        CreateMeteorItem(position, normal);
        // Setting exploded switches FixedUpdate from moving to shrinking the tails and dimming the
        // light.
        MonoBehaviorSingleton<CameraFollowPlayer>.Instance.GetComponent<CameraShakeEffects>().ShakeCameraByDistance(position, 200f, 2f, 0.5f);
        exploded = true;
    }

    private void CreateMeteorItem(Vector3 position, Vector3 normal)
    {
        // If the current path has no behaviour for targetChunk, no item and no sound result, but
        // the camera shake in Explode still happens.
        TrackChunkBehavior chunkBehavior = MonoBehaviorSingleton<TrackManager>.Instance.CurrentPath.GetChunkBehavior(targetChunk);

        if (chunkBehavior != null)
        {
            TrackChunkHitInfo hitInfo = targetChunk.CalculateHitInfo(position);
            string itemBehaviorId;
            if (createMeteorItem)
            {
                if (meteorItemExplodesWhenPlayerNear)
                {
                    itemBehaviorId = "meteor2";
                }
                else
                {
                    itemBehaviorId = "meteor";
                }
                MonoBehaviorSingleton<SoundManager>.Instance.PlayFx(SndIdInGame.SND_WEATHER_METEOR_IMPACT);
            }
            else
            {
                MonoBehaviorSingleton<SoundManager>.Instance.PlayRandomFx(SndIdInGame.SND_WEATHER_METEOR_EXPLOSION1, SndIdInGame.SND_WEATHER_METEOR_EXPLOSION2, SndIdInGame.SND_WEATHER_METEOR_EXPLOSION3);
                itemBehaviorId = "meteorcrater";
            }
            // The item faces along the chunk's forward at the hit point, turned a random angle
            // around the surface normal, with the normal as its up.
            Vector3 randomizeDirection = Quaternion.AngleAxis(Random.Range(0f, 360f), normal) * hitInfo.hitForward;
            // The spawned item takes the meteor's scale.
            Item item = MonoBehaviorSingleton<ItemFactory>.Instance.CreateItem(itemBehaviorId, position, Quaternion.LookRotation(randomizeDirection, normal), trans.localScale,false);
            chunkBehavior.AddItem(item);
        }
    }
}
