// Stand-in for PlayMaker: the state machine that runs actions (enter, update until finished, exit) and takes transitions on events.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

namespace HutongGames.PlayMaker
{
    /// <summary>One step of a state's work; the game's actions derive from it.</summary>
    public abstract class FsmStateAction
    {
        /// <summary>The state machine that runs this action.</summary>
        public Fsm Fsm { get; internal set; }

        /// <summary>True once Finish was called in the current visit of the state.</summary>
        public bool Finished { get; internal set; }

        /// <summary>Sets the defaults; runs once, when the action is added to a state.</summary>
        public virtual void Reset()
        {
        }

        public virtual void OnEnter()
        {
        }

        /// <summary>Runs every frame while the state is active, until Finish.</summary>
        public virtual void OnUpdate()
        {
        }

        public virtual void OnExit()
        {
        }

        public virtual void OnGUI()
        {
        }

        /// <summary>A description of what is set wrong, or an empty string.</summary>
        public virtual string ErrorCheck()
        {
            return string.Empty;
        }

        /// <summary>Stops OnUpdate for the rest of this visit of the state.</summary>
        public void Finish()
        {
            Finished = true;
        }

        /// <summary>
        /// A copy as Unity's Instantiate makes one of a saved action: the public fields are copied (each
        /// PlayMaker variable as a new variable with the same value), the private ones start afresh.
        /// </summary>
        internal FsmStateAction CloneFor(Fsm fsm)
        {
            FsmStateAction copy = (FsmStateAction)Activator.CreateInstance(GetType(), true);
            foreach (FieldInfo field in GetType().GetFields(BindingFlags.Instance | BindingFlags.Public))
            {
                if ((field.Attributes & (FieldAttributes.NotSerialized | FieldAttributes.InitOnly)) == 0)
                {
                    field.SetValue(copy, CopyVariable(field.GetValue(this)));
                }
            }
            copy.Fsm = fsm;
            return copy;
        }

        private static object CopyVariable(object value)
        {
            if (value is FsmFloat)
            {
                return new FsmFloat { Value = ((FsmFloat)value).Value };
            }
            if (value is FsmInt)
            {
                return new FsmInt { Value = ((FsmInt)value).Value };
            }
            if (value is FsmBool)
            {
                return new FsmBool { Value = ((FsmBool)value).Value };
            }
            if (value is FsmString)
            {
                return new FsmString { Value = ((FsmString)value).Value };
            }
            if (value is FsmGameObject)
            {
                return new FsmGameObject { Value = ((FsmGameObject)value).Value };
            }
            if (value is FsmVector3)
            {
                return new FsmVector3 { Value = ((FsmVector3)value).Value };
            }
            return value;
        }
    }

    /// <summary>A named state: its actions, in order, and the state each event name leads to.</summary>
    public class FsmState
    {
        private readonly Fsm m_Fsm;
        private readonly List<FsmStateAction> m_Actions = new List<FsmStateAction>();
        private readonly Dictionary<string, string> m_Transitions = new Dictionary<string, string>();

        internal FsmState(Fsm fsm, string name)
        {
            m_Fsm = fsm;
            Name = name;
        }

        public string Name { get; private set; }
        public FsmStateAction[] Actions { get { return m_Actions.ToArray(); } }

        /// <summary>Adds the action (its Reset sets its defaults) and returns it, so its fields can be set after.</summary>
        public T AddAction<T>(T action) where T : FsmStateAction
        {
            action.Fsm = m_Fsm;
            action.Reset();
            m_Actions.Add(action);
            return action;
        }

        /// <summary>The event eventName leads from this state to the state named toState.</summary>
        public FsmState AddTransition(string eventName, string toState)
        {
            m_Transitions[eventName] = toState;
            return this;
        }

        internal string TargetOf(string eventName)
        {
            string target;
            return m_Transitions.TryGetValue(eventName, out target) ? target : null;
        }

        internal void CopyInto(FsmState copy)
        {
            foreach (FsmStateAction action in m_Actions)
            {
                copy.m_Actions.Add(action.CloneFor(copy.m_Fsm));
            }
            foreach (KeyValuePair<string, string> transition in m_Transitions)
            {
                copy.m_Transitions.Add(transition.Key, transition.Value);
            }
        }
    }

    public class Fsm
    {
        /// <summary>The event a state sends itself once all its actions have finished.</summary>
        public const string FinishedEvent = "FINISHED";

        private const int MaxTransitionsAtOnce = 1000;

        private readonly List<FsmState> m_States = new List<FsmState>();
        private FsmState m_Pending;
        private bool m_Busy;
        private bool m_Exiting;
        private bool m_FinishedSent;

        internal Fsm(PlayMakerFSM owner)
        {
            Owner = owner;
        }

