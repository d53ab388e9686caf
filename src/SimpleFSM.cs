/*
 * A small state machine over two enums: SetRelationship says which event takes which state to
 * which, Dispatch follows the relationship of the current state for that event (an event with none
 * is ignored), and Reset goes back to the state it was made with.
 */
using System.Collections.Generic;

public class SimpleFSM<S, E>
{
	private S initialState;

	private S currentState;

	private Dictionary<S, Dictionary<E, S>> relationships = new Dictionary<S, Dictionary<E, S>>();

	public SimpleFSM(S initialState)
	{
		this.initialState = initialState;
		currentState = initialState;
	}

	public S CurrentState
	{
		get
		{
			return currentState;
		}
	}

	/// <summary>
	/// From now on, evt in state from moves to state to; a later call for the same pair replaces it.
	/// </summary>
	public void SetRelationship(S from, S to, E evt)
	{
		Dictionary<E, S> byEvent;
		if (!relationships.TryGetValue(from, out byEvent))
		{
			byEvent = new Dictionary<E, S>();
			relationships[from] = byEvent;
		}
		byEvent[evt] = to;
	}

	public void Dispatch(E evt)
	{
		Dictionary<E, S> byEvent;
		S next;
		if (relationships.TryGetValue(currentState, out byEvent) && byEvent.TryGetValue(evt, out next))
		{
			currentState = next;
		}
	}

	public void Reset()
	{
		currentState = initialState;
	}
}
