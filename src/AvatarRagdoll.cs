/*
 * Builds and drives a physics ragdoll that stands in for an animated avatar once it dies.
 * Initialize pairs each animated bone with its ragdoll twin by name, records the ragdoll's rest
 * pose, maps bone names to colliders and then disables the component. EnableRagdoll hides the
 * animated avatar, copies its current pose and velocity onto the ragdoll's rigidbodies, stops
 * neighbouring limbs from colliding with each other and applies death-type effects such as
 * electrocution seizures or exploding limbs. While enabled, Update runs a one-off random hurt and
 * the seizure flash cycle. DisableRagdoll undoes all of this, restoring the rest pose, the global
 * time scale and the animated avatar; Initialize must run before either.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Avatar Ragdoll.
/// </summary>

public class AvatarRagdoll : MonoBehaviour
{
    // start struture
    private struct RagdollBoneRelationship
    {
        /// <summary>
        /// fromTransform is the animated avatar's bone whose local pose is read; toTransform is the
        /// matching ragdoll bone that receives it.
        /// </summary>
        public Transform fromTransform;
        public Transform toTransform;
        public Vector3 originalPosition;
        public Quaternion originalRotation;
        public Vector3 originalScale;

        public RagdollBoneRelationship(Transform fromTransform, Transform toTransform)
        {
            this.fromTransform = fromTransform;
            this.toTransform = toTransform;

            // The ragdoll bone's local pose at pairing time is kept as its rest pose, and
            // ResetRagdollTransforms writes it back when the ragdoll is switched off.
            this.originalPosition = toTransform.localPosition;
            this.originalRotation = toTransform.localRotation;
            this.originalScale = toTransform.localScale;
        }
    };
    // end structure

    public GameObject avatarRagdollGameObject;
    public Transform avatarRagdollSkeletonRootTransform;
    public Transform avatarRagdollSnowboardTransform;
    /// <summary>
    /// Filled depth-first by BuildRagdollBoneRelationships, so each parent bone comes before its
    /// children.
    /// </summary>
    private RagdollBoneRelationship[] ragdollBoneRelationships;
    private AvatarRagdollMember[] ragdollMembers;
    private Vector3 snowboardDefaultPosition;
    private Quaternion snowboardDefaultRotation;
    private Avatar avatar;
    private float timer = 0;
    private Rigidbody[] skeletonRigidBodies;
    /// <summary>
    /// Kept at the same indices as skeletonRigidBodies; UpdateRagdollSpeed uses it to pick out the
    /// hips and spine bodies.
    /// </summary>
    private string[] skeletonRigidBodiesNames;
    private Rigidbody skeletonSnowboardRigidBody;
    /// <summary>
    /// Counts dismemberments since the last EnableRagdoll and never goes past maxDismemberment.
    /// </summary>
    private int dismemberCount;
    /// <summary>
    /// Keyed by the name of each collider's parent transform, so a lookup of a bone name returns
    /// the collider hanging under that bone.
    /// </summary>
    private Dictionary<string, Collider> colliderMap;
    public int maxDismemberment = 3;
    /// <summary>
    /// Seconds of scaled game time after the ragdoll is enabled before Update hurts one random
    /// member.
    /// </summary>
    public float TimeToCheckDismemberment = 0.2f;

    public void Initialize(Avatar avatar)
    {
        ragdollMembers = GetComponentsInChildren<AvatarRagdollMember>(true);
        colliderMap = new Dictionary<string, Collider>();
        Collider[] allColliders = GetComponentsInChildren<Collider>(true);
        for (int i = 0; i < allColliders.Length; i++)
        {
            // Colliders on a root object are skipped; if two colliders share a parent name, the
            // later one in the array overwrites the earlier.
            if (allColliders[i].transform.parent)
            {
                colliderMap[allColliders[i].transform.parent.name] = allColliders[i].collider;
            }
        }

        this.avatar = avatar;
        // The ragdoll root takes the animated root's local transform so both start from the same
        // placement.
        this.avatarRagdollGameObject.transform.localPosition = avatar.avatarGameObject.transform.localPosition;
        this.avatarRagdollGameObject.transform.localRotation = avatar.avatarGameObject.transform.localRotation;
        this.avatarRagdollGameObject.transform.localScale = avatar.avatarGameObject.transform.localScale;

        this.avatarRagdollSnowboardTransform.transform.position = avatar.avatarSnowboardTransform.transform.position;
        this.avatarRagdollSnowboardTransform.transform.rotation = avatar.avatarSnowboardTransform.transform.rotation;

        // The defaults are read after the world pose copy, so they record the board's local pose
        // as aligned with the animated avatar at initialization.
        snowboardDefaultPosition = avatarRagdollSnowboardTransform.localPosition;
        snowboardDefaultRotation = avatarRagdollSnowboardTransform.localRotation;

        List<RagdollBoneRelationship> relationships = new List<RagdollBoneRelationship>();
        // Pairs animated bones with ragdoll bones, starting from the two skeleton roots.
        this.BuildRagdollBoneRelationships(avatar.avatarSkeletonRootTransform, this.avatarRagdollSkeletonRootTransform, relationships);
        ragdollBoneRelationships = relationships.ToArray();
        for (int i = 0; i < ragdollMembers.Length; i++)
        {
            // Members get the avatar and this ragdoll; they are set up only after the bone pairs
            // exist.
            ragdollMembers[i].Initialize(avatar, this);
        }

        // Includes inactive children, so bodies under a hidden ragdoll are found too.
        skeletonRigidBodies = avatarRagdollSkeletonRootTransform.GetComponentsInChildren<Rigidbody>(true);
        skeletonRigidBodiesNames = new string[skeletonRigidBodies.Length];
        for (int i = 0; i < this.skeletonRigidBodies.Length; i++)
        {
            skeletonRigidBodiesNames[i] = skeletonRigidBodies[i].name;
        }
        skeletonSnowboardRigidBody = this.avatarRagdollSnowboardTransform.GetComponent<Rigidbody>();
        // Disabled so Update does nothing until EnableRagdoll turns the component back on.
        base.enabled = false;
    }

    public bool CanDismember()
    {
        // Gore must be enabled in config and the count must be below the cap; with the cap at 0,
        // as set for electrocution, this is always false.
        return dismemberCount < maxDismemberment && ConfigParams.Instance.UseGore();
    }

    public void Dismember()
    {
        // Saturates at the cap; with maxDismemberment 3 the count goes 0, 1, 2, 3 and stays at 3.
        dismemberCount = (dismemberCount >= maxDismemberment) ? maxDismemberment : (dismemberCount + 1);
    }

    public Transform FindRagdollBone(string boneName)
    {
        return this.avatar.FindBone(boneName, this.avatarRagdollSkeletonRootTransform);
    }

    /// <summary>
    /// Walks the ragdoll tree depth-first, adding the current pair before recursing into children,
    /// which are visited from last to first.
    /// </summary>
    private void BuildRagdollBoneRelationships(Transform originalT, Transform ragdollT, List<RagdollBoneRelationship> relationships)
    {
        relationships.Add(new RagdollBoneRelationship(originalT, ragdollT));
        // Descent stops at the head bone, so bones below it are never paired or copied.
        if (originalT.name != "Character1_Head")
        {
            for (int i = ragdollT.GetChildCount() - 1; i >= 0; --i)
            {
                Transform child = ragdollT.GetChild(i);
                // Only children without a renderer whose name contains the bone prefix count as
                // bones; the animated counterpart must be a direct child with the same name or the
                // branch is skipped.
                if ((child.renderer == null) && child.name.Contains("Character1_"))
                {
                    Transform originalTrans = originalT.Find(child.gameObject.name);
                    if (originalTrans != null)
                    {
                        BuildRagdollBoneRelationships(originalTrans, child, relationships);
                    }

                }
            }
        }
    }

    /// <summary>
    /// seizureActive switches between flash phases in Update; the two counters measure frames in
    /// the current phase against its randomly drawn length.
    /// </summary>
    public bool seizureActive = false;
    public int seizureMaxFrames = 200;
    private int seizureFrameCounter = 0;
    private int seizureFrameNext = 0;

    /// <summary>
    /// The order matters: the animated avatar is hidden, the ragdoll is shown and made solid,
    /// self-collisions are excluded, and only then are pose and velocities copied so the bodies
    /// start where the animated character was.
    /// </summary>
    public void EnableRagdoll()
    {
        timer = 0;
        // The per-death cap comes from the avatar's flags and the count restarts at zero.
        maxDismemberment = avatar.flags.maxDismemberment;
        dismemberCount = 0;
        base.enabled = true;

        seizureActive = false;
        hurtChecked = false;

        if (avatar.flags.deathType == AvatarDeathType.Electrocuted)
        {
            // Electrocution keeps a quarter of the current velocity and forbids dismemberment
            // before seizures begin.
            avatar.physics.velocity = avatar.physics.velocity * 0.25f;
            maxDismemberment = 0;
            SetSeizure(true);
        }

        // Speeds up global time while the ragdoll plays; DisableRagdoll puts it back to 1.
        Time.timeScale = 1.35f;

        avatar.physics.DisableCharController();
        avatar.avatarGameObject.SetActive(false);
        avatar.avatarAnimation.EnterDeadState();

        avatarRagdollGameObject.SetActive(true);
        // Passing true makes member colliders solid (not triggers).
        EnableRagdollMemberCollisions(true);
        for (int i = 0; i < ragdollMembers.Length; i++)
        {
            ragdollMembers[i].EnableRagdollMember();
        }
        IgnoreRagdollCollisions();
        UpdateRagdollTransforms();
        UpdateRagdollSpeed();

        if (avatar.flags.deathType == AvatarDeathType.Explode)
        {
            // Five random picks, which may hit the same member more than once.
            for (int i = 0; i < 5; i++)
            {
                ExplodeRandomMember();
            }
        }
    }

    protected void SetSeizure(bool seizure)
    {
        // The null check lets this run before Initialize has filled ragdollMembers.
        if (ragdollMembers != null)
        {
            for (int i = 0; i < ragdollMembers.Length; i++)
            {
                ragdollMembers[i].seizure = seizure;
            }
        }
    }

    public void EnableRagdollMemberCollisions(bool enable)
    {
        if (this.ragdollMembers != null)
        {
            for (int i = 0; i < this.ragdollMembers.Length; i++)
            {
                AvatarRagdollMember member = this.ragdollMembers[i];
                if (member && member.MemberCollider && member.MemberCollider.collider)
                {
                    // Colliders become triggers when disabled, so inactive members collide with
                    // nothing.
                    member.MemberCollider.collider.isTrigger = !enable;
                }
            }
        }
    }

    public void ExplodeRandomMember()
    {
        // The integer overload excludes the upper bound, so the index falls in 0 to Length-1.
        int index = UnityEngine.Random.Range(0, ragdollMembers.Length);
        ragdollMembers[index].Dismember();
    }

    public void HurtRandomMember()
    {
        int index = UnityEngine.Random.Range(0, ragdollMembers.Length);
        ragdollMembers[index].HurtMember();
    }

    /// <summary>
    /// Mirrors EnableRagdoll in reverse: colliders go back to triggers and bones to their rest pose
    /// before the ragdoll is hidden and the animated avatar returns.
    /// </summary>
    public void DisableRagdoll()
    {
        base.enabled = false;
        Time.timeScale = 1f;

        EnableRagdollMemberCollisions(false);
        ResetRagdollTransforms();
        SetSeizure(false);
            
        avatarRagdollGameObject.SetActive(false);
        for (int i = 0; i < ragdollMembers.Length; i++)
        {
            ragdollMembers[i].DisableRagdollMember();
        }

        avatar.avatarGameObject.SetActive(true);
        avatar.avatarAnimation.ExitDeadState();

        avatar.physics.EnableCharController();
    }

    private void UpdateRagdollTransforms()
    {
        this.avatarRagdollSnowboardTransform.transform.position = avatar.avatarSnowboardTransform.transform.position;
        this.avatarRagdollSnowboardTransform.transform.rotation = avatar.avatarSnowboardTransform.transform.rotation;

        // Copies local position, rotation and scale from each animated bone, walking the array
        // from last to first.
        for (int i = this.ragdollBoneRelationships.Length - 1; i >= 0; --i)
        {
            if (ragdollBoneRelationships[i].toTransform && ragdollBoneRelationships[i].fromTransform)
            {
                this.ragdollBoneRelationships[i].toTransform.localPosition = this.ragdollBoneRelationships[i].fromTransform.localPosition;
                this.ragdollBoneRelationships[i].toTransform.localRotation = this.ragdollBoneRelationships[i].fromTransform.localRotation;
                this.ragdollBoneRelationships[i].toTransform.localScale = this.ragdollBoneRelationships[i].fromTransform.localScale;
            }
            else
            {
                // A destroyed end of the pair is logged and skipped instead of being copied.
                Debug.Log(ragdollBoneRelationships[i].toTransform + ", " + ragdollBoneRelationships[i].fromTransform);
            }
        }
    }

    private void UpdateRagdollSpeed()
    {
        if (this.skeletonSnowboardRigidBody)
        {
            // The board keeps the full avatar velocity; skeleton bodies get a reduced one below.
            this.skeletonSnowboardRigidBody.velocity = avatar.physics.velocity;
        }

        for (int i = 0; i < this.skeletonRigidBodies.Length; i++)
        {
            // Each body gets half the avatar velocity plus the impact force; for a velocity of
            // (10, 0, 0) and a force of (0, 5, 0) that gives (5, 5, 0).
            this.skeletonRigidBodies[i].velocity = (this.avatar.physics.velocity * 0.5f) + this.avatar.flags.ragdollImpactForce;
            // Only the hips and spine take the impact spin, which turns the whole body.
            if ((this.skeletonRigidBodiesNames[i] == "Character1_Hips") || (this.skeletonRigidBodiesNames[i] == "Character1_Spine"))
            {
                this.skeletonRigidBodies[i].angularVelocity = avatar.flags.ragdollImpactAngularVelocity;
            }
        }
    }

    private void ResetRagdollTransforms()
    {
        avatarRagdollSnowboardTransform.transform.localPosition = snowboardDefaultPosition;
        avatarRagdollSnowboardTransform.transform.localRotation = snowboardDefaultRotation;

        // Restores the rest pose captured when each pair was built.
        for (int i = this.ragdollBoneRelationships.Length - 1; i >= 0; --i)
        {
            this.ragdollBoneRelationships[i].toTransform.localPosition = this.ragdollBoneRelationships[i].originalPosition;
            this.ragdollBoneRelationships[i].toTransform.localRotation = this.ragdollBoneRelationships[i].originalRotation;
            this.ragdollBoneRelationships[i].toTransform.localScale = this.ragdollBoneRelationships[i].originalScale;
        }
    }

    private void IgnoreRagdollCollisions()
    {
        for (int i = 0; i < ragdollMembers.Length; i++)
        {
            // First pass: a member never collides with its parent member.
            AvatarRagdollMember ragdollMemberParent = ragdollMembers[i].parentMember;
            if (ragdollMemberParent)
            {
                GameObject child = ragdollMembers[i].MemberCollider;
                GameObject parent = ragdollMemberParent.MemberCollider;
                if (child && parent && child.collider && parent.collider)
                {
                    Physics.IgnoreCollision(child.collider, parent.collider);
                }
            }
        }

        // These bone names must be in colliderMap or the indexer throws; the neck alone is
        // optional.
        Collider spine = colliderMap["Character1_Spine"];
        Collider hip = colliderMap["Character1_Hips"];
        Collider leftFoot = colliderMap["Character1_LeftFoot"];
        Collider leftLeg = colliderMap["Character1_LeftLeg"];
        Collider rightLeg = colliderMap["Character1_RightLeg"];
        Collider rightFoot = colliderMap["Character1_RightFoot"];
        Collider rightUpLeg = colliderMap["Character1_RightUpLeg"];
        Collider leftUpLeg = colliderMap["Character1_LeftUpLeg"];


        Physics.IgnoreCollision(leftFoot, leftLeg);
        Physics.IgnoreCollision(rightFoot, rightLeg);
        Physics.IgnoreCollision(leftFoot, leftUpLeg);
        Physics.IgnoreCollision(rightFoot, rightUpLeg);
        if (colliderMap.ContainsKey("Character1_Neck"))
            Physics.IgnoreCollision(colliderMap["Character1_Neck"], spine);
        Physics.IgnoreCollision(leftFoot, spine);
        Physics.IgnoreCollision(leftFoot, hip);
        Physics.IgnoreCollision(rightFoot, spine);
        Physics.IgnoreCollision(rightFoot, hip);
        Physics.IgnoreCollision(spine, hip);
        Physics.IgnoreCollision(colliderMap["Character1_RightForeArm"], spine);
        Physics.IgnoreCollision(colliderMap["Character1_RightForeArm"], hip);
        Physics.IgnoreCollision(colliderMap["Character1_LeftForeArm"], spine);
        Physics.IgnoreCollision(colliderMap["Character1_LeftForeArm"], hip);
        Physics.IgnoreCollision(colliderMap["Character1_RightUpLeg"], spine);
        Physics.IgnoreCollision(colliderMap["Character1_RightUpLeg"], hip);
        Physics.IgnoreCollision(colliderMap["Character1_RightLeg"], spine);
        Physics.IgnoreCollision(colliderMap["Character1_RightLeg"], hip);
        Physics.IgnoreCollision(colliderMap["Character1_LeftUpLeg"], spine);
        Physics.IgnoreCollision(colliderMap["Character1_LeftUpLeg"], hip);
        Physics.IgnoreCollision(colliderMap["Character1_LeftLeg"], spine);
        Physics.IgnoreCollision(colliderMap["Character1_LeftLeg"], hip);
    }
    private bool hurtChecked;
    void Update()
    {
        // Both flags are static on AvatarRagdollMember and shared by all ragdolls.
        if (!AvatarRagdollMember.Dismemberment && !AvatarRagdollMember.Impaled)
        {
            if (!hurtChecked)
            {
                // Uses scaled delta time, so the 1.35 time scale shortens the real wait.
                timer += Time.deltaTime;
                if (timer >= TimeToCheckDismemberment) //Time to check
                {
                    HurtRandomMember();
                    timer = 0;
                    hurtChecked = true;
                }
            }
        }

        // With seizureMaxFrames 200, an electrocution flash starts when the counter reaches the
        // current target, and the active phase then lasts 100 to 200 frames.
        seizureFrameCounter += 1;
        if (avatar.flags.deathType == AvatarDeathType.Electrocuted && seizureFrameCounter >= seizureFrameNext && seizureActive == false)
        {
            seizureActive = true;
            seizureFrameCounter = 0;
            // Random values below 0.5 are clamped up, so half of all draws give exactly the
            // minimum length.
            seizureFrameNext = (int)((float)seizureMaxFrames * Mathf.Clamp(UnityEngine.Random.value, 0.5f, 1.0f));

            // Each new active phase triggers a lightning-style screen flash and sparks at the
            // spine's position.
            MonoBehaviorSingleton<LightingManager>.Instance.enterFlashMode(MonoBehaviorSingleton<WeatherManager>.Instance.GetWeatherByType<WeatherLightning>().flashGradient, 0.2f, true);
            MonoBehaviorSingleton<ParticleSystemManager>.Instance.PlayElectrocutionSparks(this.avatarRagdollSkeletonRootTransform.Find("Character1_Hips/Character1_Spine").position);
        }

        if (seizureFrameCounter >= seizureFrameNext && seizureActive == true)
        {
            seizureActive = false;
            seizureFrameCounter = 0;
            // The quiet phase between flashes is drawn shorter, 100 to 150 frames at the default
            // maximum.
            seizureFrameNext = (int)((float)seizureMaxFrames * Mathf.Clamp(UnityEngine.Random.value, 0.5f, 0.75f));
        }
    }
}