        public PlayMakerFSM Owner { get; private set; }

        /// <summary>The object that owns the state machine.</summary>
        public GameObject GameObject { get { return Owner != null ? Owner.gameObject : null; } }

        public FsmState ActiveState { get; private set; }
        public bool Started { get; private set; }

        internal FsmState AddState(string name)
        {
            FsmState state = new FsmState(this, name);
            m_States.Add(state);
            return state;
        }

        public FsmState GetState(string name)
        {
            return m_States.Find(s => s.Name == name);
        }

        /// <summary>Takes the active state's transition for the event; a null event does nothing.</summary>
        public void Event(FsmEvent fsmEvent)
        {
            if (fsmEvent != null)
            {
                Event(fsmEvent.Name);
            }
        }

        /// <summary>
        /// Takes the active state's transition for eventName, if it has one. Sent from inside an action,
        /// the rest of that state's actions are skipped and the transition follows when the action returns.
        /// </summary>
        public void Event(string eventName)
        {
            if (ActiveState == null || m_Exiting)
            {
                return;
            }
            string target = ActiveState.TargetOf(eventName);
            if (target == null)
            {
                return;
            }
            FsmState next = GetState(target);
            if (next == null)
            {
                Debug.LogError("PlayMakerFSM " + Owner.name + ": no state named " + target);
                return;
            }
            m_Pending = next;
            if (!m_Busy)
            {
                TakeTransitions();
            }
        }

        internal void Start()
        {
            if (Started || m_States.Count == 0)
            {
                return;
            }
            Started = true;
            m_Busy = true;
            Enter(m_States[0]);
            m_Busy = false;
            TakeTransitions();
        }

        /// <summary>
        /// Leaves the active state (its actions' OnExit runs) and takes no more events: the owner is gone.
        /// </summary>
        internal void Stop()
        {
            if (ActiveState == null || m_Exiting)
            {
                return;
            }
            m_Pending = null;
            m_Exiting = true;
            foreach (FsmStateAction action in ActiveState.Actions)
            {
                action.OnExit();
            }
            m_Exiting = false;
            ActiveState = null;
        }

        internal void Update()
        {
            if (!Started)
            {
                // States added after the owner's Start: begin now.
                Start();
                return;
            }
            Run(action => action.OnUpdate());
        }

        /// <summary>OnGUI of the active state's unfinished actions, then the transitions they caused.</summary>
        internal void OnGUI()
        {
            Run(action => action.OnGUI());
        }

        private void Run(Action<FsmStateAction> step)
        {
            if (ActiveState == null)
            {
                return;
            }
            m_Busy = true;
            foreach (FsmStateAction action in ActiveState.Actions)
            {
                if (!action.Finished)
                {
                    step(action);
                }
                if (m_Pending != null)
                {
                    break;
                }
            }
            m_Busy = false;
            TakeTransitions();
        }

        internal Fsm CloneFor(PlayMakerFSM owner)
        {
            Fsm copy = new Fsm(owner);
            foreach (FsmState state in m_States)
            {
                state.CopyInto(copy.AddState(state.Name));
            }
            return copy;
        }

        private void TakeTransitions()
        {
            m_Busy = true;
            int count = 0;
            while (true)
            {
                if (m_Pending == null)
                {
                    if (m_FinishedSent || !AllFinished())
                    {
                        break;
                    }
                    m_FinishedSent = true;
                    string target = ActiveState.TargetOf(FinishedEvent);
                    m_Pending = target != null ? GetState(target) : null;
                    if (m_Pending == null)
                    {
                        break;
                    }
                }
                if (++count > MaxTransitionsAtOnce)
                {
                    Debug.LogError("PlayMakerFSM " + Owner.name + ": too many transitions in one frame");
                    m_Pending = null;
                    break;
                }
                FsmState next = m_Pending;
                m_Pending = null;
                m_Exiting = true;
                foreach (FsmStateAction action in ActiveState.Actions)
                {
                    action.OnExit();
                }
                m_Exiting = false;
                Enter(next);
            }
            m_Busy = false;
        }

        private void Enter(FsmState state)
        {
            ActiveState = state;
            m_FinishedSent = false;
            FsmStateAction[] actions = state.Actions;
            foreach (FsmStateAction action in actions)
            {
                action.Finished = false;
            }
            foreach (FsmStateAction action in actions)
            {
                action.OnEnter();
                if (m_Pending != null)
                {
                    break;
                }
            }
        }

        private bool AllFinished()
        {
            if (ActiveState == null)
            {
                return false;
            }
            foreach (FsmStateAction action in ActiveState.Actions)
            {
                if (!action.Finished)
                {
                    return false;
                }
            }
            return true;
        }
    }
}
