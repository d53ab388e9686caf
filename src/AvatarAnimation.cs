/*
 * Base avatar animation behaviour whose virtual hooks do nothing; Initialize caches the sibling
 * Avatar component and its avatar object's transform for subclasses.
 */
using UnityEngine;

public class AvatarAnimation : MonoBehaviour {
    protected Avatar                            avatar = null;
    protected Transform                         avatarGameObjectTransform   = null;

	// Use this for initialization
	public virtual void Initialize () {
        avatar = GetComponent<Avatar>();
        avatarGameObjectTransform = avatar.avatarGameObject.transform;
	}
	
	public virtual void UpdateAnimation () {
	}

    /// <summary>
    /// Reports finished unless a subclass overrides it.
    /// </summary>
    public virtual bool IsHitWallAnimationFinished() {
        return true;
    }

	public virtual void EnterDeadState () {
	}

	public virtual void ExitDeadState () {
	}
}
