/*
 * Toggles the slide panel that owns this button and flips an arrow to show its direction. The
 * panel's slide transition is found through the button, on enable or on first release. On enable
 * the arrow is set to match the panel state. On release the ExecTransitions are played in when the
 * panel is expanded or expanding, and out otherwise; then the panel is toggled and the arrow
 * updated. The arrow is Arrow when set, otherwise the button's own texture.
 */
using UnityEngine;

public class ExpandButton : MonoBehaviour
{
    public GUI3DObject Arrow = null;
    public GUI3DTransition[] ExecTransitions = null;
    
    GUI3DButton button;
    GUI3DMenuSlideTransition transition;
    
    void OnEnable()
    {
        if(button == null)
            button = GetComponent<GUI3DButton>();
        
        button.ReleaseEvent += new GUI3DInteractiveObject.OnReleaseEvent(ReleaseEvent);
        
        if(transition == null && button.GetPanel() != null)
            transition = button.GetPanel().GetComponent<GUI3DMenuSlideTransition>();
        
        if(transition != null)
        {        
            // Only the Expanding state gets the mirrored texture; every other state, Expanded
            // included, shows it as drawn.
            if(transition.CurrentState == GUI3DTransition.States.Expanding)
            {
                if(Arrow != null)
                {
                    Arrow.InvertHorizontalUV = true;
                    Arrow.RefreshUV();
                }
                else
                {
                    button.InvertHorizontalUV = true;
                    button.RefreshUV();
                }
            }
            else
            {
                if(Arrow != null)
                {
                    Arrow.InvertHorizontalUV = false;
                    Arrow.RefreshUV();
                }
                else
                {
                    button.InvertHorizontalUV = false;
                    button.RefreshUV();
                }
            }
        }
    }
    
    void OnDisable()
    {
        if(button == null)
            button = GetComponent<GUI3DButton>();
        
        button.ReleaseEvent -= new GUI3DInteractiveObject.OnReleaseEvent(ReleaseEvent);
    }
    
    private void ReleaseEvent(GUI3DOnReleaseEvent evt)
    {
        if(transition == null && button.GetPanel() != null)
            transition = button.GetPanel().GetComponent<GUI3DMenuSlideTransition>();
        
        if(transition != null)
        {
            // Expanded and Expanding both count as open, so the linked transitions play their
            // intro, the reverse of the expand case below.
            if(transition.CurrentState == GUI3DTransition.States.Expanded ||
                transition.CurrentState == GUI3DTransition.States.Expanding)
            {
                // Collapse
                if(ExecTransitions != null)
                {
                    foreach(GUI3DTransition trans in ExecTransitions)
                    {
                        trans.StartIntroTransition();
                    }
                }
            }
            else
            {
                // Expand
                if(ExecTransitions != null)
                {
                    foreach(GUI3DTransition trans in ExecTransitions)
                    {
                        trans.StartOutroTransition();
                    }
                }
            }
            
            // Toggled after the linked transitions start; the arrow below reads the state this
            // call leaves.
            transition.ToggleExpanded();

            if(transition.CurrentState == GUI3DTransition.States.Expanding)
            {
                if(Arrow != null)
                {
                    Arrow.InvertHorizontalUV = true;
                    Arrow.RefreshUV();
                }
                else
                {
                    button.InvertHorizontalUV = true;
                    button.RefreshUV();
                }
            }
            else
            {
                if(Arrow != null)
                {
                    Arrow.InvertHorizontalUV = false;
                    Arrow.RefreshUV();
                }
                else
                {
                    button.InvertHorizontalUV = false;
                    button.RefreshUV();
                }
            }
        }
    }
}
