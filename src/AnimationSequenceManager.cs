/*
 * Runs ordered chains of steps one step at a time from a single scene component: animator states,
 * legacy clips, delays, callbacks, signal waits and sound effects. A caller gets an
 * AnimationSequence from AnimationSequenceManager.CreateSequence, adds steps, then calls Start.
 * The manager's LateUpdate then passes the frame delta to each sequence's Update and drops the
 * sequence once it reports done. New sequences wait in a deferred table until the next LateUpdate,
 * so the live table is never changed while it is being enumerated. Signal steps share a
 * key-to-flag table on the manager; OnSignal sets a flag and the step clears it when it consumes
 * it.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Holds the step list and the index of the running step. CurrentEvent is -1 until Start, then
/// walks from 0 up to Count, and steps can only be added while it is still -1.
/// </summary>
public class AnimationSequence
{
    public AnimationSequence(AnimationSequenceManager manager)
    {
        Manager = manager;
        Events = new List<AnimationSequenceEvent>();
        CurrentEvent = -1;
    }

    private AnimationSequenceManager Manager
    {
        get;
        set;
    }

    private List<AnimationSequenceEvent> Events
    {
        get;
        set;
    }

    private int CurrentEvent
    {
        get;
        set;
    }

    /// <summary>
    /// True when the last step is current and finished, so the sequence ends on this update.
    /// </summary>
    public bool IsOnFinishedLastStep
    {
        get { return CurrentEvent >= 0 && CurrentEvent == Events.Count - 1 && Events[CurrentEvent].IsFinished; }
    }


    /// <summary>
    /// Returns true when the sequence is done and can be dropped: at once for an empty list,
    /// otherwise on the call where the last step finishes. Before Start, a non-empty sequence
    /// returns false on every call, so the manager keeps updating it without progress.
    /// </summary>
    public bool Update(float deltaTime)
    {
        if(Events.Count == 0)
        {
            return true;
        }

        // Reached only if the sequence is updated again after it has already returned true.
        if(CurrentEvent >= Events.Count)
        {
            Debug.LogError("This animation sequence should have expired");
            return true;
        }


        if(CurrentEvent >= 0)
        {
            Events[CurrentEvent].Update(deltaTime);
            // When a step finishes, the next one is started here but first updated on the
            // following call, so every step gets at least one Update. For example, a 0.5 delay
            // with deltaTime 0.2 finishes on its third update (0.2, 0.4, 0.6), and the next step
            // starts in that same call.
            if(Events[CurrentEvent].IsFinished)
            {
                ++CurrentEvent;
                if(CurrentEvent < Events.Count)
                {
                    Events[CurrentEvent].Start();
                }
                else
                {
                    return true;
                }
            }
        }


        return false;
    }

    /// <summary>
    /// Starts the first step. A second call only logs. An empty sequence stays at -1 and is ended
    /// by Update's empty check.
    /// </summary>
    public void Start()
    {
        if(CurrentEvent >= 0)
        {
            Debug.LogError("This sequence has already started");
            return;
        }

        if(Events.Count == 0)
        {
            return;
        }

        CurrentEvent = 0;
        Events[CurrentEvent].Start();
    }


    /// <summary>
    /// Adds a step that plays stateName on the animator and lasts as long as that state. A null
    /// animator or an empty name is skipped without a message.
    /// </summary>
    public void AddAnimation(Animator animator, string stateName)
    {
        if(CurrentEvent >= 0)
        {
            Debug.LogError("Cannot add events once this animation sequence has started");
            return;
        }

        if(animator == null || string.IsNullOrEmpty(stateName))
        {
            return;
        }

        AnimationSequenceEventAnimator animEvent = new AnimationSequenceEventAnimator(animator, stateName);
        Events.Add(animEvent);
    }

    /// <summary>
    /// Legacy Animation counterpart: plays the clip and lasts the clip's length. A null component
    /// or an empty clip name is skipped.
    /// </summary>
    public void AddAnimation(Animation animator, string clip)
    {
        if(CurrentEvent >= 0)
        {
            Debug.LogError("Cannot add events once this animation sequence has started");
            return;
        }

        if(animator == null || string.IsNullOrEmpty(clip))
        {
            return;
        }

        AnimationSequenceEventAnimation animEvent = new AnimationSequenceEventAnimation(animator, clip);
        Events.Add(animEvent);
    }

    /// <summary>
    /// Plays the state but lasts the given delay instead of the state's length, so a shorter delay
    /// lets the next step begin while the animation is still playing.
    /// </summary>
    public void AddStaggeredAnimation(Animator animator, string stateName, float delay)
    {
        if(CurrentEvent >= 0)
        {
            Debug.LogError("Cannot add events once this animation sequence has started");
            return;
        }

        if(animator == null || string.IsNullOrEmpty(stateName))
        {
            return;
        }

        AnimationSequenceEventStaggeredAnimator animEvent = new AnimationSequenceEventStaggeredAnimator(animator, stateName, delay);
        Events.Add(animEvent);
    }

    public void AddDelay(float delay)
    {
        if(CurrentEvent >= 0)
        {
            Debug.LogError("Cannot add events once this animation sequence has started");
            return;
        }

        AnimationSequenceEventDelay delayEvent = new AnimationSequenceEventDelay(delay);
        Events.Add(delayEvent);
    }

    /// <summary>
    /// Callback steps invoke their action once, on their first update, and count as finished right
    /// after.
    /// </summary>
    public void AddCallback(System.Action callback)
    {
        if(CurrentEvent >= 0)
        {
            Debug.LogError("Cannot add events once this animation sequence has started");
            return;
        }

        AnimationSequenceEventCallback callbackEvent = new AnimationSequenceEventCallback(callback);
        Events.Add(callbackEvent);
    }

    public void AddCallback<T>(System.Action<T> callback, T argument)
    {
        if(CurrentEvent >= 0)
        {
            Debug.LogError("Cannot add events once this animation sequence has started");
            return;
        }

        AnimationSequenceEventCallback<T> callbackEvent = new AnimationSequenceEventCallback<T>(callback, argument);
        Events.Add(callbackEvent);
    }

    public void AddCallback<T, U>(System.Action<T, U> callback, T argument0, U argument1)
    {
        if(CurrentEvent >= 0)
        {
            Debug.LogError("Cannot add events once this animation sequence has started");
            return;
        }

        AnimationSequenceEventCallback<T, U> callbackEvent = new AnimationSequenceEventCallback<T, U>(callback, argument0, argument1);
        Events.Add(callbackEvent);
    }

    /// <summary>
    /// The listener registers the key with the manager now, not when the step starts. A signal
    /// raised after adding but before the step is reached therefore still ends it.
    /// </summary>
    public void AddSignalListener(string key)
    {
        if(CurrentEvent >= 0)
        {
            Debug.LogError("Cannot add events once this animation sequence has started");
            return;
        }

        AnimationSequenceEventSignalListener signalEvent = new AnimationSequenceEventSignalListener(Manager, key);
        Events.Add(signalEvent);
    }

    /// <summary>
    /// With waitForCompletion false, the step finishes on its first update after the sound is
    /// started. With true, it waits until the playing sound reports it has stopped.
    /// </summary>
    public void AddSFX(string sfxEvent, bool waitForCompletion = false)
    {
        if(CurrentEvent >= 0)
        {
            Debug.LogError("Cannot add events once this animation sequence has started");
            return;
        }

        AnimationSequenceEventSFX sfx = new AnimationSequenceEventSFX(sfxEvent, waitForCompletion);
        Events.Add(sfx);
    }

    /// <summary>
    /// Accepts any AnimationSequenceEvent subclass; it is driven by the same Start, Update and
    /// IsFinished contract as the built-in steps.
    /// </summary>
    public void AddCustom(AnimationSequenceEvent animation)
    {
        if(CurrentEvent >= 0)
        {
            Debug.LogError("Cannot add events once this animation sequence has started");
            return;
        }

        Events.Add(animation);
    }


    /// <summary>
    /// Step contract: Start runs once when the step becomes current. Update runs once per sequence
    /// update from the next call on. IsFinished is read right after each Update to decide whether
    /// to move on.
    /// </summary>
    public abstract class AnimationSequenceEvent
    {
        public AnimationSequenceEvent()
        {
        }

        public virtual void Start()
        {
        }

        public virtual void Update(float deltaTime)
        {
        }

        public abstract bool IsFinished
        {
            get;
        }
    }

    /// <summary>
    /// Finishes once the summed deltaTime reaches Delay, so a Delay of 0 or less finishes on the
    /// first update.
    /// </summary>
    private class AnimationSequenceEventDelay : AnimationSequenceEvent
    {
        public AnimationSequenceEventDelay(float delay)
            : base()
        {
            Delay = delay;
            mIsFinished = false;
            mElapsedTime = 0.0f;
        }

        public float Delay
        {
            get;
            protected set;
        }


        public override void Update(float deltaTime)
        {
            mElapsedTime += deltaTime;
            if(mElapsedTime >= Delay)
            {
                mIsFinished = true;
            }
        }

        public override bool IsFinished
        {
            get { return mIsFinished; }
        }
    
        bool mIsFinished;
        float mElapsedTime;
    }

    /// <summary>
    /// Built with Delay 0 so that its first Update only measures: it reads the length of the named
    /// state if some layer is currently in it, and returns without counting time. If no layer is in
    /// that state, 0.01 is used, so the step ends almost at once.
    /// </summary>
    private class AnimationSequenceEventAnimator : AnimationSequenceEventDelay
    {
        public AnimationSequenceEventAnimator(Animator animator, string stateName)
            : base(0.0f)
        {
            Animator = animator;
            StateName = stateName;
        }

        public Animator Animator
        {
            get;
            protected set;
        }

        public string StateName
        {
            get;
            protected set;
        }

        public override void Start()
        {
            Animator.Play(StateName);
        }

        public override void Update(float deltaTime)
        {
            // A measured length of 0 leaves Delay at 0, so the measurement is repeated on the next
            // update.
            if(Delay == 0.0f)
            {
                AnimatorStateInfo info;

                if(Animator.FindInfo(StateName, out info))
                {
                    Delay = info.length;
                }
                else
                {
                    Delay = 0.01f;
                }

                return;
            }

            base.Update(deltaTime);
        }
    }

    /// <summary>
    /// Unlike the Animator variant, it reads the clip length and counts that same update's time
    /// right away.
    /// </summary>
    private class AnimationSequenceEventAnimation : AnimationSequenceEventDelay
    {
        public AnimationSequenceEventAnimation(Animation animator, string stateName)
            : base(0.0f)
        {
            Animator = animator;
            StateName = stateName;
        }

        public Animation Animator
        {
            get;
            protected set;
        }

        public string StateName
        {
            get;
            protected set;
        }

        public override void Start()
        {
            Animator.Play(StateName);
        }

        public override void Update(float deltaTime)
        {
            if(Delay == 0.0f)
            {
                AnimationState info = Animator[StateName];
                Delay = info.clip.length;
            }

            base.Update(deltaTime);
        }
    }

    private class AnimationSequenceEventStaggeredAnimator : AnimationSequenceEventDelay
    {
        public AnimationSequenceEventStaggeredAnimator(Animator animator, string stateName, float delay)
            : base(delay)
        {
            Animator = animator;
            StateName = stateName;
        }

        public Animator Animator
        {
            get;
            protected set;
        }

        public string StateName
        {
            get;
            protected set;
        }

        public override void Start()
        {
            Animator.Play(StateName);
        }
    }

    /// <summary>
    /// Always reports finished, so the sequence moves past it right after its single Update.
    /// </summary>
    private abstract class AnimationSequenceEventAbstractCallback : AnimationSequenceEvent
    {
        public AnimationSequenceEventAbstractCallback()
        {

        }

        public override bool IsFinished
        {
            get { return true; }
        }
    }

    private class AnimationSequenceEventCallback : AnimationSequenceEventAbstractCallback
    {
        public AnimationSequenceEventCallback(System.Action callback)
        {
            Callback = callback;
        }

        public System.Action Callback
        {
            get;
            protected set;
        }

        public override void Update(float deltaTime)
        {
            Callback();
        }
    }
    
    private class AnimationSequenceEventCallback<T> : AnimationSequenceEventAbstractCallback
    {
        public AnimationSequenceEventCallback(System.Action<T> callback, T argument)
        {
            Callback = callback;
            Argument = argument;
        }

        public System.Action<T> Callback
        {
            get;
            protected set;
        }

        public T Argument
        {
            get;
            protected set;
        }

        public override void Update(float deltaTime)
        {
            Callback(Argument);
        }
    }

    private class AnimationSequenceEventCallback<T, U> : AnimationSequenceEventAbstractCallback
    {
        public AnimationSequenceEventCallback(System.Action<T, U> callback, T argument0, U argument1)
        {
            Callback = callback;
            Argument0 = argument0;
            Argument1 = argument1;
        }

        public System.Action<T, U> Callback
        {
            get;
            protected set;
        }

        public T Argument0
        {
            get;
            protected set;
        }

        public U Argument1
        {
            get;
            protected set;
        }

        public override void Update(float deltaTime)
        {
            Callback(Argument0, Argument1);
        }
    }

    private class AnimationSequenceEventSignalListener : AnimationSequenceEvent
    {
        bool mIsFinished;
        public AnimationSequenceEventSignalListener(AnimationSequenceManager manager, string key)
        {
            Manager = manager;
            Key = key;
            mIsFinished = false;
            Manager.ListenForSignal(key);
        }

        public AnimationSequenceManager Manager
        {
            get;
            protected set;
        }

        public string Key
        {
            get;
            protected set;
        }

        public override void Update(float deltaTime)
        {
            // Consuming the signal re-arms the flag to false, so a later listener on the same key
            // waits for a fresh OnSignal. Two listener steps on one key share this single flag.
            if(Manager.HasSignalled(Key))
            {
                mIsFinished = true;
                Manager.ListenForSignal(Key);
            }
        }

        public override bool IsFinished
        {
            get { return mIsFinished; }
        }
    }

    private class AnimationSequenceEventSFX : AnimationSequenceEvent
    {
        private Audio.IPlayingAudioEvent mPlayingEvent;
        private bool mWaitForCompletion;

        public AnimationSequenceEventSFX(string sfxEvent, bool waitForCompletion = false)
        {
            SFX = sfxEvent;
            mWaitForCompletion = waitForCompletion;
        }

        public string SFX
        {
            get;
            protected set;
        }

        public override void Start()
        {
            // The returned handle is kept only for the completion check in IsFinished.
            mPlayingEvent = PersistentObjectComponent<AudioManager>.Instance.PlaySFX(SFX);
        }

        public override bool IsFinished
        {
            get { return !mWaitForCompletion || (mPlayingEvent != null && !mPlayingEvent.IsPlaying); }
        }
    }
}


/// <summary>
/// Owns every running sequence by key and drives them from LateUpdate. Awake publishes it on
/// GameContext, and OnDestroy clears that reference if the context still exists.
/// </summary>
public class AnimationSequenceManager : MonoBehaviour
{
    public AnimationSequenceManager()
    {
    }


    /// <summary>
    /// Static, so the generated keys AnonSequence1, AnonSequence2 and so on are numbered across all
    /// manager instances.
    /// </summary>
    private static int SequenceCount = 0;


    private Dictionary<string,AnimationSequence> Sequences
    {
        get;
        set;
    }

    /// <summary>
    /// Sequences created since the last LateUpdate. They are merged into Sequences at the start of
    /// the next one, so a sequence created from inside a step cannot alter the dictionary being
    /// enumerated, which would throw.
    /// </summary>
    private Dictionary<string,AnimationSequence> DeferredAdd
    {
        get;
        set;
    }

    /// <summary>
    /// Key of the sequence whose Update is running, or null between updates. CreateSequence uses it
    /// to recognise a sequence that is asking to replace itself.
    /// </summary>
    private string UpdatingKey
    {
        get;
        set;
    }

    /// <summary>
    /// Maps each signal key to whether it has fired since it was last armed. Keys enter only
    /// through ListenForSignal.
    /// </summary>
    public Dictionary<string, bool> SignalListener
    {
        get;
        private set;
    }


    void Awake()
    {
        Sequences = new Dictionary<string,AnimationSequence>();
        DeferredAdd = new Dictionary<string, AnimationSequence>();
        SignalListener = new Dictionary<string, bool>();

        GameContext.Instance.AnimationSequenceManager = this;
    }

    void OnDestroy()
    {
        GameContext context = GameContext.Instance;
        if(context != null)
        {
            context.AnimationSequenceManager = null;
        }
    }


    void LateUpdate()
    {
        if(Sequences != null)
        {
            if(DeferredAdd != null && DeferredAdd.Count > 0)
            {
                // Add throws on a key that is still in Sequences. That cannot happen here: a
                // replacement for a live key is only deferred while the old sequence is on its
                // finished last step, and the old sequence is removed at the end of that same
                // LateUpdate.
                foreach(var kvPair in DeferredAdd)
                {
                    Sequences.Add(kvPair.Key, kvPair.Value);
                }
                DeferredAdd.Clear();                
            }


            // Finished keys are collected and removed after the loop, again so the dictionary is
            // not changed while it is being iterated.
            List<string> completed = new List<string>();
            foreach(var kvPair in Sequences)
            {
                UpdatingKey = kvPair.Key;
                bool isComplete = kvPair.Value.Update(Time.deltaTime);
                UpdatingKey = null;
                if(isComplete)
                {
                    completed.Add(kvPair.Key);
                }
            }

            foreach(var key in completed)
            {
                Sequences.Remove(key);
            }
        }
    }


    /// <summary>
    /// Returns a fresh sequence under a generated key; the caller still has to add steps and call
    /// Start.
    /// </summary>
    public AnimationSequence CreateSequence()
    {
        string key = string.Format("AnonSequence{0}", ++SequenceCount);
        return CreateSequence(key);
    }

    public AnimationSequence CreateSequence(string key)
    {
        // A key already running returns that sequence, unless it is ending in its own last step;
        // a key still waiting to be added returns the waiting sequence.
        if(Sequences.ContainsKey(key) && !(key == UpdatingKey && Sequences[key].IsOnFinishedLastStep))
        {
            return Sequences[key];
        }
        if(DeferredAdd.ContainsKey(key))
        {
            return DeferredAdd[key];
        }

        // A new sequence is not updated until the next LateUpdate merges it. For example, a
        // last-step callback that calls CreateSequence on its own key gets a new deferred
        // sequence; the old one is removed at the end of that LateUpdate, and the new one is
        // merged on the following frame.
        AnimationSequence sequence = new AnimationSequence(this);
        DeferredAdd.Add(key, sequence);
        return sequence;
    }

    /// <summary>
    /// Signals for keys no listener has registered are dropped, not stored for later listeners.
    /// </summary>
    public void OnSignal(string key)
    {
        if(SignalListener.ContainsKey(key))
        {
            SignalListener[key] = true;
        }
    }

    /// <summary>
    /// Arms the key by adding it or resetting it to false, which discards any earlier signal.
    /// </summary>
    public void ListenForSignal(string key)
    {
        if(SignalListener.ContainsKey(key))
        {
            SignalListener[key] = false;
        }
        else
        {
            SignalListener.Add(key, false);
        }
    }

    public bool HasSignalled(string key)
    {
        if(SignalListener.ContainsKey(key))
        {
            return SignalListener[key];
        }

        return false;
    }


}
