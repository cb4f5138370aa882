using UnityEngine;
using System.Collections.Generic;

public class StateStack<T> where T : StateBase
{
    /// <summary>
    /// The state stack
    /// </summary>
    List<T> stateStack = new List<T>();

    /// <summary>
    /// List of commands for updating the state stack
    /// </summary>
    List<Command> commands = new List<Command>();

    /// <summary>
    /// Constructor
    /// </summary>
    public StateStack()
    {
    }

    /// <summary>
    /// Retrieves the current state
    /// </summary>
    public T PeekState()
    {
        if (stateStack.Count > 0)
            return stateStack[stateStack.Count - 1];
        else
            return null;
    }

    /// <summary>
    /// Adds a new state
    /// </summary>
    public void PushState(T state)
    {
        // Queued only; the stack does not change until UpdateStateStack runs.
        commands.Add(new Command(CommandType.Add, state));
    }

    /// <summary>
    /// Removes a state
    /// </summary>
    public void PopState(T state)
    {
        commands.Add(new Command(CommandType.Remove, state));
    }

    /// <summary>
    /// Clears all states
    /// </summary>
    public void PopAll()
    {
        // Unlike Push and Pop this acts at once, calling OnExit from the top down.
        for (int i = stateStack.Count - 1; i >= 0; i--)
        {
            stateStack[i].OnExit();
            stateStack.RemoveBySwap(i);
        }
    }

    /// <summary>
    /// Updates the state stack with the list of changes
    /// </summary>
    public void UpdateStateStack()
    {
        // cache current state
        T top = PeekState();

        // process command
        for (int i = 0; i < commands.Count; i++)
        {
            ExecuteCommand(commands[i]);
        }

        // Commands queued while executing are in the list
        // already and run in this same loop, then all are cleared.
        commands.Clear();

        T top2 = PeekState();

        // first time entered
        if (top2 != top && top2)
        {
            // A state is entered once; when it comes back to the top later it is resumed instead.
            if (!top2.IsStarted)
            {
                top2.OnEnter();
                top2.IsStarted = true;
            }
            else
            {
                top2.OnResume();
            }
        }
    }

    /// <summary>
    /// Executes the add or remove command depending on the command type
    /// </summary>
    void ExecuteCommand(Command cmd)
    {
        switch (cmd.type)
        {
            case CommandType.Add:
                AddStateInternal(cmd);
                break;
            case CommandType.Remove:
                RemoveStateInternal(cmd);
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Internal function to add a new state
    /// </summary>
    void AddStateInternal(Command cmd)
    {
        T state = null;

        if (stateStack.Count > 0)
        {
            state = stateStack[stateStack.Count - 1];
        }

        // The outgoing top is suspended, or removed when flagged removeOnSuspend; in that case
        // it is taken off the stack at once and OnExit runs now.
        if (state)
        {
            // stop remove next time
            if (state.removeOnSuspend)
            {
                stateStack.Remove(state);
                state.OnExit();
            }
            else
            {
                state.OnSuspend();
            }
        }

        // The new state is not entered here; UpdateStateStack enters or resumes it once all
        // commands are done.
        stateStack.Add(cmd.state);
    }

    /// <summary>
    /// Internal function to remove a state
    /// </summary>
    void RemoveStateInternal(Command cmd)
    {
        cmd.state.OnExit();
        stateStack.Remove(cmd.state);
    }

    public class Command
    {
        public CommandType type;
        public T state;

        public Command(CommandType type, T state)
        {
            this.type = type;
            this.state = state;
        }
    }

    public enum CommandType
    {
        Add,
        Remove
    }
}
