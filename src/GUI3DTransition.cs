/*
 * Base of the GUI3D transitions: a state machine that runs an intro (Hide to Show) or an outro
 * (Show to Hide) over Duration seconds of GUI3DManager time, so menus still animate while the
 * game is paused. Progress goes from 0 (hidden) to 1 (shown); an outro started during an intro
 * turns back from where the intro got to. Every run raises TransitionStartEvent when it starts and
 * TransitionEndEvent when it ends; asking for the state the transition is already in ends at once.
 * Subclasses draw the progress, or replace the run altogether through the On* hooks.
 */
using UnityEngine;

public class GUI3DTransition : MonoBehaviour
{
	public enum States
	{
		Hide,
		Intro,
		Show,
		Outro,
		Forward,
		Expanding,
		Expanded,
		Collapsing,
		Collapsed,
	}

	public delegate void OnTransitionStartEvent(GUI3DOnTransitionStartEvent evt);
	public delegate void OnTransitionEndEvent(GUI3DOnTransitionEndEvent evt);

	public event OnTransitionStartEvent TransitionStartEvent;
	public event OnTransitionEndEvent TransitionEndEvent;

	/// <summary>
	/// Disabled transitions are skipped by the managers and do not start on enable.
	/// </summary>
	public bool Enabled = true;
	/// <summary>
	/// Whether the managers play this transition's outro when its GUI is left.
	/// </summary>
	public bool ExecOutro = true;
	/// <summary>
	/// Starts the intro, from the hidden state, whenever the object is enabled.
	/// </summary>
	public bool StartOnEnable = true;
	/// <summary>
	/// Seconds an intro or outro takes.
	/// </summary>
	public float Duration = 0.3f;
	/// <summary>
	/// Seconds the transition stays shown before its outro starts by itself; 0 keeps it shown.
	/// </summary>
	public float TimerToEnd;

	protected GUI3D panel;
	/// <summary>
	/// GUI3DManager's delta time of the current frame.
	/// </summary>
	protected float deltaTime;
	/// <summary>
	/// Direction of the current or last run: true for an intro.
	/// </summary>
	protected bool introRun = true;
	/// <summary>
	/// 0 when hidden, 1 when shown.
	/// </summary>
	protected float progress;

	private States currentState = States.Hide;
	private bool running;
	private float shownTime;
	/// <summary>
	/// Above zero while a subclass hook runs; a Reset from inside a hook only redraws and keeps
	/// the run going, as the moving transitions reset themselves when they start and arrive.
	/// </summary>
	private int hookDepth;
	private GUI3DOnTransitionStartEvent startEvent = new GUI3DOnTransitionStartEvent();
	private GUI3DOnTransitionEndEvent endEvent = new GUI3DOnTransitionEndEvent();

	public States CurrentState
	{
		get
		{
			return currentState;
		}
		set
		{
			currentState = value;
		}
	}

	protected virtual void Awake()
	{
		panel = GUI3D.FindPanel(transform);
	}

	private void OnEnable()
	{
		if (Enabled && StartOnEnable)
		{
			StartIntroTransition(true);
		}
	}

	private void Update()
	{
		deltaTime = GUI3DManager.FrameDeltaTime();
		hookDepth++;
		try
		{
			OnUpdate();
		}
		finally
		{
			hookDepth--;
		}

		if (TimerToEnd > 0f && !running && IsShown())
		{
			shownTime += deltaTime;
			if (shownTime >= TimerToEnd)
			{
				shownTime = 0f;
				StartOutroTransition();
			}
		}
	}

	private bool IsShown()
	{
		return currentState == States.Show || currentState == States.Expanded || currentState == States.Collapsed;
	}

	public void StartIntroTransition()
	{
		StartIntroTransition(false);
	}

