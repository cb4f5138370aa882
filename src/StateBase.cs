/*
 * Abstract ScriptableObject base for stack states, with enter, exit, suspend and resume hooks, a
 * started flag and a removeOnSuspend option.
 */
using UnityEngine;

public abstract class StateBase : ScriptableObject {

    public bool removeOnSuspend = true;

    bool isStarted = false;
    public bool IsStarted {
        get { return isStarted; }
        set { isStarted = value; }
    }

    public abstract void OnEnter();
    public abstract void OnExit();
    public abstract void OnSuspend();
    public abstract void OnResume();
}
