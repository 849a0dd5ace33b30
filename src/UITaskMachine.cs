/*
 * Runs a graph of UITasks one at a time. AddTasks records them and makes the first one added the
 * start, LinkTask sets each task's success and failure successor, and Begin starts the first task
 * and hands the machine to the runner, which calls Update each frame. When a completed task has no
 * successor for its outcome, TaskResult becomes Success or Failure and the optional callback
 * fires.
 */
using System.Collections.Generic;
using System;

public class UITaskMachine
{
    public enum Result
    {
        Success,
        Failure,
        Undetermined
    }

    UITask m_firstTask;
    UITask m_currentTask;
    List<UITask> m_allTasks = new List<UITask>();
    Action<UITaskMachine> m_onFinished;

    public Result TaskResult { get; private set; }

    public void Begin(Action<UITaskMachine> taskMachineResult = null)
    {
        m_onFinished = taskMachineResult;

        TaskResult = Result.Undetermined;
        // AddTasks must be called first, because Begin starts m_firstTask, which is null until a
        // task has been added.
        m_firstTask.Start(this);
        m_currentTask = m_firstTask;

        PersistentObjectComponent<UITaskMachineRunner>.Instance.RunTaskMachine(this);
    }

    public void LinkTask(UITask source, UITask success, UITask failure)
    {
        source.OnSuccess = success;
        source.OnFailure = failure;
    }

    public void AddTasks(params UITask[] tasks)
    {
        if (m_firstTask == null && tasks.Length > 0)
        {
            m_firstTask = tasks[0];
        }

        m_allTasks.AddRange(tasks);
    }

    public void Update()
    {

        UITask nextTask = null;

        if (m_currentTask != null)
        {
            if (m_currentTask.CurrentState == UITask.State.Active)
            {
                m_currentTask.Update(this);
            }

            // Checked after Update, so a task that completes during this frame's Update is handed
            // off in the same frame.
            if (m_currentTask.CurrentState == UITask.State.Finished ||
                m_currentTask.CurrentState == UITask.State.Failure)
            {
                nextTask = (m_currentTask.CurrentState == UITask.State.Failure) ? m_currentTask.OnFailure : m_currentTask.OnSuccess;

                // if pointing to a null finish state, the machine ends with this task's result
                if (nextTask == null)
                {
                    TaskResult = (m_currentTask.CurrentState == UITask.State.Failure) ? Result.Failure : Result.Success;
                }

                m_currentTask.Finish(this);
                m_currentTask = null;
            }

            if (nextTask != null)
            {
                m_currentTask = nextTask;
                nextTask = null;
                m_currentTask.Start(this);
            }

            // Fires once, on the frame the machine ends and after TaskResult is set. Later updates
            // skip everything because m_currentTask stays null, and the runner removes the machine
            // on this same pass.
            if (m_currentTask == null && m_onFinished != null)
            {
                m_onFinished(this);
            }
        }
    }
}
