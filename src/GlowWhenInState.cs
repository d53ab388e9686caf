/*
 * Makes a button pulse between white and GlowColor while the menu is in one of GlowStates. On
 * enable it subscribes to the transition manager's state changes and checks the current state.
 * CheckForGlow sets the glowing flag. Update blends the button's shared materials from the source
 * colour to the destination colour over Timer seconds, then swaps the two. Moving the pad stick
 * stops the pulse and sets white until the next state change.
 */
using UnityEngine;

public class GlowWhenInState : MonoBehaviour
{
    public Color GlowColor = Color.red;
    public string[] GlowStates;
    public float Timer = 2f;
    
    GUI3DButton button;
    GUI3DTransitionManager manager;
    private bool glowing = false;

    private Color sourceColor;
    private Color destColor;
    private float currentTimer = 0f;

    #region Unity events
    void OnEnable()
    {
        if (this.button == null)
        {
            this.button = GetComponent<GUI3DButton>();
        }
        
        if (this.manager == null)
        {
            // Reads the manager from the GUI3DManager object; if none is found, no state event is
            // attached.
            this.manager = GUI3DManager.Instance.GetComponent<GUI3DTransitionManager>();
        }
        
        if(manager != null)
        {
            manager.OnChangeState += new System.Action<string>(OnChangeState);
        }
        
        // Each enable restarts the pulse from white toward GlowColor.
        this.sourceColor = Color.white;
        this.destColor = this.GlowColor;
        this.currentTimer = 0f;       
        
        if (manager != null)
        {
            CheckForGlow(manager.CurrentState);
        }
    }

    void OnDisable()
    {
        if(manager != null)
        {
            manager.OnChangeState -= OnChangeState;
        }
    }

    void Update()
    {
        if (this.glowing && !GUI3DPadController.Instance.HasMovedStick())
        {
            this.currentTimer += GUI3DManager.Instance.DeltaTime;

            if (this.currentTimer >= this.Timer)
            {
                this.currentTimer = 0f;

                if (renderer && renderer.sharedMaterial)
                {
                    // Sets only the renderer's first shared material, whereas SetButtonColor sets
                    // all of the button's shared materials.
                    renderer.sharedMaterial.color = this.destColor;
                }

                // Swaps direction. With Timer 2, the button goes white to GlowColor over 2
                // seconds, then back over the next 2.
                if (this.sourceColor == Color.white)
                {
                    this.sourceColor = this.GlowColor;
                    this.destColor = Color.white;
                }
                else
                {
                    this.sourceColor = Color.white;
                    this.destColor = this.GlowColor;
                }
            }
            else
            {
                // The blend fraction runs from 0 to just under 1 as currentTimer nears Timer.
                this.SetButtonColor(Color.Lerp(this.sourceColor, this.destColor, this.currentTimer / this.Timer));
            }
        }
        else if (this.glowing)
        {
            this.SetButtonColor(Color.white);
            this.glowing = false;

        }
    }
#endregion

    private void CheckForGlow(string state)
    {
        this.glowing = false;
        foreach (string glowstate in this.GlowStates)
        {
            if (glowstate == state)
            {
                this.glowing = true;
                break;
            }
        }
        
        if (!this.glowing)
        {
            this.SetButtonColor(Color.white);
        }
        else if (this.Timer == 0.0f)
        {
            this.SetButtonColor(this.GlowColor);
            this.glowing = false;
        }
    }

    private void OnChangeState(string obj)
    {
        this.CheckForGlow(obj);
    }

    private void SetButtonColor(Color color)
    {
        if (this.button != null && this.button.renderer != null)
        {
            // Changes shared materials, so other objects using them change colour too.
            Material[] materials = this.button.renderer.sharedMaterials;

            if (materials != null)
            {
                foreach (Material mat in materials)
                {
                    if (mat != null)
                    {
                        mat.color = color;
                    }
                }
            }
        }
    }
}
