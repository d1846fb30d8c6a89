/*
 * Keeps one current state and the StateData registered for each state value. SetInitialState has
 * to run first, because ChangeState starts by looking up the current state's data. A change to a
 * state not in the current state's transition list is dropped, and it is logged only when that
 * state asks for it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Changes state only along the transitions listed for the current state; the old state's exit
/// callback runs before the new state's enter callback.
/// </summary>
public class StateMachine<T>
{
    protected Dictionary<T, StateData<T>> _states = new Dictionary<T, StateData<T>>();
    protected T _currentState;

    public T currentState { get { return _currentState; } }

    public StateMachine(StateData<T>[] data)
    {
        foreach (StateData<T> stateData in data)
        {
            // Dictionary.Add throws on a repeated state value, so each state can be registered
            // only once.
            _states.Add(stateData.state, stateData);
        }
    }

    public void SetInitialState(T state)
    {
        // The first state is entered without any exit callback.
        _currentState = state;
        Enter(state);
    }

    public void ChangeState(T state)
    {
        // Before SetInitialState this looks up default(T), which throws unless that value is
        // registered.
        StateData<T> current = _states[_currentState];

        if (Array.IndexOf(current.transitions, state) < 0)
        {
            if (current.logRefusedChanges)
            {
                Debug.Log("StateMachine - change from " + _currentState + " to " + state + " refused");
            }
            return;
        }

        if (current.onExit != null)
        {
            current.onExit();
        }

        // The state is set before onEnter runs, so the enter callback already sees the new
        // currentState.
        _currentState = state;
        Enter(state);
    }

    protected void Enter(T state)
    {
        if (_states[state].onEnter != null)
        {
            _states[state].onEnter();
        }
    }
}
