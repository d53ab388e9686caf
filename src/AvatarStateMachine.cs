/* The avatar's state machine: one IAction per ActionCode and, for each state, the ordered list of
 * events (IEvent) that switch it to another state. Subclasses register their actions in
 * InitActions and their transitions in InitEventMatrix; the first event that fires, in
 * registration order, wins. A transition added from all states skips its own target; one added
 * from a state to itself re-enters that state. Instant actions pass on within the same step. */
using System.Collections.Generic;
using UnityEngine;

public abstract class AvatarStateMachine
{
	private const int MAX_INSTANT_SWITCHES = 8;

	private class Transition
	{
		public ActionCode target;
		public IEvent evn;

		public Transition(ActionCode target, IEvent evn)
		{
			this.target = target;
			this.evn = evn;
		}
	}

	public Avatar avatar;

	private Dictionary<ActionCode, IAction> actions = new Dictionary<ActionCode, IAction>();
	private List<ActionCode> actionOrder = new List<ActionCode>();
	private Dictionary<ActionCode, List<Transition>> transitions = new Dictionary<ActionCode, List<Transition>>();

	private IAction currentAction;
	private ActionCode currentState = ActionCode.NONE;
	private ActionCode prevState = ActionCode.NONE;
	private ActionCode nextState = ActionCode.NONE;
	private float currentActionTime;

	/// <summary>
	/// Binds the machine to its avatar and registers the actions and then the transitions.
	/// </summary>
	public void Initialize(Avatar avatar)
	{
		this.avatar = avatar;
		actions.Clear();
		actionOrder.Clear();
		transitions.Clear();
		currentAction = null;
		currentState = ActionCode.NONE;
		prevState = ActionCode.NONE;
		nextState = ActionCode.NONE;

		InitActions();
		InitEventMatrix();
	}

	protected abstract void InitActions();

	protected abstract void InitEventMatrix();

	protected void AddAction(IAction action)
	{
		ActionCode code = action.GetState();
		if (!actions.ContainsKey(code))
		{
			actionOrder.Add(code);
		}
		actions[code] = action;
		if (!transitions.ContainsKey(code))
		{
			transitions[code] = new List<Transition>();
		}
	}

	protected void AddEventTransition(ActionCode from, ActionCode to, IEvent evn)
	{
		evn.SetStateMachineRef(this);
		List<Transition> list;
		if (!transitions.TryGetValue(from, out list))
		{
			list = new List<Transition>();
			transitions[from] = list;
		}
		list.Add(new Transition(to, evn));
	}

	/// <summary>
	/// Adds the transition to every registered state but the target itself and the exceptions.
	/// </summary>
	protected void AddEventTransitionFromAllStates(ActionCode to, IEvent evn, params ActionCode[] exceptions)
	{
		evn.SetStateMachineRef(this);
		for (int i = 0; i < actionOrder.Count; i++)
		{
			ActionCode from = actionOrder[i];
			if (from == to || IsException(from, exceptions))
			{
				continue;
			}
			transitions[from].Add(new Transition(to, evn));
		}
	}

	private static bool IsException(ActionCode code, ActionCode[] exceptions)
	{
		if (exceptions == null)
		{
			return false;
		}
		for (int i = 0; i < exceptions.Length; i++)
		{
			if (exceptions[i] == code)
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Leaves the current action and enters the given one, whatever the events say.
	/// </summary>
	public void SwitchTo(ActionCode code, params object[] list)
	{
		IAction action;
		if (!actions.TryGetValue(code, out action))
		{
			Debug.LogWarning("AvatarStateMachine: no action registered for " + code);
			return;
		}

		nextState = code;
		if (currentAction != null)
		{
			currentAction.GetOut();
		}
		nextState = ActionCode.NONE;

		prevState = currentState;
		currentState = code;
		currentAction = action;
		currentActionTime = 0f;
		action.GetIn(list);
	}

	/// <summary>
	/// Leaves the current action and stays in no state until the next Reset or SwitchTo.
	/// </summary>
	public void Stop()
	{
		if (currentAction != null)
		{
			currentAction.GetOut();
		}
		currentAction = null;
		currentState = ActionCode.NONE;
		prevState = ActionCode.NONE;
		nextState = ActionCode.NONE;
	}

	/// <summary>
	/// Leaves the current action, if any, and starts again in startState.
	/// </summary>
	public void Reset(ActionCode startState)
	{
		if (currentAction != null)
		{
			nextState = startState;
			currentAction.GetOut();
			nextState = ActionCode.NONE;
		}
		currentAction = null;
		currentState = ActionCode.NONE;
		prevState = ActionCode.NONE;
		SwitchTo(startState);
	}

	/// <summary>
	/// Checks the current state's events, switching on the first that fires, then runs the
	/// current action.
	/// </summary>
	public void Update(float dt)
	{
		if (currentAction == null)
		{
			return;
		}

		for (int i = 0; i < MAX_INSTANT_SWITCHES; i++)
		{
			if (!CheckTransitions())
			{
				break;
			}
			if (!currentAction.IsInstantAction())
			{
				break;
			}
		}

		currentActionTime += dt;
		currentAction.Update(dt);
	}

	private bool CheckTransitions()
	{
		List<Transition> list;
		if (!transitions.TryGetValue(currentState, out list))
		{
			return false;
		}
		for (int i = 0; i < list.Count; i++)
		{
			Transition t = list[i];
			IAction target;
			if (!actions.TryGetValue(t.target, out target))
			{
				continue;
			}
			if (t.evn.Check() && target.CanGetIn())
			{
				SwitchTo(t.target);
				return true;
			}
		}
		return false;
	}

	public ActionCode GetCurrentState()
	{
		return currentState;
	}

	public float GetCurrentActionTime()
	{
		return currentActionTime;
	}

	/// <summary>
	/// The state being entered while the current action's GetOut runs; NONE otherwise.
	/// </summary>
	public ActionCode GetNextActionState()
	{
		return nextState;
	}

	public ActionCode GetPrevActionState()
	{
		return prevState;
	}
}