	/// <summary>
	/// With reset the intro starts from the hidden state; without it an intro already running
	/// goes on, and a transition already shown ends at once.
	/// </summary>
	public void StartIntroTransition(bool reset)
	{
		if (reset)
		{
			Reset();
		}
		else if (running && introRun)
		{
			return;
		}
		introRun = true;
		StartTransition();
	}

	/// <summary>
	/// An outro already running goes on; a hidden transition ends at once.
	/// </summary>
	public void StartOutroTransition()
	{
		if (running && !introRun)
		{
			return;
		}
		introRun = false;
		StartTransition();
	}

	/// <summary>
	/// Starts a run in the current direction. On an object that is not active no frame would
	/// advance it, so it completes at once.
	/// </summary>
	public void StartTransition()
	{
		if (panel == null)
		{
			panel = GUI3D.FindPanel(transform);
		}
		shownTime = 0f;
		hookDepth++;
		try
		{
			OnStartTransition();
		}
		finally
		{
			hookDepth--;
		}
		running = true;

		startEvent.Target = this;
		if (TransitionStartEvent != null)
		{
			TransitionStartEvent(startEvent);
		}

		if (running && (!isActiveAndEnabled || AlreadyThere()))
		{
			Complete();
		}
	}

	/// <summary>
	/// Ends the run; TransitionEndEvent is raised only when a run was going.
	/// </summary>
	public void StopTransition()
	{
		bool wasRunning = running;
		running = false;
		OnStopTransition();
		if (wasRunning)
		{
			endEvent.Target = this;
			if (TransitionEndEvent != null)
			{
				TransitionEndEvent(endEvent);
			}
		}
	}

	/// <summary>
	/// Drops any run and puts the transition in its hidden starting state, without events.
	/// </summary>
	public void Reset()
	{
		if (hookDepth == 0)
		{
			running = false;
		}
		shownTime = 0f;
		progress = 0f;
		currentState = States.Hide;
		OnResetTransition();
	}

	/// <summary>
	/// True while an intro, outro or other run is going.
	/// </summary>
	protected bool IsRunning()
	{
		return running;
	}

	private bool AlreadyThere()
	{
		return introRun ? progress >= 1f : progress <= 0f;
	}

	/// <summary>
	/// Finishes the run in its final state.
	/// </summary>
	protected void Complete()
	{
		progress = introRun ? 1f : 0f;
		OnProgress(progress);
		currentState = introRun ? ShownState() : States.Hide;
		StopTransition();
	}

	/// <summary>
	/// The state an intro ends in.
	/// </summary>
	protected virtual States ShownState()
	{
		return States.Show;
	}

	protected virtual void OnStartTransition()
	{
		currentState = introRun ? States.Intro : States.Outro;
	}

	protected virtual void OnStopTransition()
	{
	}

	protected virtual void OnResetTransition()
	{
		OnProgress(0f);
	}

	/// <summary>
	/// Advances the run by deltaTime; called every frame.
	/// </summary>
	protected virtual void OnUpdate()
	{
		if (!running)
		{
			return;
		}
		float step = Duration > 0f ? deltaTime / Duration : 1f;
		progress = Mathf.Clamp01(progress + (introRun ? step : -step));
		OnProgress(progress);
		if (AlreadyThere())
		{
			Complete();
		}
	}

	/// <summary>
	/// Draws the transition at a progress between 0 (hidden) and 1 (shown).
	/// </summary>
	protected virtual void OnProgress(float value)
	{
	}

	/// <summary>
	/// Scale factors of the panel's AutoAdjustScale for the current screen.
	/// </summary>
	protected Vector3 PanelAdjustFactor()
	{
		if (panel == null)
		{
			panel = GUI3D.FindPanel(transform);
		}
		if (panel == null || panel.AutoAdjustScale == GUI3DAdjustScale.None)
		{
			return Vector3.one;
		}
		return GUI3D.AdjustFactor(panel.AutoAdjustScale, panel.ReferenceScreenWidth, panel.ReferenceScreenHeight);
	}
}
