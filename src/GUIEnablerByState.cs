/*
 * Shows or hides a named GUI panel according to the transition manager's current state, with intro
 * and outro transitions, and optionally while popups are open. It listens for state changes,
 * transition starts and, if ShowOnPopup is set, popup shows and closes. Show activates the panel
 * by its object name and plays intro transitions. Hide plays outros and deactivates the panel only
 * after every outro has reported its end. isActive tracks the intended visibility, and
 * transitioning blocks the Update poll while outros run, which rechecks the state every 30 frames.
 */
using UnityEngine;

public class GUIEnablerByState : MonoBehaviour, IGUI3DInit
{
    /// <summary>
    /// The panel is shown when the current state exactly equals any of these names.
    /// </summary>
    public string[] EnabledStates;
    public bool ShowOnPopup;
    private GUI3DTransitionManager manager;
    private bool isActive;
    private GUI3DTransition[] transitions;
    public void GUI3DInit()
    {
        // Popup handlers are registered only when ShowOnPopup is set.
        if(ShowOnPopup)
        {
            GUI3DPopupManager.Instance.OnShowPopup += OnShowPopup;
        }
        manager = MonoBehaviorSingleton<GUI3DManager>.Instance.GetComponent<GUI3DTransitionManager>();
        manager.OnChangeState += OnChangeState;
        manager.OnStartTransition += OnStartTransition;
        
        // Includes inactive children, so disabled transition objects are found too.
        transitions = GetComponentsInChildren<GUI3DTransition>(true);
        if(manager != null)
        {
            // Applies the state already active at init, so the panel starts correct without
            // waiting for a change.
            OnChangeState(manager.ActiveGUI);
        }
    }
    
    public void GUI3DDestroy()
    {
        if(ShowOnPopup && GUI3DPopupManager.Instance != null)
        {
            GUI3DPopupManager.Instance.OnShowPopup -= OnShowPopup;
        }
        if(manager != null)
        {
            manager.OnChangeState -= OnChangeState;
            manager.OnStartTransition -= OnStartTransition;
        }
    }
    private void OnChangeState(string state)
    {
        // This only shows the panel; hiding on a state change is left to OnStartTransition and
        // Update.
        foreach(string enabledState in this.EnabledStates)
        {   
            if(enabledState == state)
            {
                Show();
                break;
            }
        }
    }
    
    private int transitionsCount;
    private bool transitioning;
    private void Show()
    {
        if(!isActive)
        {
            // Activates the GUI by this object's name.
            MonoBehaviorSingleton<GUI3DManager>.Instance.Activate(name, false, false, false);
            
            if( transitions != null && 
                MonoBehaviorSingleton<GUI3DManager>.Instance.IsActive(name))
            {
                // End handlers left from an interrupted Hide are removed first, so a late outro
                // end can't deactivate the panel that was just shown.
                foreach(GUI3DTransition t in transitions)
                {
                    if( t.Enabled && 
                        t.ExecOutro)
                    {
                        t.TransitionEndEvent -= OnTransitionEnd;
                    }
                }
                foreach(GUI3DTransition t in transitions)
                {
                    if(t.Enabled && t.ExecOutro)
                    {
                        // Only transitions that also have an outro play their intro.
                        t.StartIntroTransition();
                    }
                }
            }
            isActive = true;
            transitioning = false;
        }
    }
    
    private void Hide()
    {
        if(isActive)
        {
            if(transitions != null)
            {
                transitioning = true;
                // Counts the outros to wait for; OnTransitionEnd deactivates the panel when the
                // count reaches zero.
                transitionsCount = 0;
                foreach(GUI3DTransition t in transitions)
                {
                    if(t.Enabled && t.ExecOutro)
                    {
                        transitionsCount++;
                        // All handlers are attached in a first pass before any outro starts, so an
                        // outro that ends at once still sees the full count.
                        t.TransitionEndEvent += OnTransitionEnd;
                    }
                }
                foreach(GUI3DTransition t in transitions)
                {
                    if(t.Enabled && t.ExecOutro)
                    {
                        t.StartOutroTransition();
                    }
                }
                if(transitionsCount == 0)
                {
                    transitioning = false;
                    MonoBehaviorSingleton<GUI3DManager>.Instance.Deactivate(name);
                }
            }
            else
            {
                MonoBehaviorSingleton<GUI3DManager>.Instance.Deactivate(name);
                transitioning = false;
            }
        }
        // Set even when the panel is already inactive, so repeated Hide calls do nothing more.
        isActive = false;
    }
    
