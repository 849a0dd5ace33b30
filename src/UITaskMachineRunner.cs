/*
 * Persistent component that advances every registered task machine once per Update. It then
 * removes, in one pass, all machines whose result is no longer Undetermined.
 */
using System.Collections.Generic;
using System;

public class UITaskMachineRunner : PersistentObjectComponent<UITaskMachineRunner>
{
    List<UITaskMachine> m_machines = new List<UITaskMachine>();

    static Predicate<UITaskMachine> s_isDonePred = stm => { return stm.TaskResult != UITaskMachine.Result.Undetermined; };

    public void RunTaskMachine(UITaskMachine machine)
    {
        m_machines.Add(machine);
    }

    public void Update()
    {
        bool removeDone = false;
        for (int i = 0; i < m_machines.Count; ++i)
        {
            m_machines[i].Update();
            // The flag only lets frames where no machine has ended skip the RemoveAll scan.
            removeDone = removeDone || m_machines[i].TaskResult != UITaskMachine.Result.Undetermined;
        }

        if (removeDone)
        {
            m_machines.RemoveAll(s_isDonePred);
        }
    }
}
