/*
 * Fills the new-mob popup from the FredMobData passed as its first popup parameter. It records
 * that mob as the last known one, sets the subtitle, and loads the icon skin, shrinking it to fit
 * a 180-unit box.
 */
using UnityEngine;
using Fredante;

public class NewMobAvailablePopup : MonoBehaviour {
    private const float MAX_MOB_ICON_SIZE = 180f;

    public GUI3DText MobSubtitle;
    public GUI3DObject MobIcon;

    private GUI3DPopup popup;

    private FredMobData mobData;

    public void OnEnable() {
        if(popup == null) {
            popup = GetComponent<GUI3DPopup>();
        }

        // With no parameters, the popup keeps whatever text and icon it already had.
        if(popup != null && popup.Params != null && popup.Params.Length > 0) {
            mobData = popup.Params[0] as FredMobData;

            FredMobCompletedMobs.SetLastKnownMobId(mobData.ChallengeId);

            MobSubtitle.Text = mobData.DefSubtitle;

            if(!string.IsNullOrEmpty(mobData.IconId) && !string.IsNullOrEmpty(mobData.IconGroup)) {
                GUI3DSkin skin = GUI3DGlobalParameters.Instance.GetSkin(mobData.IconGroup, mobData.IconId);

                if(skin != null) {
                    // The size is cleared before the refresh so the check below reads the size the
                    // new skin sets.
                    MobIcon.ObjectSize = Vector2.zero;
                    MobIcon.RefreshMaterial((GUI3DSkinType)skin.id);
                    
                    if(MobIcon.ObjectSize.x > 0.0f && MobIcon.ObjectSize.y > 0.0f) {
                        // The scale never exceeds 1. For example, a 360 by 240 icon gives
                        // min(180/360, 180/240) = min(0.5, 0.75) = 0.5.
                        float resizeFactor = Mathf.Min(1.0f, Mathf.Min(MAX_MOB_ICON_SIZE / MobIcon.ObjectSize.x, MAX_MOB_ICON_SIZE / MobIcon.ObjectSize.y));
                        MobIcon.transform.localScale = new Vector3(resizeFactor, resizeFactor, 1.0f);
                    }

                    MobIcon.SetVisible(true);
                }
                else {
                    MobIcon.SetVisible(false);
                }
            }
            else {
                MobIcon.SetVisible(false);
            }
        }
    }
}
