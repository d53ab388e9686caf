/*
 * Runs named menu transitions as a state machine keyed by the current state name. AddTransition
 * fills fsm[fromState][name], and ExecuteTransition looks up the entry for currentState. When a
 * transition hides others and the current GUI has active outro animations, OnTransitionEnd counts
 * their end events down before doTransition runs; otherwise doTransition runs at once.
 * doTransition either starts a scene load (optional music fade, camera fade, then Load), activates
 * a GUI, restores the last GUI state or hides the current one. It then clears the busy flag,
 * applies the target state, invokes the callback and starts the next queued request, with
 * currentTransition and callback shared between these steps.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using BmFont;

public class GUI3DTransitionManager : MonoBehaviour
{	
    [HideInInspector]
    public Transition[] Transitions;
    
    /// <summary>
    /// Called with true after a transition finishes, or with false when no transition of that name
    /// exists from the current state.
    /// </summary>
    public delegate void OnTransitionExecEnd(bool res);    
    /// <summary>
    /// Callback of the running transition. Each accepted ExecuteTransition call overwrites it, so a
    /// queued request keeps its own callback in QueuedTransition until it is dequeued.
    /// </summary>
    OnTransitionExecEnd callback;
    /// <summary>
    /// Number of outro animations still running for the current transition; doTransition runs when
    /// OnTransitionEnd brings it back to zero.
    /// </summary>
    int transCount;
    /// <summary>
    /// Transition in progress, kept across the wait for outros and the camera fade. doTransition
    /// and Load set it to null once it is applied, which also keeps Load from loading twice.
    /// </summary>
    Transition currentTransition;
    /// <summary>
    /// True from the moment a transition is found until doTransition finishes; while it is set, new
    /// requests are dropped or queued.
    /// </summary>
    bool executingTransition = false;
    public string ActiveGUI = string.Empty;
    private List<GUI3D> guis = new List<GUI3D>();
    private List<string> guiNames = new List<string>();
    /// <summary>
    /// Outro transition components per GUI name, gathered once in AddGUI, including ones on
    /// inactive children.
    /// </summary>
    private Dictionary<string, GUI3DTransition[]> transitions = new Dictionary<string, GUI3DTransition[]>();
    private Dictionary<string, GUI3D> guiByName = new Dictionary<string, GUI3D>();
    /// <summary>
    /// Source state name, then transition name, then Transition. State names and GUI names share
    /// these keys, so a transition is found only when currentState equals its FromGUI.
    /// </summary>
    private Dictionary<string, Dictionary<string, Transition>> fsm = new Dictionary<string, Dictionary<string, Transition>>();   
    private string currentState = string.Empty;
    /// <summary>
    /// Always equal to currentState after SetCurrentState; SetCurrentState compares against it to
    /// skip repeated states.
    /// </summary>
    private string lastState = string.Empty;
    
    /// <summary>
    /// Raised with the new state name whenever the state actually changes.
    /// </summary>
    public event Action<string> OnChangeState;
    /// <summary>
    /// Raised when outros start, with the scene to load, the GUI to show, the last saved state
    /// name, or null, checked in that order.
    /// </summary>
    public event Action<string> OnStartTransition;    
    
    /// <summary>
    /// Requests made with enqueue set while another transition runs; doTransition starts the oldest
    /// one after it finishes.
    /// </summary>
    private Queue<QueuedTransition> queuedTransitions = new Queue<QueuedTransition>();
    
    private class QueuedTransition
    {
        public string Transition;
        public OnTransitionExecEnd Callback;
    }
    
    /// <summary>
    /// Settings of one named transition. doTransition checks LoadScene first, then SwitchToGUI,
    /// then RestoreLastGUIState, so only the first one that is set takes effect.
    /// </summary>
    [System.Serializable]
    public class Transition
    {
        public string Name = string.Empty;        
        public string FromGUI = string.Empty;
        public string SwitchToGUI = string.Empty;
        public bool DisableOthers = false;
        public bool HideOthers = false;
		public bool SaveCurrentState = false;
		public bool RestoreLastGUIState = false;
		public bool ClearCallStack = false;
        public string LoadScene = string.Empty;
        /// <summary>
        /// LoaderScreen, Fade and FadeOutMusic default to true, so constructors that omit them give
        /// a fading, loader-screen scene load whenever LoadScene is set.
        /// </summary>
        public bool LoaderScreen = true;
        public bool Fade = true;
        public bool FadeOutMusic = true;
        /// <summary>
        /// State name applied after the transition completes, when not empty.
        /// </summary>
        public string State = string.Empty;
        
        public Transition(string transitionName, string fromGUI, string toGUI, bool disable, bool hide)
        {
            SwitchToGUI = toGUI;
            DisableOthers = disable;
            HideOthers = hide;
            Name = transitionName;
            FromGUI = fromGUI;
        }
        public Transition(string transitionName, string fromGUI, string toGUI, bool disable, bool hide, bool saveState)
        {
            SwitchToGUI = toGUI;
            DisableOthers = disable;
            HideOthers = hide;
            SaveCurrentState = saveState;
            Name = transitionName;
            FromGUI = fromGUI;
        }
        public Transition(string transitionName, string fromGUI, string toGUI, bool disable, bool hide, bool saveState, bool restoreState)
        {
            SwitchToGUI = toGUI;
            DisableOthers = disable;
            HideOthers = hide;
            SaveCurrentState = saveState;
            RestoreLastGUIState = restoreState;
            Name = transitionName;
            FromGUI = fromGUI;
        }
        public Transition(string transitionName, string fromGUI, bool hideCurrent, string loadScene, bool loaderScreen, bool fadeToBlack, bool fadeOutMusic)
        {
            HideOthers = hideCurrent;
            LoadScene = loadScene;
            LoaderScreen = loaderScreen;
            Fade = fadeToBlack;
            FadeOutMusic = fadeOutMusic;
            Name = transitionName;
            FromGUI = fromGUI;
        }
        public Transition(string transitionName, string fromGUI, string toGUI, bool disable, bool hide, bool saveState, bool restoreState, string loadScene, bool loaderScreen, bool fadeToBlack, bool fadeOutMusic)
        {
            SwitchToGUI = toGUI;
            DisableOthers = disable;
            HideOthers = hide;
            SaveCurrentState = saveState;
            RestoreLastGUIState = restoreState;
            LoadScene = loadScene;
            LoaderScreen = loaderScreen;
            Fade = fadeToBlack;
            FadeOutMusic = fadeOutMusic;
            Name = transitionName;
            FromGUI = fromGUI;
        }
        
        /// <summary>
        /// AddTransition uses only this full constructor, so there every flag comes from the
        /// caller.
        /// </summary>
        public Transition(string transitionName, string fromGUI, string toGUI, bool disable, bool hide, bool saveState, bool restoreState, string loadScene, bool loaderScreen, bool fadeToBlack, bool fadeOutMusic, bool clearCallStack, string state)
        {
            SwitchToGUI = toGUI;
            DisableOthers = disable;
            HideOthers = hide;
            SaveCurrentState = saveState;
            RestoreLastGUIState = restoreState;
            LoadScene = loadScene;
            LoaderScreen = loaderScreen;
            Fade = fadeToBlack;
            FadeOutMusic = fadeOutMusic;
            Name = transitionName;
            FromGUI = fromGUI;
            ClearCallStack = clearCallStack;
            State = state;
        }        
    }
        
    public bool ExecutingTransition
    {
        get
        {
            return executingTransition;
        }
    }

    /// <summary>
    /// Call once after setup. The GUI3DTransitionList component, if present, registers transitions
    /// through this manager; only after that is the starting state applied, which raises
    /// OnChangeState.
    /// </summary>
    public void Init()
    {
        GUI3DTransitionList list = GetComponent<GUI3DTransitionList>();        
        if (list)
        {
            list.LoadList(this);
        }

        SetCurrentState(ActiveGUI);
    }
    
    /// <summary>
    /// Registers a GUI once per object reference. A second GUI with the same name replaces the
    /// first in guiByName and transitions but stays in guis.
    /// </summary>
    public void AddGUI(GUI3D gui)
    {
        if (!guis.Contains(gui))
        {
            guis.Add(gui);
            guiNames.Add(gui.name);
            
            guiByName[gui.name] = gui;
            GUI3DTransition[] trans = gui.GetComponentsInChildren<GUI3DTransition>(true);
            
            transitions[gui.name] = trans;
        }
    }    
    
    /// <summary>
    /// The state change and OnChangeState happen only when the name differs from the last one, so
    /// calling SetCurrentState("Main") twice raises the event once.
    /// </summary>
    public void SetCurrentState(string state) 
    {
        if (lastState != state)       
        {
            lastState = state;
            currentState = state;
            if (OnChangeState != null)
            {
                OnChangeState(state);
            }
        }
    }
    
    public string CurrentState
    {
        get
        {
            return currentState;
        }
    }
    
    /// <summary>
    /// Shorthand with clearCallStack set to true, unlike the overload with saveState, which passes
    /// false.
    /// </summary>
    public void AddTransition(string fromGUI, string toGUI, string transitionName, bool disable, bool hide)
    {
        AddTransition(fromGUI, toGUI, transitionName, disable, hide, false, false, string.Empty, false, false, false, true, string.Empty);
    }
    public void AddTransition(string fromGUI, string toGUI, string transitionName, bool disable, bool hide, bool saveState)
    {
        AddTransition(fromGUI, toGUI, transitionName, disable, hide, saveState, false, string.Empty, false, false, false, false, string.Empty);        
    }
    public void AddTransition(string fromGUI, string toGUI, string transitionName, bool disable, bool hide, bool saveState, bool clearStack)
    {
        AddTransition(fromGUI, toGUI, transitionName, disable, hide, saveState, false, string.Empty, false, false, false, clearStack, string.Empty);
    }
    
    /// <summary>
    /// Hides the current GUI without showing another. With no target GUI, doTransition takes its
    /// hide branch and then switches to toState.
    /// </summary>
    public void AddHideCurrent(string fromGUI, string toState, string transitionName)
    {
        AddTransition(fromGUI, string.Empty, transitionName, true, true, false, false, string.Empty, false, false, false, false, toState);
    }
    
    public void AddTransitionClearCallStack(string fromGUI, string toGUI, string transitionName, bool disable, bool hide)
    {
        AddTransition(fromGUI, toGUI, transitionName, disable, hide, false, false, string.Empty, false, false, false, true, string.Empty);
    }
    
    /// <summary>
    /// With no target GUI and restoreState set, doTransition calls
    /// GUI3DManager.Instance.RestoreLastState.
    /// </summary>
    public void AddRestoreTransition(string fromGUI, string transitionName, bool disable, bool hide)
    {
        AddTransition(fromGUI, string.Empty, transitionName, disable, hide, false, true, string.Empty, false, false, false, false, string.Empty);
    }
    
    
    /// <summary>
    /// The target GUI equals the source, but doTransition checks LoadScene first, so the scene load
    /// is what runs; the call stack is always cleared.
    /// </summary>
    public void AddLoadSceneTransition(string fromGUI, string transitionName, bool hideCurrent, string loadScene, bool loaderScreen, bool fadeToBlack, bool fadeOutMusic)
    {
        AddTransition(fromGUI, fromGUI, transitionName, false, hideCurrent, false, false, loadScene, loaderScreen, fadeToBlack, fadeOutMusic, true, string.Empty);
    }
    
    /// <summary>
    /// Creates the table for fromGUI on first use. A second transition with the same name from the
    /// same GUI is rejected with an error, and the first one is kept.
    /// </summary>
    private void AddTransition(string fromGUI, string toGUI, string transitionName, bool disableOthers, bool hideOthers, bool saveState, bool restoreState, string loadScene, bool loaderScreen, bool fadeToBlack, bool fadeOutMusic, bool clearCallStack, string state)
    {
        if (!fsm.ContainsKey(fromGUI))
        {
            fsm[fromGUI] = new Dictionary<string, Transition>();            
        }
        else if (fsm[fromGUI].ContainsKey(transitionName))
        {
            Debug.LogError("Transition " + transitionName + " from " + fromGUI + " to " + toGUI + " already exists.");
            return;
        }

        fsm[fromGUI][transitionName] = new Transition(transitionName, fromGUI, toGUI, disableOthers, hideOthers, saveState, restoreState, loadScene, loaderScreen, fadeToBlack, fadeOutMusic, clearCallStack, state);
    }
    
    public void ExecuteTransition(string transition)
    {
        ExecuteTransition(transition, null);
    }
    
    public void ExecuteTransition(string transition, OnTransitionExecEnd callback)
    {
        ExecuteTransition(transition, callback, false);
    }
    
    /// <summary>
    /// While a transition runs, a new request is dropped. With enqueue set it is appended to the
    /// queue instead, unless a request with the same name is already waiting; either way its
    /// callback is not called now.
    /// </summary>
    public void ExecuteTransition(string transition, OnTransitionExecEnd callback, bool enqueue)
    {
        if (executingTransition)
        {
            if (enqueue)
            {
                foreach (var qTrans in queuedTransitions)
                {
                    if (qTrans.Transition == transition)
                    {
                        return;
                    }
                }
                QueuedTransition qTransition = new QueuedTransition();
                qTransition.Transition = transition;
                qTransition.Callback = callback;
                queuedTransitions.Enqueue(qTransition);
            }            
            return;
        }
        
        // Stored before the lookup so doTransition can call it, possibly frames later after outros
        // or a fade.
        this.callback = callback;
        // The lookup uses currentState, so a queued transition is resolved against the state
        // reached after the earlier ones finish.
        if (fsm.ContainsKey(currentState) && fsm[currentState].ContainsKey(transition))
        {
            executingTransition = true;
            Transition trans = fsm[currentState][transition];
            currentTransition = trans;
            if (trans != null)
            {
                // Saving and clearing happen before any outro starts, in the order shown.
                if (trans.SaveCurrentState)
                {
                    GUI3DManager.Instance.SaveCurrentState();
                }
                
                if (trans.ClearCallStack)
                {
                    GUI3DManager.Instance.ClearCallStack();
                }
                // Only transitions that hide others wait for outros; all others switch
                // immediately.
                if (trans.HideOthers)
                {
                    if (transitions.ContainsKey(currentState))
                    {
                        if (transitions[currentState] != null)
                        {
                            // Counting every qualifying outro before starting any keeps transCount
                            // from reaching zero early if an outro ends while StartOutroTransition
                            // is still being called. An outro qualifies only when it is enabled,
                            // marked ExecOutro and on an active object.
                            transCount = 0;
                            // start outro transitions
                            foreach (GUI3DTransition outTrans in transitions[currentState])
                            {
                                if (outTrans.Enabled && outTrans.ExecOutro && outTrans.gameObject.activeInHierarchy)
                                {
                                    outTrans.TransitionEndEvent += OnTransitionEnd;
                                    transCount++;
                                }
                            }
                            foreach (GUI3DTransition outTrans in transitions[currentState])
                            {
                                if (outTrans.Enabled && outTrans.ExecOutro && outTrans.gameObject.activeInHierarchy)
                                {
                                    outTrans.StartOutroTransition();
                                }
                            }
                            // OnStartTransition is raised only on this path, even when no outro
                            // qualifies.
                            if (OnStartTransition != null)
                            {
                                if (trans.LoadScene != string.Empty)
                                {
                                    OnStartTransition(trans.LoadScene);
                                }
                                else if (trans.SwitchToGUI != null && trans.SwitchToGUI != string.Empty)
                                {
                                    OnStartTransition(trans.SwitchToGUI);
                                }
                                else if (trans.RestoreLastGUIState)
                                {
                                    OnStartTransition(GUI3DManager.Instance.GetLastStateName());
                                } else OnStartTransition(null);
                            }

                            // With no outro to wait for, no end event will come, so the transition
                            // is applied now.
                            if (transCount == 0)
                            {
                                doTransition(trans);
                            }
                        }
                        else
                        {
                            doTransition(trans);
                        }
                    }
                    else
                    {
                        doTransition(trans);
                    }                    
                }
                else
                {
                    doTransition(trans);
                }
            }
        }
        else
        {
            // A missing transition leaves executingTransition false and reports false to the
            // callback; the queue is left as it is.
            Debug.LogWarning("Transition " + transition + " from " + currentState + " doesn't exist.");
            if (callback != null)
            {
                callback(false);
            }
        }
    }
    
    /// <summary>
    /// Applies the transition, then finishes the request. The busy flag is cleared before the state
    /// and callback so that the callback may start a new transition. The queue is drained one entry
    /// at a time, because each dequeued transition calls doTransition again when it completes.
    /// </summary>
    private void doTransition(Transition t)
    {
        if (t.LoadScene != string.Empty)
        {
            // During a scene load the state becomes Loading_ plus the scene name, e.g.
            // Loading_Level1, which has no transitions unless one is registered from that name.
            SetCurrentState("Loading_" + t.LoadScene);
            // The first music manager found initialized fades out, over the same 0.35 seconds as
            // the camera fade.
            if (t.FadeOutMusic)
            {
                if (MonoBehaviorSingleton<MainMenuMusicMgr>.IsInitialized())
                {
                    MonoBehaviorSingleton<MainMenuMusicMgr>.Instance.FadeOut(0.35f);
                }
                else if (MonoBehaviorSingleton<InGameMusicMgr>.IsInitialized())
                {
                    MonoBehaviorSingleton<InGameMusicMgr>.Instance.FadeOut(0.35f);
                }
                else if (MonoBehaviorSingleton<SoundManager>.IsInitialized())
                {
					MonoBehaviorSingleton<SoundManager>.Instance.FadeOutMusic(0.35f);
				}
            }
            
            // With Fade set, Load runs as the fade callback once the screen is black, and
            // currentTransition stays set until then.
            if (t.Fade)
            {
                CameraFade.Instance.alphaColor = Color.black;
                CameraFade.Instance.FadeOut(0.35f, Load);
            }
            else
            {
                Load();
            }
        }
        else if (t.SwitchToGUI != null && t.SwitchToGUI != string.Empty)
        {
			// Shows the target GUI, passing the transition's disable and hide flags through.
			GUI3DManager.Instance.Activate(t.SwitchToGUI, t.DisableOthers, t.HideOthers);
            currentTransition = null;
        }
        else if (t.RestoreLastGUIState)
        {
            GUI3DManager.Instance.RestoreLastState();
            currentTransition = null;            
        }
        else
        {
            if (t.HideOthers)
            {
                if (t.SwitchToGUI == null || t.SwitchToGUI == string.Empty)
                {
                    GUI3DManager.Instance.HideOthers(t.SwitchToGUI);
                }
            }
            currentTransition = null;
        }
        
        executingTransition = false;
        
        // Applied after the GUI switch, so with State set, OnChangeState reports the final state
        // rather than the source GUI.
        if (t.State != string.Empty && t.State != null)
        {
            SetCurrentState(t.State);
        }
        
        if (callback != null)
        {
            callback(true);
        }
        
        // The dequeued request runs without enqueue, so if another transition is somehow running
        // it is dropped rather than queued again.
        if (queuedTransitions.Count > 0)
        {
            QueuedTransition qTrans = queuedTransitions.Dequeue();
            ExecuteTransition(qTrans.Transition, qTrans.Callback);
        }
    }

    /// <summary>
    /// Runs after the fade or directly. It reads and clears currentTransition, so a second call
    /// finds null and does nothing.
    /// </summary>
    private void Load()
    {
        Transition t = currentTransition;
        if (t != null)
        {
            currentTransition = null;
            // Time.timeScale is reset to 1 before the load starts, whatever value the menu left it
            // at.
            Time.timeScale = 1.0f;
            // Scenes are loaded only through Loader.LoadLevel, and only when LoaderScreen is set.
            if (t.LoaderScreen)
            {
                Loader.LoadLevel(t.LoadScene);
            }
            else
            {
				Debug.LogError("Application.LoadLevel was removed and LoaderScreen is false");
            }
        }
    }
    
    /// <summary>
    /// Called once per finished outro. When the last one ends, the handler is removed from every
    /// outro of the current state and the stored transition is applied; currentState has not
    /// changed since the outros started, so this is the same list.
    /// </summary>
    private void OnTransitionEnd(GUI3DOnTransitionEndEvent evt)
    {
        transCount--;
        if (transCount == 0)
        {
            foreach(GUI3DTransition outTrans in transitions[currentState])
            {
                outTrans.TransitionEndEvent -= OnTransitionEnd;
            }
            
            if (currentTransition != null)
            {
                doTransition(currentTransition);
            }
        }
    }
}