    private void OnShowPopup()
    {
        // Processing and Connecting popups hide the panel and any other popup shows it; a close
        // callback is added for every popup shown.
        if(GUI3DPopupManager.Instance.CurrentPopupName() != "Processing"
          && GUI3DPopupManager.Instance.CurrentPopupName() != "Connecting")
        {
            Show();
        }
        else
        {
            Hide();
        }
        GUI3DPopupManager.Instance.AddClosePopUpCallback(OnClosePopup);
    }

    private void OnClosePopup(GUI3DPopupManager.PopupResult result)
    {
        // While more popups are queued, the panel keeps its current visibility.
        if(ShowOnPopup && GUI3DPopupManager.Instance.HasQueuedPopUps())
        {
            // dont show it yet, cause there are better popups to be seen.
            return;
        }
     
        foreach(string enabledState in this.EnabledStates)
        {
            if(enabledState == MonoBehaviorSingleton<GUI3DManager>.Instance.TransitionManager.CurrentState)
            {
                Show();
                return;
            }
        }
        Hide();
    }
    
    private void OnStartTransition(string state)
    {
        // With ShowOnPopup set and a popup other than Processing open, any transition start hides
        // the panel.
        if( ShowOnPopup && 
            GUI3DPopupManager.Instance.CurrentPopup != null &&
            GUI3DPopupManager.Instance.CurrentPopupName() != "Processing")
        {
            if(isActive)
            {
                Hide();
            }
            return;
        }
        
        // A transition into one of the enabled states keeps the panel; any other target hides it.
        foreach(string enabledState in this.EnabledStates)
        {   
            if(enabledState == state)
            {
                return;      
            }
        }
        if(isActive)
        {
            Hide();
        }
    }
    
    private void OnTransitionEnd(GUI3DOnTransitionEndEvent evt)
    {
        // Each handler removes itself, so a later outro on the same transition is not counted
        // twice.
        if(evt.Target != null)
        {
            ((GUI3DTransition)evt.Target).TransitionEndEvent -= OnTransitionEnd;
        }
        transitionsCount--;
        
        if(transitionsCount <= 0)
        {
            transitioning = false;
            MonoBehaviorSingleton<GUI3DManager>.Instance.Deactivate(name);
        }
        
        return;
    }
    
    private void Update()
    {   
        // Polls every 30 frames, about twice a second at 60 fps, and skips polling while outros
        // run.
        if(!transitioning && Time.frameCount % 30 == 0)
        {
            
            if(!isActive)
            {
                if(!ShowOnPopup || GUI3DPopupManager.Instance.CurrentPopup == null)
                {
                    foreach(string enabledState in this.EnabledStates)
                    {
                        if(enabledState == MonoBehaviorSingleton<GUI3DManager>.Instance.TransitionManager.CurrentState)
                        {
                            Show();
                            return;
                        }
                    }
                }
            }
            else
            {   
                // A popup other than Processing keeps the panel shown.
                if( ShowOnPopup && 
                    GUI3DPopupManager.Instance.CurrentPopup != null &&
                    GUI3DPopupManager.Instance.CurrentPopupName() != "Processing")
                {
                    return;
                }
                // Falls through to Hide when no enabled state matches, or when ShowOnPopup is set
                // and a Processing popup is open.
                if(!ShowOnPopup || GUI3DPopupManager.Instance.CurrentPopup == null)
                {        
                    foreach(string enabledState in this.EnabledStates)
                    {
                        if(enabledState == MonoBehaviorSingleton<GUI3DManager>.Instance.TransitionManager.CurrentState)
                        {
                            return;                        
                        } 
                    }
                }
                Hide();
            }
        }
    }
}
