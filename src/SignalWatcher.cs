/*
 * Named counters that coroutines can wait on until a set number of activations arrive. Wait
 * creates or reuses a Signal, zeroes it and returns its polling enumerator; Activate increments a
 * Signal only if one already exists for that name.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class SignalWatcher
{
    public class Signal
    {
        public int MaxNumSignals { get; private set; }
        public int NumSignals { get; private set; }
        public List<string> Activations { get; private set; }

        public Signal(int numSignals)
        {
            MaxNumSignals = numSignals;
            Activations = new List<string>();
        }

        public void Activate()
        {
            NumSignals++;
        }

        public void Reset()
        {
            NumSignals = 0;
            Activations.Clear();
        }

        public IEnumerator Wait()
        {
            while(NumSignals < MaxNumSignals)
            {
                // In a coroutine this waits one frame between checks.
                yield return 0;
            }
        }
    }

    public Dictionary<string, Signal> Signals { get; private set; }

    public SignalWatcher()
    {
        Signals = new Dictionary<string, Signal>();
    }

    public IEnumerator Wait(string name, int numSignals = 1)
    {
        Signal waitSignal = null;
        // An existing signal keeps its original MaxNumSignals, so numSignals applies only the
        // first time a name is used.
        if(!Signals.TryGetValue(name, out waitSignal))
        {   // Create new signal map if none found
            waitSignal = new Signal(numSignals);
            Signals[name] = waitSignal;
        }

        // The reset runs when Wait is called, not when iteration starts, so activations received
        // before the call are discarded.
        waitSignal.Reset();
        
        return waitSignal.Wait();
    }

    public void Activate(string name)
    {
        Signal activateSignal = null;
        if(Signals.TryGetValue(name, out activateSignal))
        {
            // The warning does not stop the increment, so the count can exceed the maximum.
            if(activateSignal.NumSignals >= activateSignal.MaxNumSignals)
            {
                Debug.LogWarning("Signal " + name + " has not reset and this activate will do nothing");
            }
            activateSignal.Activate();
        }
        else
        {
            Debug.LogWarning("No signal with name " + name + " found to activate");
        }
    }
}
