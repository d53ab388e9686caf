/*
 * Fills the daily reward popup from the reward manager passed as its first popup parameter. Frames
 * up to the current streak day get skins, and the earned money is shown with a plus sign.
 */
using UnityEngine;
using Gts.v1;

public class DailyRewardPopup : MonoBehaviour
{
    public string FrameOnSkinGroup = string.Empty;
    public string FrameOnSkinName = string.Empty;
    public string FrameOffSkinGroup = string.Empty;
    public string FrameOffSkinName = string.Empty;

    public GUI3DFrame[] Days;
    public GUI3DText SkulliesEarned;

    GUI3DPopup popup;

    #region Unity events
    void OnEnable()
    {        
        if(popup == null)
            popup = GetComponent<GUI3DPopup>();
        
        if(popup != null && popup.Params != null && popup.Params.Length > 0)
        {
            // A parameter of any other type gives null, which leaves the frames and text
            // unchanged.
            DailyRewardMgr drm = popup.Params[0] as DailyRewardMgr;
            
            if(drm != null)
            {
                SetDay(drm.ConsecutiveDays);
            }
            
            if(SkulliesEarned != null && drm != null)
            {
                SkulliesEarned.Text = "+" + drm.MoneyEarned.ToString();
            }
        }        
    }
    #endregion
    
    /// <summary>
    /// Frames 0 to day-2 get the off skin and frame day-1 gets the on skin; later frames are
    /// untouched. Day 3 sets frames 0 and 1 off and frame 2 on. Day 0 or less changes nothing, and
    /// day must not exceed Days.Length.
    /// </summary>
    public void SetDay(int day)
    {
        for(int i = 0; i < day; i++)
        {
            GUI3DSkinType skin = GUI3DSkinType.None;

            if(i == (day-1))
            {
                skin = GUI3DGlobalParameters.Instance.GetSkinType(this.FrameOnSkinGroup, this.FrameOnSkinName);
            }
            else
            {
                skin = GUI3DGlobalParameters.Instance.GetSkinType(this.FrameOffSkinGroup, this.FrameOffSkinName);
            }
            
            Days[i].RefreshMaterial(skin);
        }
    }
}
