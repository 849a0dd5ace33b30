/*
 * Base step for UITaskMachine. Start marks the task Active and runs the optional action, Update
 * does nothing by default, and Finish resets the task to Inactive. The machine advances only once
 * CurrentState becomes Finished or Failure, which this class never sets; that has to happen
 * through the protected setter or field in a derived task.
 */
using System;

public class UITask
{
    public enum State
    {
        Inactive,
        Active,
        Finished,
        Failure
    }

    public UITask() { }
    public UITask(Action function)
    {
        m_taskFunction = function;
    }

    public UITask OnSuccess { get; set; }
    public UITask OnFailure { get; set; }
    public State CurrentState { get { return m_currentState; } protected set { m_currentState = value; } }

    public virtual void Start(UITaskMachine runner)
    {
        m_currentState = State.Active;

        if (m_taskFunction != null)
        {
            m_taskFunction();
        }
    }
    public virtual void Update(UITaskMachine runner)
    {
    }
    public virtual void Finish(UITaskMachine runner)
    {
        m_currentState = State.Inactive;
    }

protected Action m_taskFunction;
protected State m_currentState;
}
