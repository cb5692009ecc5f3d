/*
 * Keeps callbacks per state and a list of transitions per event. Event runs the old state's exit,
 * then the transition's own callback, then sets the new state and runs its entry. Update runs only
 * the current state's update. Before the first event there is no current state, so no exit runs
 * and only a transition with a null "from" can fire. Illegal events are logged and ignored.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// States with entry, exit and update callbacks, and events that move between them. An event
/// set up with a null "from" is legal in any state.
/// </summary>
public class StateMachine<TState, TEvent> where TState : struct where TEvent : struct {
	class StateCallbacks {
		public VoidFunc entry;
		public VoidFunc exit;
		public VoidFunc update;
	}

	class Transition {
		public TState? from;
		public TState to;
		public VoidFunc onTransition;
	}

	Dictionary<TState, StateCallbacks> states = new Dictionary<TState, StateCallbacks> ();
	Dictionary<TEvent, List<Transition>> transitions = new Dictionary<TEvent, List<Transition>> ();
	TState? currentState;

	public TState CurrentState {
		// Before the first event this gives default(TState), the enum's first member, such as
		// Blob's Spawning.
		get {return currentState.GetValueOrDefault ();}
	}

	public void SetupState (TState state, VoidFunc entry, VoidFunc exit, VoidFunc update) {
		StateCallbacks callbacks = new StateCallbacks ();
		callbacks.entry = entry;
		callbacks.exit = exit;
		callbacks.update = update;
		// Setting up a state again replaces its callbacks.
		states[state] = callbacks;
	}

	public void SetupEvent (TEvent e, TState? from, TState to) {
		SetupEvent (e, from, to, null);
	}

	public void SetupEvent (TEvent e, TState? from, TState to, VoidFunc onTransition) {
		List<Transition> list;
		if (!transitions.TryGetValue (e, out list)) {
			list = new List<Transition> ();
			transitions.Add (e, list);
		}
		Transition transition = new Transition ();
		transition.from = from;
		transition.to = to;
		transition.onTransition = onTransition;
		// For the same event and "from", the first transition added is the one FindTransition
		// returns.
		list.Add (transition);
	}

	public void Event (TEvent e) {
		Transition transition = FindTransition (e);
		if (transition == null) {
			Debug.LogError ("StateMachine: event " + e + " is not legal in state " + currentState);
			return;
		}
		StateCallbacks callbacks = CallbacksFor (currentState);
		if (callbacks != null && callbacks.exit != null) {
			callbacks.exit ();
		}
		if (transition.onTransition != null) {
			transition.onTransition ();
		}
		// The state changes after exit and onTransition, so both still see the old state, while
		// entry sees the new one.
		currentState = transition.to;
		callbacks = CallbacksFor (currentState);
		if (callbacks != null && callbacks.entry != null) {
			callbacks.entry ();
		}
	}

	public void Update () {
		StateCallbacks callbacks = CallbacksFor (currentState);
		if (callbacks != null && callbacks.update != null) {
			callbacks.update ();
		}
	}

	StateCallbacks CallbacksFor (TState? state) {
		StateCallbacks callbacks = null;
		if (state.HasValue) {
			states.TryGetValue (state.Value, out callbacks);
		}
		return callbacks;
	}

	// A transition from the current state wins over one from any state.
	Transition FindTransition (TEvent e) {
		List<Transition> list;
		if (!transitions.TryGetValue (e, out list)) {
			return null;
		}
		Transition fromAny = null;
		foreach (Transition transition in list) {
			if (!transition.from.HasValue) {
				// Only the first any-state transition is kept, but the search goes on for one that
				// matches the current state.
				if (fromAny == null) {
					fromAny = transition;
				}
			} else if (currentState.HasValue && EqualityComparer<TState>.Default.Equals (transition.from.Value, currentState.Value)) {
				return transition;
			}
		}
		return fromAny;
	}
}
