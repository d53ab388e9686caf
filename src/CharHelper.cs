/*
 * Holds the player avatar built at startup and offers static accessors for it that cope with a
 * missing singleton instance. Initialize asks CharBuilder to build the player and caches its
 * transform and flags, and Rebuild builds again from the existing avatar after an accessory
 * change. When no instance exists, the static getters return null, false, zero or ActionCode.NONE,
 * and the position getter keeps returning the last position it read.
 */
using UnityEngine;

public class CharHelper : MonoBehaviorSingleton<CharHelper> {
    private Transform playerTransform;
    private PlayerAvatar playerAvatar;
    private AvatarFlags avatarFlags; 

    /// <summary>
    /// Last position read from the player transform, returned as is once the transform is unset or
    /// destroyed, so callers get the final known spot instead of zero.
    /// </summary>
    private Vector3 lastReturnedPosition;

    protected override void Initialize() {
        playerAvatar = MonoBehaviorSingleton<CharBuilder>.Instance.BuildPlayer(null);
        playerTransform = MonoBehaviorSingleton<CharHelper>.Instance.playerAvatar.trans;
        avatarFlags = MonoBehaviorSingleton<CharHelper>.Instance.playerAvatar.flags;
    }

    public void Rebuild() {
        // The avatar is notified of the accessory change before it is handed back to BuildPlayer
        // as the avatar to build from.
        playerAvatar.AvatarAccessoryChanged();
        playerAvatar = MonoBehaviorSingleton<CharBuilder>.Instance.BuildPlayer(playerAvatar);
    }

	public static Transform GetPlayerTransform(){
        if(MonoBehaviorSingleton<CharHelper>.Instance == null){
            return null;
        }
		return MonoBehaviorSingleton<CharHelper>.Instance.playerTransform;
	}

    public static Vector3 GetAvatarPosition() {
        CharHelper ch = MonoBehaviorSingleton<CharHelper>.Instance;
        if (!ch) {
            return Vector3.zero;
        }
        // Unity's implicit bool on a Transform is false when it is unset or destroyed, which skips
        // the refresh and keeps the cached value.
        if(ch.playerTransform) {
            ch.lastReturnedPosition = ch.playerTransform.position;
        }
        return ch.lastReturnedPosition;
    }

    public static PlayerAvatar GetAvatar() {
        if (MonoBehaviorSingleton<CharHelper>.Instance == null) {
            return null;
        }
        return MonoBehaviorSingleton<CharHelper>.Instance.playerAvatar;
    }

    public static AvatarFlags GetAvatarFlags() {
        if (MonoBehaviorSingleton<CharHelper>.Instance == null) {
            return null;
        }
        return MonoBehaviorSingleton<CharHelper>.Instance.avatarFlags;
    }

    public static bool GetAvatarAlive() {
        if (MonoBehaviorSingleton<CharHelper>.Instance == null) {
            return false;
        }
        // The implicit bool check makes a missing or destroyed avatar count as not alive before
        // Alive is read.
        return MonoBehaviorSingleton<CharHelper>.Instance.playerAvatar && MonoBehaviorSingleton<CharHelper>.Instance.playerAvatar.Alive;
    }

    public static ActionCode GetAvatarState() {
        if (MonoBehaviorSingleton<CharHelper>.Instance == null) {
            return ActionCode.NONE;
        }
        if (MonoBehaviorSingleton<CharHelper>.Instance.playerAvatar) {
            return MonoBehaviorSingleton<CharHelper>.Instance.playerAvatar.avatarStateMachine.GetCurrentState();
        }
        return ActionCode.NONE;
    }

    /// <summary>
    /// Reuses GetAvatar's null check, so a missing CharHelper instance also counts as unavailable.
    /// </summary>
    public static bool Available {
        get { return GetAvatar() != null; }
    }
}
