/*
 * Marks where an avatar's parts and attachment points sit and builds gore pieces on its ragdoll
 * skeleton. Bones are found by case-insensitive search that also fixes a match's spelling, so the
 * exact-match checks in FindGoreMembers and ValidateBoneName accept it. ApproximateGore collects
 * the bones, and each AddGoreMember clones matching templates from a container and parents them to
 * a bone. The rotated variant also has PlaceGoreMember push and recenter them. Every clone is
 * tagged "Gore" and kept in goreList for RescaleGore and ClearGore.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class AvatarBody : MonoBehaviour {
    public GameObject ragdoll;
    public Transform headBindPoint;
    public Transform snowboardBindPoint;
    public Transform shadowBindPoint;
    public Transform snowmobileBindPoint;
    public Transform jetpackBindPoint;
    public Transform birdBindPoint;
    public Transform bodyMesh;
    public Transform bodySkeleton;
    public Transform bodyOffset;
    public float goreScale = 1.0f;
    public List<GameObject> goreList;
    public float footWidthMultiplier = 1.0f;
    public bool canBleed = true;
    public float footAngle;
    public List<GameObject> scarfConflictedObjects;
    public string bodySubtext = string.Empty;
    public float verticalOffset = -0.9f;

    public void OnDrawGizmos() {
        if(shadowBindPoint) {
            Gizmos.color = Color.gray;
            // Size keeps the x and z of the lossy scale doubled and replaces y with 0.01; a scale
            // of (0.5, 3, 0.5) draws a 1 by 0.01 by 1 box.
            Gizmos.DrawWireCube(shadowBindPoint.position, Vector3.Exclude(Vector3.up, shadowBindPoint.lossyScale) * 2.0f + Vector3.up * 0.01f);
        }
        
        if(bodyOffset) {
            Gizmos.color = Color.yellow;
            Gizmos.DrawWireSphere (bodyOffset.position, 0.05f);
        }

        if(headBindPoint) {
            // Draw arrow
            Gizmos.color = Color.green;
            Gizmos.DrawRay(headBindPoint.position, headBindPoint.transform.forward * 0.125f);

            // Draw point
            Gizmos.color = Color.yellow;
            // A y scale of zero squashes the sphere into a flat ring of radius 0.1 lying in the
            // head point's own x-z plane.
            Gizmos.matrix = Matrix4x4.TRS(headBindPoint.position, headBindPoint.rotation, new Vector3(1, 0, 1));
            Gizmos.DrawWireSphere (Vector3.zero, 0.1f);
        }

        if (ragdoll) {
            Gizmos.matrix = Matrix4x4.identity;

            Transform r = this.FindTransformRecursive(ragdoll, "Character1_RightFoot");
            Transform l = this.FindTransformRecursive(ragdoll, "Character1_LeftFoot");
            // The right foot ray turns by +footAngle about world up and the left by -footAngle, so
            // the two rays mirror each other.
            if (r)
                Gizmos.DrawRay(r.position, Quaternion.Euler(Vector3.up * footAngle) * Vector3.forward * 0.4f);
            if (l)
                Gizmos.DrawRay(l.position, Quaternion.Euler(Vector3.up * -footAngle) * Vector3.forward * 0.4f);
        }
    }

    /// <summary>
    /// Destroys the game objects of the six bind points only. Destroy is deferred to the end of the
    /// frame, so these references still test as live until then.
    /// </summary>
    public void Clean() {
        DestroyHelper(snowboardBindPoint);
        DestroyHelper(shadowBindPoint);
        DestroyHelper(headBindPoint);
        DestroyHelper(snowmobileBindPoint);
        DestroyHelper(jetpackBindPoint);
        DestroyHelper(birdBindPoint);
    }

    public void DestroyHelper(Component c) {
        if(c) {
            GameObject.Destroy(c.gameObject);
        }
    }

    /// <summary>
    /// Searches go and its active descendants in hierarchy order, comparing names
    /// case-insensitively, and returns the first hit or null. The hit is renamed to boneName's
    /// exact spelling, so "character1_spine" found with "Character1_Spine" passes the
    /// case-sensitive checks later.
    /// </summary>
    public Transform FindTransformRecursive(GameObject go, string boneName) {
        Transform[] transforms = go.GetComponentsInChildren<Transform>();
        for (int i = 0; i < transforms.Length; i++) {
            if (String.Compare(boneName, transforms[i].name, true) == 0) {
                transforms[i].name = boneName;
                return transforms[i];
            }
        }
        return null;
    }

    /// <summary>
    /// Scales multiply, so calls compound: a goreScale of 1.5 applied twice leaves a piece at 2.25
    /// times its size.
    /// </summary>
    public void RescaleGore() {
        if (goreList != null) {
            foreach (GameObject go in goreList) {
                go.transform.localScale = go.transform.localScale * goreScale;
            }
        }
    }

    /// <summary>
    /// Destroys at once rather than at frame end, then empties the list.
    /// </summary>
    public void ClearGore() {
        if (goreList != null) {
            foreach (GameObject go in goreList) {
                GameObject.DestroyImmediate(go);
            }
            goreList.Clear();
        }
    }

    /// <summary>
    /// Does nothing without a ragdoll. Any bone lookup may return null; the rotated AddGoreMember
    /// overload skips such pairs.
    /// </summary>
    public void ApproximateGore(GameObject goreContainer) {
        if (ragdoll) {
            goreList = new List<GameObject>();

            // Basing my approximation structure of the skeleton is selfish, but the second side gore doesn't yet exists when the first side if being done
            Transform lt = this.FindTransformRecursive(ragdoll, "Character1_LeftUpLeg");
            Transform lc = this.FindTransformRecursive(ragdoll, "Character1_LeftLeg");
            Transform lf = this.FindTransformRecursive(ragdoll, "Character1_LeftFoot");
            Transform rt = this.FindTransformRecursive(ragdoll, "Character1_RightUpLeg");
            Transform rc = this.FindTransformRecursive(ragdoll, "Character1_RightLeg");
            Transform rf = this.FindTransformRecursive(ragdoll, "Character1_RightFoot");
            Transform sp = this.FindTransformRecursive(ragdoll, "Character1_Spine");
            Transform hp = this.FindTransformRecursive(ragdoll, "Character1_Hips");
            Transform hd = this.FindTransformRecursive(ragdoll, "Character1_Head");
            Transform la = this.FindTransformRecursive(ragdoll, "Character1_LeftArm");
            Transform lfa = this.FindTransformRecursive(ragdoll, "Character1_LeftForeArm");
            Transform lh = this.FindTransformRecursive(ragdoll, "Character1_LeftHand");
            Transform ra = this.FindTransformRecursive(ragdoll, "Character1_RightArm");
            Transform rfa = this.FindTransformRecursive(ragdoll, "Character1_RightForeArm");
            Transform rh = this.FindTransformRecursive(ragdoll, "Character1_RightHand");

            // Arms and head branch off the spine; the arm fixes turn their gore by -90 and +90
            // degrees about the local up axis, and the head's multiplier of 0 gives no push along
            // the limb.
            AddGoreMember(sp, ra, goreContainer, Quaternion.identity, Quaternion.Euler(Vector3.up * -90.0f), 0.3f, false);
            AddGoreMember(sp, la, goreContainer, Quaternion.identity, Quaternion.Euler(Vector3.up * 90.0f), 0.3f, false);
            AddGoreMember(sp, hd, goreContainer, Quaternion.identity, Quaternion.identity, 0f, false);

            AddGoreMember(hp, lt, goreContainer, false);
            AddGoreMember(hp, rt, goreContainer, false);

            // With the spine as the next bone, templates named for the spine are matched and
            // placed on the current bone's own origin.
            AddGoreMember(hp, sp, goreContainer, true);
            AddGoreMember(sp, sp, goreContainer, true);

            // Limb segments pass addSelf, so templates named after the upper bone are cloned too
            // and pulled back from it, while next-bone ones are pushed past the joint.
            AddGoreMember(la, lfa, goreContainer, Quaternion.Euler(0,-90,0), Quaternion.Euler(0,90,0), 1.0f, true);
            AddGoreMember(lfa, lh, goreContainer, Quaternion.Euler(0,-90,0), Quaternion.identity, 0.25f, true);
            AddGoreMember(lt, lc, goreContainer, Quaternion.identity, Quaternion.Euler(-180, 0, 0), 1.25f, true);
            AddGoreMember(lc, lf, goreContainer, Quaternion.identity, Quaternion.identity, 1f, true);
            
            AddGoreMember(ra, rfa, goreContainer, Quaternion.Euler(0,90,0), Quaternion.Euler(0,-90,0), 1.0f, true);
            AddGoreMember(rfa, rh, goreContainer, Quaternion.Euler(0,90,0), Quaternion.identity, 0.25f, true);
            AddGoreMember(rt, rc, goreContainer, Quaternion.identity, Quaternion.Euler(-180, 0, 0), 1.25f, true);
            AddGoreMember(rc, rf, goreContainer, Quaternion.identity, Quaternion.identity, 1f, true);
        }
    }

    /// <summary>
    /// Does nothing unless the bone has a mesh child and the gore has a renderer. maxDim estimates
    /// the mesh's length along the limb by undoing the bone's lossy scale on its world bounds and
    /// projecting onto the bone-to-next direction.
    /// </summary>
    public void PlaceGoreMember(Transform bone, Transform nextBone, GameObject gore, float estimationMultiplier, bool self) {
        Vector3 direction = (nextBone.position - bone.position).normalized;
        Vector3 position = bone.InverseTransformPoint(nextBone.position);
        Renderer boneRenderer = ValidateBoneMesh(bone);
        Renderer goreRenderer = gore.GetComponent<Renderer>();
        if (boneRenderer && goreRenderer) {
            Vector3 oldLossyScale = bone.transform.lossyScale;
            Vector3 inverseLossyScale = new Vector3(1.0f / oldLossyScale.x, 1.0f / oldLossyScale.y, 1.0f / oldLossyScale.z);
            Vector3 oldGoreLocalScale = gore.transform.localScale;

            gore.transform.localScale = oldGoreLocalScale * goreScale;

            float maxDim = Mathf.Abs(Vector3.Dot(direction, Vector3.Scale(boneRenderer.bounds.size, inverseLossyScale)));
            // Example: maxDim 0.6, joint distance 0.4 and multiplier 1 give a shift of (0.6 - 0.4)
            // * 1 * 0.5 = 0.1. Self gore moves 0.1 away from the next bone, and other gore sits at
            // the next bone and moves 0.1 beyond it. A mesh shorter than the joint distance gives
            // no shift.
            if (self) {
                gore.transform.localPosition -= position.normalized * Mathf.Max(maxDim - position.magnitude, 0) * estimationMultiplier * 0.5f;
            }
            else {
                gore.transform.localPosition = position;
                gore.transform.localPosition += position.normalized * Mathf.Max(maxDim - position.magnitude, 0) * estimationMultiplier * 0.5f;
            }

            // Adding the offset between pivot and the renderer's world-bounds centre, both in bone
            // space, moves that centre onto the position just computed.
            Vector3 rendererCenter = bone.transform.InverseTransformPoint(goreRenderer.bounds.center);
            gore.transform.localPosition += gore.transform.localPosition - rendererCenter;
        }
    }

    /// <summary>
    /// Clones each template whose last name part equals nextBone's suffix and places it at the bone
    /// origin or at nextBone. Clones are tagged "Gore" so ValidateBoneMesh skips them, and they are
    /// renamed to the suffix alone, so FindGoreMembers no longer sees them as templates.
    /// </summary>
    public void AddGoreMember(Transform bone, Transform nextBone, GameObject goreContainer, bool positionOnSelf) {
        List<GameObject> goreObjects = FindGoreMembers(bone.gameObject, goreContainer);
        string boneName = ValidateBoneName(bone);
        string nextBoneName = ValidateBoneName(nextBone);
        if (boneName != null && nextBoneName != null) {
            foreach (GameObject go in goreObjects) {
                string goreName = go.name.Split('_')[2];
                if (goreName == nextBoneName) {
                    GameObject gore = (GameObject)GameObject.Instantiate(go); ;
                    gore.transform.parent = bone;
                    gore.transform.localPosition = positionOnSelf ? Vector3.zero : bone.transform.InverseTransformPoint(nextBone.position);
                    gore.transform.rotation = Quaternion.identity;
                    gore.transform.localScale = gore.transform.localScale * goreScale;
                    gore.tag = "Gore";
                    gore.name = goreName;
                    gore.AddComponent<GoreChunkPreviewer>();
                    goreList.Add(gore);
                }
            }
        }
    }

    /// <summary>
    /// Returns early if either bone is missing. When both bones share a suffix, a template passes
    /// both tests and is treated as self gore.
    /// </summary>
    public void AddGoreMember(Transform bone, Transform nextBone, GameObject goreContainer, Quaternion selfGoreRotationFix, Quaternion nextGoreRotationFix, float estimationMultiplier, bool addSelf) {
        if (bone == null || nextBone == null)
            return;

        List<GameObject> goreObjects = FindGoreMembers(bone.gameObject, goreContainer);
        string boneName = ValidateBoneName(bone);
        string nextBoneName = ValidateBoneName(nextBone);

        if (boneName != null && nextBoneName != null) {
            foreach (GameObject go in goreObjects) {
                string goreName = go.name.Split('_')[2];
                if ((addSelf && goreName == boneName) || (goreName == nextBoneName)) {
                    Boolean isSelfGore = goreName == boneName;

                    GameObject gore = (GameObject)GameObject.Instantiate(go); ;
                    gore.transform.parent = bone;
                    gore.transform.localPosition = Vector3.zero;
                    gore.transform.localRotation = Quaternion.identity;

                    // Align gore with direction vector, then orient it to be emerged from the body
                    Vector3 direction = (nextBone.position - bone.position).normalized;
                    // The fix is multiplied on the right, so it turns about the gore's own axes
                    // after forward is aimed from bone to nextBone.
                    Quaternion rotation = Quaternion.LookRotation(direction);

                    // The new fix doesn't actively fix the rotation (direction is dependent from gore position on the skeleton and might work improperly)
                    // Having the rotation right is important because of following position steps:
                    rotation *= isSelfGore ? selfGoreRotationFix : nextGoreRotationFix;
                    gore.transform.rotation = rotation;

                    gore.tag = "Gore";
                    gore.name = goreName;

                    PlaceGoreMember(bone, nextBone, gore, estimationMultiplier, isSelfGore);

                    goreList.Add(gore);
                }
            }
        }
    }

    /// <summary>
    /// A child whose name splits into three parts belongs to a bone when "Character1_" plus its
    /// middle part equals the bone name exactly; "G_Spine_Head" belongs to "Character1_Spine". A
    /// null container yields an empty list.
    /// </summary>
    public List<GameObject> FindGoreMembers(GameObject bone, GameObject goreContainer) {
        List<GameObject> goreObjects = new List<GameObject>();
        if (goreContainer != null) {
            for (int i = 0; i < goreContainer.transform.childCount; i++) {
                GameObject go = goreContainer.transform.GetChild(i).gameObject;
                string[] parts = go.name.Split('_');
                if (parts.Length == 3 && bone.name == ("Character1_" + parts[1])) {
                    goreObjects.Add(go);
                }
            }
        }
        return goreObjects;
    }

    /// <summary>
    /// Returns the first direct child not tagged "Gore" that has a Renderer and "Mesh" in its name
    /// (case-sensitive), or null, also for a bone whose name fails ValidateBoneName.
    /// </summary>
    public Renderer ValidateBoneMesh(Transform bone) {
        string boneName = ValidateBoneName(bone);
        if (boneName == null) {
            return null;
        }

        for (int i = 0; i < bone.childCount; i++) {
            if (bone.GetChild(i).gameObject.tag != "Gore") {
                if (bone.GetChild(i).gameObject.GetComponent<Renderer>() && bone.GetChild(i).gameObject.name.Contains("Mesh")) {
                    return bone.GetChild(i).gameObject.GetComponent<Renderer>();
                }
            }
        }

        return null;
    }

    /// <summary>
    /// Accepts only exactly "Character1_X" and returns X; "Character1_Left_Leg" or
    /// "character1_Spine" give null.
    /// </summary>
    public string ValidateBoneName(Transform bone) {
        string[] parts = bone.name.Split('_');
        if (parts.Length == 2 && parts[0] == "Character1") {
            return parts[1];
        }
        return null;
    }
}
