/*
 * Fills a loading-screen text and icon with a hint from HintsManager when the object starts, and
 * frees the icon's volatile texture when it is disabled. Start chooses how to pick the hint. A
 * forced level plus a forced id goes to GetHintByLevel, and a forced id alone goes to GetHintById.
 * Otherwise GetRandomHint is given the player's level from GameData. The chosen hint is kept in a
 * field so that OnDisable can find the skin it loaded. Refresh walks the flat hint list by index,
 * one hint per call.
 */
using UnityEngine;

/// <summary>
/// Pairs a hint string with an icon skin and a scale; the two-argument constructor sets Scale to 1.
/// </summary>
class Hint
{
    public string HintStr;
    public GUI3DSkinType Icon;
    public float Scale;
    
    public Hint(string hint, GUI3DSkinType icon)
    {
        HintStr = hint;
        Icon = icon;
        Scale = 1f;
    }
    
    public Hint(string hint, GUI3DSkinType icon, float scale)
    {
        HintStr = hint;
        Icon = icon;
        Scale = scale;
    }
}

public class Hints : MonoBehaviour
{
    public GUI3DObject Icon;
    
    public string[] AverageExcludeScenes;
    public string[] GoodExcludeScenes;
    
    GUI3DText text;
    
    HintInfo hint;
    
    /// <summary>
    /// Next index Refresh asks for; it starts at 0 and grows by one on every call, and once it
    /// passes the end of the list GetHintById returns null and the text stops changing.
    /// </summary>
    int testId;
    
    public bool OverrideHint = true;
    
    /// <summary>
    /// Both default to -1, meaning not forced; with a level set, the id indexes within that level's
    /// group, otherwise it indexes the whole list.
    /// </summary>
    public int ForceShowLevel = -1;
    public int ForceShowId = -1;
    
    static public int id = 0;
#region Unity events
    // Use this for initialization
    void Start()
    {
        // Cleared first, so OnDisable releases nothing if no hint gets shown this time.
        this.hint = null;
        if(text == null)
            text = GetComponent<GUI3DText>();
        
        if(text != null)
        {
            if(ShowHints())
            {
                HintInfo hint = null;
                
                int currentLevel = 0;
                
                // Without game data the level passed on stays 0.
                if(GameDataBase<GameData>.Instance != null)
                {
                    currentLevel = GameDataBase<GameData>.Instance.Level;
                }
                
                if(ForceShowId != -1)
                {
                    if(ForceShowLevel != -1)
                    {
                        hint = HintsManager.Instance.GetHintByLevel(ForceShowLevel, ForceShowId);
                    }
                    else
                    {
                        hint = HintsManager.Instance.GetHintById(ForceShowId);
                    }
                }
                else
                {
                    hint = HintsManager.Instance.GetRandomHint(currentLevel);
                }
                
                if(hint != null)
                {
                    text.Text = hint.Text;
                    
                    GUI3DSkinType iconskin = GUI3DGlobalParameters.Instance.GetSkinType(hint.PictureGroup, hint.PictureName);
                    
                    Icon.ObjectSize = Vector2.zero;
                    Icon.RefreshMaterial(iconskin);
                    
                    // Stored only after a hint was found, so OnDisable clears the skin that was
                    // really applied.
                    this.hint = hint;
                }
            }
            else
            {
                text.Text = string.Empty;
            }
        }
    }
    
    public void Refresh()
    {
        HintInfo hint = null;
        hint = HintsManager.Instance.GetHintById(this.testId++);
        
        if(hint != null)
        {
            text.Text = hint.Text;
            
            GUI3DSkinType iconskin = GUI3DGlobalParameters.Instance.GetSkinType(hint.PictureGroup, hint.PictureName);
            
            Icon.ObjectSize = Vector2.zero;
            Icon.RefreshMaterial(iconskin);
            
            this.hint = hint;
        }
    }
    
    void OnDisable()
    {
        if(this.hint != null)
        {
            // Looks the skin up again from the stored group and name; only a volatile skin has its
            // texture cleared and the icon set to None, so shared skins stay loaded.
            GUI3DSkin skin = GUI3DGlobalParameters.Instance.GetSkin(hint.PictureGroup, hint.PictureName);
            
            if(skin != null && skin.IsVolatile)
            {
                GUI3DGlobalParameters.Instance.ClearVolatileTexture(skin);
                
                Icon.Skin = GUI3DSkinType.None;
            }
        }
    }
#endregion
    
#region Misc
    /// <summary>
    /// Always true, so Start always tries to show a hint.
    /// </summary>
    bool ShowHints()
    {
        return true;
    }
#endregion
}
