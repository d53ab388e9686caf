/*
 * Snowball vehicle that grows around the avatar when attached, shrinks as fuel runs out, and rolls
 * with the distance the avatar travels. OnAddedToAvatar stores transforms, starts the ball small
 * and raises the avatar model one unit. UpdateSnowball then spends fuel, scales the ball while
 * keeping its bottom at the dock offset, and calls RotateByTravelledDistance, which turns both the
 * ball and the avatar model by the same rotation.
 */
using UnityEngine;

public class VehicleSnowball : Vehicle
{
    public float snowballSphereRadius = 1.0f;
    public float snowballRotationScale = 0.2f;

    public float startScale = 0.2f;
    public float growTime = 0.2f;
    public float shrinkTime = 1.0f;
    public SnowTrailTarget trailTarget;

    private float growT;
    private Vector3 lastPos;
    private Transform avatarTransform;
    private Transform trans;
    private float sphereRadius;
    private Transform avatarGameObjectTransform;

    protected override void OnVehicleAwake()
    {
        trans = transform;
        // Half-height of the rendered ball, used to lower a scaled ball so its bottom stays put.
        sphereRadius = GetComponentInChildren<Renderer>().bounds.extents.y;
    }

    protected override void OnAddedToAvatar()
    {
        avatarTransform = avatar.trans;
        avatarGameObjectTransform = avatar.avatarGameObject.transform;
        lastPos = avatarTransform.position;

        if (growTime > 0.0f)
        {
            trans.localScale = new Vector3(startScale, startScale, startScale);
            // At scale 0.2 the ball is lowered by 0.8 of its radius from the dock offset.
            trans.localPosition = dockBoneOffset - (1 - trans.localScale.y) * Vector3.up * sphereRadius;
        }
        growT = 0.0f;

        avatarGameObjectTransform.localPosition += new Vector3(0.0f, 1.0f, 0.0f);

        if (avatar.IsPlayer)
        {
            MonoBehaviorSingleton<SoundManager>.Instance.PlayFx(SndIdInGame.SND_VEHICLE_SNOWBALL_EQUIP);
        }
    }

    public void UpdateSnowball(float dt)
    {
        // Fuel is spent except in a Mob mission whose required vehicle is the snowball.
        if (GameModeManager.GetMode() != GameMode.Mob ||
            MonoBehaviorSingleton<MobMissionManager>.Instance.CurrentMob.Requirements.Vehicle != FredMobVehicleType.SNOWBALL)
        {
            ConsumeFuel(dt);
        }

        if (growT < growTime)
        {
            growT += Time.deltaTime;
            trans.localScale = Vector3.Lerp(Vector3.one * startScale, Vector3.one, growT / growTime);
            trans.localPosition = dockBoneOffset - (1 - trans.localScale.y) * Vector3.up * sphereRadius;
        }
        else if (ReaminingFuelTime < shrinkTime)
        {
            // Shrinks over the last shrinkTime seconds of fuel; with shrinkTime 1 and 0.25 s left,
            // t is 0.75 and scale is 0.4.
            trans.localScale = Vector3.Lerp(Vector3.one, Vector3.one * startScale, (shrinkTime - ReaminingFuelTime) / shrinkTime);
            trans.localPosition = dockBoneOffset - (1 - trans.localScale.y) * Vector3.up * sphereRadius;
        }

        RotateByTravelledDistance();
    }

    private void RotateByTravelledDistance()
    {
        Vector3 distVec = avatarTransform.position - lastPos;
        // Arc length turned into degrees for a sphere of this radius and scaled down; radius 1, 1
        // unit moved and scale 0.2 give about -11.5 degrees about the axis across the motion.
        float angle = 360.0f / (2 * Mathf.PI * snowballSphereRadius) * (-distVec.magnitude) * snowballRotationScale;
        Quaternion rot = Quaternion.AngleAxis(angle, Vector3.Cross(distVec, avatarTransform.up));
        trans.rotation = rot * trans.rotation;
        lastPos = avatarTransform.position;
        avatarGameObjectTransform.rotation = rot * avatarGameObjectTransform.rotation;
    }

    protected override int GetShopItemId()
    {
        return 103;
    }
}
