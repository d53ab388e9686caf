/*
 * Handles one ragdoll bone's dismemberment, impaling and blood for an avatar. Initialize caches
 * the bone's CharacterJoint settings and collects the gore and blood child objects around it.
 * Layer-15 triggers and collisions then pierce, stake, hurt or dismember the bone. Dismember
 * destroys the joint and shows stumps and blood, and DisableRagdollMember rebuilds the joint from
 * the cache and hides everything again. Layer 11/13 contacts drop blood splats, OnCollisionStay
 * stretches them, and the spine leaves one pool once it slows down.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// AvatarRagdollMember: enables/disables ragdolls.
/// </summary>
public class AvatarRagdollMember : MonoBehaviour {

	private AvatarRagdoll				ragdoll;

	/// <summary>
	/// Static, so one dismemberment on any member of any avatar sets it for every instance until a
	/// member resets it.
	/// </summary>
	private static	bool dismemberment = false;
	public static	bool Dismemberment {
		get { return dismemberment; }
	}

	public AvatarRagdollMember			parentMember;
	public GameObject					internalCollider;
	/// <summary>
	/// Falls back to this bone's own GameObject when no separate collider object is assigned.
	/// </summary>
	public GameObject					MemberCollider {
		get { return internalCollider != null ? internalCollider : gameObject; }
		set { internalCollider = value; }
	}

	[HideInInspector]
	public List<GameObject>				gore					= new List<GameObject>();
	[HideInInspector]
	public List<GameObject>				parentBlood				= new List<GameObject>();
	[HideInInspector]
	public List<GameObject>				localBlood				= new List<GameObject>();
	[HideInInspector]
	public List<GameObject>				articulationBlood		= new List<GameObject>();

	public	bool						seizure;

	// staking
	private static bool	staked;
	/// <summary>
	/// The backing flag is static, so once any member is staked, PierceMember and StakeMember do
	/// nothing on every member until DisableRagdollMember clears it.
	/// </summary>
	public	static bool	Impaled {
		get { return staked; }
	}
	private FixedJoint					stakeJoint;

	// joint parameters
	private CharacterJoint				joint;
	/// <summary>
	/// Cached joint settings let DisableRagdollMember rebuild the CharacterJoint after Dismember
	/// has destroyed it.
	/// </summary>
	private Vector3						axis;
	private Vector3						swingAxis;
	private Vector3						anchor;
	private float						lowLimit;
	private float						highLimit;
	private float						swingLimit;
	private float						breakForce;
	private Rigidbody					connectedBody;

	// blood stuff
	public	bool						stretchableBlood;
	/// <summary>
	/// The splat currently being stretched, with the position and surface normal where it was
	/// placed, which OnCollisionStay compares against.
	/// </summary>
	private BloodSplat					splat;
	private float						splatScale				= 1f;
	private Vector3						previousPosition;
	private Vector3						previousNormal;
	private bool						stretchedFirstSplat		= true;

	/// <summary>
	/// Set by Dismember on both sides of the cut; apart from that, only the spine may splat.
	/// </summary>
	private bool						canSplatBlood;
	private bool						emmittedBloodPool;
	private bool						isSpine;

	private Avatar						avatar;
	private	PlayerBloodTexture			avatarBlood;
	private	bool						avatarCanBleed;

	public void Initialize(Avatar avatar, AvatarRagdoll ragdoll) {
		this.avatar		= avatar;
		this.ragdoll	= ragdoll;
		isSpine			= name == "Character1_Spine";

		if (avatar is PlayerAvatar) {
			avatarBlood		= (avatar as PlayerAvatar).blood;
			avatarCanBleed	= (avatar as PlayerAvatar).canBleed;
		}

		// The joint must be read before RetrieveGoreParts, which uses its connected body to find
		// the parent-side stumps.
		joint			= GetComponent<CharacterJoint>();

		RetrieveGoreParts();

		if (joint) {
			axis					= joint.axis;
			swingAxis				= joint.swingAxis;
			anchor					= joint.anchor;
			lowLimit				= joint.lowTwistLimit.limit;
			highLimit				= joint.highTwistLimit.limit;
			swingLimit				= joint.swing1Limit.limit;
			breakForce				= joint.breakForce;
			connectedBody			= joint.connectedBody;
			parentMember			= connectedBody.gameObject.GetComponent<AvatarRagdollMember>();
		}
	}

	/// <summary>
	/// Resets per-life flags so a reused ragdoll can splat, pool and start with a small first splat
	/// again; it does nothing before Initialize.
	/// </summary>
	public void EnableRagdollMember() {
		if (avatar == null)	return;

		dismemberment			= false;
		canSplatBlood			= false;
		emmittedBloodPool		= false;
		stretchedFirstSplat		= true;
	}

	/// <summary>
	/// Scans only direct children: "BloodSpurr" objects go to parentBlood or localBlood, and
	/// "BloodSprinkle" objects are collected only from parent-side gore.
	/// </summary>
	private void RetrieveBlood(GameObject gorePart, bool parent) {
		for (int i = 0; i < gorePart.transform.childCount; i++) {
			Transform child = gorePart.transform.GetChild(i);
			if (child != null) {
				if (child.tag == "Blood" && "BloodSpurr" == child.name) {
					if (parent) {
						parentBlood.Add(child.gameObject);
					}
					else {
						localBlood.Add(child.gameObject);
					}
				}
			}
		}

		if (parent) {
			for (int i = 0; i < gorePart.transform.childCount; i++) {
				Transform child = gorePart.transform.GetChild(i);
				if (child != null) {
					if (child.tag == "Blood" && child.name == "BloodSprinkle") {
						articulationBlood.Add(child.gameObject);
					}
				}
			}
		}
	}

	private void RetrieveGoreParts() {
		// A non-empty gore list means the parts were already gathered, so repeated Initialize
		// calls do not add duplicates.
		if (gore.Count > 0)
			return;

		// Retrieve self gore parts
		gore.Clear();
		parentBlood.Clear();
		localBlood.Clear();
		for (int i = 0; i < transform.childCount; i++) {
			Transform child = transform.GetChild(i);
			if (child != null) {
				// Matches a child named after this bone, for example a Gore child "Spine" under
				// "Character1_Spine"; blood is still collected from every Gore child.
				if (child.tag == "Gore" && "Character1_" + child.name == name) {
					gore.Add(child.gameObject);
				}
				if (child.tag == "Gore") {
					RetrieveBlood(child.gameObject, false);
				}
			}
		}

		// Retrieve parent gore parts
		if (joint && joint.connectedBody) {
			for (int i = 0; i < joint.connectedBody.transform.childCount; i++) {
				Transform child = joint.connectedBody.transform.GetChild(i);
				if (child != null) {
					// Looks on the connected body for the stump named after this bone, so gore
					// holds both sides of the cut.
					if (child.tag == "Gore" && "Character1_" + child.name == name) {
						gore.Add(child.gameObject);
						RetrieveBlood(child.gameObject, true);
					}
				}
			}
		}
	}

	/// <summary>
	/// Only the limit values are restored; the other SoftJointLimit fields take their defaults.
	/// </summary>
	public void DisableRagdollMember() {
		dismemberment		= false;
		canSplatBlood		= false;

		if (joint == null) {
			joint					= gameObject.AddComponent<CharacterJoint>();
			if (joint != null) {
				joint.axis					= axis;
				joint.swingAxis				= swingAxis;
				joint.anchor				= anchor;
				joint.lowTwistLimit			= new SoftJointLimit() { limit = lowLimit };
				joint.highTwistLimit		= new SoftJointLimit() { limit = highLimit };
				joint.swing1Limit			= new SoftJointLimit() { limit = swingLimit };
				joint.breakForce			= breakForce;
				joint.connectedBody			= connectedBody;
			}
		}

		staked = false;
		if (stakeJoint != null) {
			Destroy(stakeJoint);
			stakeJoint = null;
		}

		EnableGoreStumps(false);
		EnableParentBlood(false);
		EnableOwnBlood(false);
		EnableArticulationBlood(false);
	}

	private void EnableArticulationBlood(bool enable) {
		if (ConfigParams.Instance.UseGore()) {
			for (int i = 0; i < articulationBlood.Count; i++) {
				articulationBlood[i].SetActive(enable);
			}
		}
	}

	private void EnableParentBlood(bool enable) {
		if (ConfigParams.Instance.UseGore()) {
			for (int i = 0; i < parentBlood.Count; i++) {
				parentBlood[i].SetActive(enable);
			}
		}
	}

	private void EnableOwnBlood(bool enable) {
		if (ConfigParams.Instance.UseGore()) {
			if (enable && gameObject.name == "Character1_Spine") {
				MonoBehaviorSingleton<SoundManager>.Instance.PlayFx<SndIdInGame>(SndIdInGame.SND_GORE_BLOOD_SPURR, transform);
			}
			for (int i = 0; i < localBlood.Count; i++) {
				localBlood[i].SetActive(enable);
			}
		}
	}

	private void EnableGoreStumps(bool enable) {
		// Members in seizure mode never toggle their stumps.
		if (ConfigParams.Instance.UseGore() && !seizure) {
			foreach (GameObject member in gore) {
				member.SetActive(enable);
			}
		}
	}

	private void EnableGoreStumps(bool enable, string[] toIgnore) {
		if (ConfigParams.Instance.UseGore() && !seizure) {
			foreach (GameObject member in gore) {
				// The key is the parent object's name, an underscore and the gore name, for
				// example "Character1_Spine_Head".
				if (System.Array.IndexOf(toIgnore, member.transform.parent.gameObject.name + "_" + member.name) < 0) {
					member.SetActive(enable);
				}
			}
		}
	}

	/// <summary>
	/// Layer-15 triggers act by tag: Spear pierces, Stake impales, and anything else dismembers.
	/// </summary>
	private void OnTriggerEnter(Collider c) {
		if (ConfigParams.Instance.UseGore() && !seizure) {
			if (c.gameObject.layer == 15) {
				if (c.gameObject.tag == "Spear") {
					PierceMember(c.gameObject);
				}
				else if (c.gameObject.tag == "Stake") {
					StakeMember(c.gameObject);
				}
				else {
					Dismember();
				}
			}
		}
	}

	private void PierceMember(GameObject go) {
		// Applies only to player avatars. The spear is moved onto the bone and released to
		// physics, then spine, hips and head are pinned to it while other bones are cut off.
		if (!staked && ConfigParams.Instance.UseGore() && !seizure && avatar is PlayerAvatar) {
			(avatar as PlayerAvatar).AddExternallyAttachedGameObjects(go);
			go.transform.position			= transform.position;

			go.rigidbody.useGravity			= true;
			go.rigidbody.constraints		= RigidbodyConstraints.None;

			Bleed();

			if (name == "Character1_Spine" || name == "Character1_Hips" || name == "Character1_Head") {
				stakeJoint					= gameObject.AddComponent<FixedJoint>();
				stakeJoint.connectedBody	= go.rigidbody;
				staked						= true;
			}
			else {
				Dismember();
			}
		}
	}

	private void StakeMember(GameObject go) {
		if (!staked && ConfigParams.Instance.UseGore()) {
			// Only spine, hips and head can be staked; unlike piercing, there is no avatar-type or
			// seizure check.
			if (name == "Character1_Spine" || name == "Character1_Hips" || name == "Character1_Head") {
				stakeJoint					= gameObject.AddComponent<FixedJoint>();
				stakeJoint.connectedBody	= go.rigidbody;
				staked						= true;
				Bleed();
				if (go.rigidbody != null && ragdoll) {
					ragdoll.EnableRagdollMemberCollisions(false);
				}
			}
		}
	}

	private void Bleed() {
		if (avatarBlood && ConfigParams.Instance.UseGore() && avatarCanBleed && !seizure) {
			// Strips the "Character1_" prefix, so "Character1_Head" bleeds "Head"; the name must
			// be at least as long as the prefix.
			avatarBlood.BleedMember(gameObject.name.Substring("Character1_".Length));
		}
	}

	/// <summary>
	/// Shows wounds and sprinkles without detaching the bone.
	/// </summary>
	public void HurtMember() {
		if (ConfigParams.Instance.UseGore() && avatarCanBleed) {
			Bleed();
			EnableArticulationBlood(true);
		}
	}

	/// <summary>
	/// Walks up the connectedBody chain. A null member, spine or hips gives true, and a member
	/// whose joint is gone, meaning it is already detached, gives false.
	/// </summary>
	protected bool IsParentConnectedToSpine(AvatarRagdollMember member) {
		if (member == null) {
			return true;
		}
		if (member.gameObject.name == "Character1_Spine" || member.gameObject.name == "Character1_Hips") {
			return true;
		}
		if (member.GetComponent<AvatarRagdollMember>().joint != null) { 
			return IsParentConnectedToSpine(member.connectedBody.GetComponent<AvatarRagdollMember>());
		}
		return false;
	}

	public void Dismember() {
		// Requires a live joint, so a bone can be cut only once until DisableRagdollMember
		// rebuilds it.
		if (joint != null && avatarBlood && ragdoll.CanDismember() && ConfigParams.Instance.UseGore()) {
			// Bleed wound, enable stumps & show blood
			string toEnable = connectedBody.gameObject.name.Substring("Character1_".Length) + "_" + gameObject.name.Substring("Character1_".Length);
			avatarBlood.BleedMember(toEnable);
			EnableGoreStumps(true);

			canSplatBlood			= true;
			if (parentMember != null) {
				parentMember.canSplatBlood	= true;
			}

			// The parent's spurts show only if the parent still hangs from the torso chain.
			bool parentIsConnectedToSpine = IsParentConnectedToSpine(connectedBody.GetComponent<AvatarRagdollMember>());
			EnableOwnBlood(gameObject.name == "Character1_Spine");
			EnableParentBlood(parentIsConnectedToSpine);

			// Destroy joint, set dismemberment to true
			Destroy(joint);
			// Destroy takes effect later in the frame, so the field is nulled now to make joint
			// checks see the cut immediately.
			joint					= null;
			dismemberment			= true;

			ragdoll.Dismember();
		}
	}

	private void OnTriggerExit(Collider c) {
		// The Item may sit on the collider itself or on its parent.
		Item item = c.GetComponent<Item>();

		if (item == null && c.transform.parent != null) {
			item = c.transform.parent.GetComponent<Item>();
		}

		if (item != null && avatar) {
			item.HitByAvatar(avatar, c);
		}

		// A stake joint whose body has vanished is removed so the bone is free again.
		if (stakeJoint != null && stakeJoint.connectedBody == null) {
			Destroy(stakeJoint);
			stakeJoint = null;
		}
	}

	public void OnCollisionEnter(Collision c) {
		if (ConfigParams.Instance.UseGore() && !seizure) {
			if (c.collider.gameObject.layer == 15) {
				// Ordinary layer-15 hits dismember only while the joint exists; FlatDamage only
				// hurts.
				if (joint != null && c.collider.tag != "Stake" && c.collider.tag != "FlatDamage") {
					Dismember();
				}
				else if (c.collider.tag == "FlatDamage") {
					HurtMember();
				}
			}
			else if (c.collider.gameObject.layer == 11 ||
					 c.collider.gameObject.layer == 13) {
				InitializeSplat();
				Bleed();

				// The chunk-bounce sound plays only for a detached spine.
				if (joint == null && gameObject.name == "Character1_Spine") {
					MonoBehaviorSingleton<SoundManager>.Instance.PlayFx<SndIdInGame>(SndIdInGame.SND_GORE_CHUNK_BOUNCE, transform);
				}
			}
		}
	}

	public void Update() {
		if (!emmittedBloodPool && isSpine) {
			// The spine emits one pool once its speed drops below 0.5; EnableRagdollMember re-arms
			// it.
			if (rigidbody.velocity.magnitude < 0.5f && ConfigParams.Instance.UseGore() && avatarCanBleed && !seizure) {
				emmittedBloodPool = true;
				InitializeBloodPool();
			}
		}

		if (seizure && ragdoll.seizureActive) {
			// Adds up to 2 units/s in a random direction each frame.
			rigidbody.velocity += Random.onUnitSphere * Random.value * 2;
		}
	}

	protected void InitializeBloodPool() {
		if (ConfigParams.Instance.UseGore() && avatarCanBleed && !seizure) {
			Vector3 pos = MemberCollider.collider.bounds.center;

			RaycastHit hit;
			// Casts down from 20 units above the collider centre; mask 2048 is bit 11 only.
			if (Physics.Raycast(pos + Vector3.up * 20, Vector3.down, out hit, 500, 2048)) {
				BloodSplat	splat			= MonoBehaviorSingleton<CycledPool<BloodSplat>>.Instance.GetNext();

				// Velocity with the normal component removed, i.e. motion along the surface, which
				// aims the splat.
				Vector3		sideVector		= Vector3.Exclude(hit.normal, rigidbody.velocity);

				splat.pool = true;
				splat.transform.position	= hit.point + hit.normal * 0.05f;
				splat.transform.LookAt(splat.transform.position + sideVector, hit.normal);

				// Roughly the collider's bounding diameter, scaled by 0.8 to 1.2.
				float		size			= MemberCollider.collider.bounds.extents.magnitude * 2f * Random.Range(0.8f, 1.2f);

				splat.Start();
				splat.Stretch(new Vector3(size, size, size), splat.transform.position);
			}
		}
	}

	protected void InitializeSplat(float firstSplatMultiplier = 1f) {
		if (ConfigParams.Instance.UseGore() && avatarCanBleed && !seizure) {

			if (canSplatBlood || isSpine) {
				Vector3 pos = MemberCollider.collider.bounds.center;

				// On the first stretchable splat, the method recurses once with stretching off and
				// a 0.65 multiplier to lay a plain splat first, then restores the flag.
				if (stretchableBlood && stretchedFirstSplat) {
					stretchedFirstSplat		= false;
					stretchableBlood		= false;
					InitializeSplat(0.65f);
					stretchableBlood		= true;
				}

				if (stretchableBlood) {
					splat = MonoBehaviorSingleton<CycledPool<StretchableBloodSplat>>.Instance.GetNext();
				}
				else {
					splat = MonoBehaviorSingleton<CycledPool<BloodSplat>>.Instance.GetNext();
				}

				RaycastHit hit;
				// Mask 10240 is bits 11 and 13, the same layers that trigger splats in the
				// collision handlers.
				if (Physics.Raycast(pos + Vector3.up * 20, Vector3.down, out hit, 500, 10240)) {
					Vector3 sideVector	= Vector3.Exclude(hit.normal, rigidbody.velocity);

					float fwdMultiplier = 1f;

					// We are flying, stretch splat
					float multiplier	= Mathf.Max(sideVector.magnitude, 10) / 10f;
					// Above 15, the forward axis is stretched too: speed 20 doubles its length.
					if (sideVector.magnitude > 15) {
						splat.directional	= true;
						fwdMultiplier		= sideVector.magnitude / 10f;
					}

					splat.transform.position		= hit.point + hit.normal * 0.05f;
					splat.transform.LookAt(splat.transform.position + sideVector, hit.normal);

					splatScale						= Random.Range(0.8f, 1.2f) * multiplier;

					// Saved so OnCollisionStay can decide whether to extend this splat.
					previousPosition				= splat.transform.position;
					previousNormal					= hit.normal;

					float		size				= MemberCollider.collider.bounds.extents.magnitude * 2f;
					// For example, a stretchable splat with scale 1 gives 0.65 × 0.25 = 0.1625,
					// and the plain first splat gives 0.65 × 0.65 × scale.
					float		ratio				= 0.65f * (stretchableBlood ? 0.25f : 1f) * splatScale * firstSplatMultiplier;

					splat.Start();
					splat.Stretch(new Vector3(size * ratio, size * ratio, size * ratio * fwdMultiplier), splat.transform.position);
				}
			}
		}
	}

	public void OnCollisionStay(Collision c) {
		if (ConfigParams.Instance.UseGore() && avatarCanBleed && !seizure) {
			if (c.collider.gameObject.layer == 11 ||
				c.collider.gameObject.layer == 13) {
				if (stretchableBlood && canSplatBlood && splat != null) {
					Vector3 pos = MemberCollider.collider.bounds.center;

					RaycastHit hit;
					if (Physics.Raycast(pos, Vector3.down, out hit, 500, 10240)) {
						Vector3 point			= hit.point + hit.normal * 0.05f;

						Vector3 diff			= point - previousPosition;
						Vector3 direction		= diff.normalized;
						float distance			= diff.magnitude;

						float dotNormals		= Vector3.Dot(previousNormal, hit.normal);
						float dotFwd			= Vector3.Dot(diff, hit.normal);

						// A new splat starts when the motion is more than 60° off the splat's
						// forward axis, jumps over 5.5, the surface tilts more than 60°, or the
						// point moves over 1 along the normal.
						if (Mathf.Abs(Vector3.Dot(direction, splat.transform.forward)) < 0.5f || distance > 5.5f || dotNormals < 0.5f || dotFwd > 1f) {
							InitializeSplat();
						}
						else {
							float		size	= MemberCollider.collider.bounds.extents.magnitude * 2f;
							// stretchableBlood is always true here. With size 1 and distance 2,
							// extra is 1.35 and the length becomes 0.1625 × scale + 0.675.
							float		extra	= Mathf.Max(distance - size * 0.65f, 0);
							float		ratio	= 0.65f * (stretchableBlood ? 0.25f : 1f) * splatScale;
							float		width	= size * ratio;

							splat.Stretch(new Vector3(width, width, size * ratio + extra / 2f), point);
						}
					}
				}
			}
		}
	}
}
