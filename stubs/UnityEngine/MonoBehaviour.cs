// Stand-in for Unity: Behaviour and MonoBehaviour (lifecycle state, coroutines) and the yield instructions the frame loop understands.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// A component that can be enabled and disabled.
    /// </summary>
    public class Behaviour : Component
    {
        internal bool m_Enabled = true;

        public bool enabled
        {
            get { return m_Enabled; }
            set
            {
                if (m_Enabled != value)
                {
                    m_Enabled = value;
                    EnabledChanged();
                }
            }
        }

        public bool isActiveAndEnabled
        {
            get { return m_Enabled && !m_Destroyed && (object)m_GameObject != null && m_GameObject.activeInHierarchy; }
        }

        internal virtual void EnabledChanged()
        {
        }
    }

    /// <summary>
    /// The base of every script: the engine calls its messages (Awake, Start, Update, ...) by reflection
    /// and runs its coroutines.
    /// </summary>
    public class MonoBehaviour : Behaviour
    {
        /// <summary>
        /// Every live MonoBehaviour, in creation order.
        /// </summary>
        internal static readonly List<MonoBehaviour> s_All = new List<MonoBehaviour>();

        internal bool m_Awoken;
        internal bool m_Started;

        internal void DoAwake()
        {
            m_Awoken = true;
            Messages.Send(this, "Awake");
            if (m_Enabled && !m_Destroyed && gameObject.activeInHierarchy)
            {
                Messages.Send(this, "OnEnable");
            }
        }

        internal void Activated()
        {
            if (Host.s_DeferAwake)
            {
                return;
            }
            if (!m_Awoken)
            {
                DoAwake();
            }
            else if (m_Enabled)
            {
                Messages.Send(this, "OnEnable");
            }
        }

        internal void Deactivated()
        {
            if (m_Awoken && m_Enabled)
            {
                Messages.Send(this, "OnDisable");
            }
            Coroutine.StopAll(this);
        }

        internal override void EnabledChanged()
        {
            if (m_Awoken && !m_Destroyed && gameObject.activeInHierarchy)
            {
                Messages.Send(this, m_Enabled ? "OnEnable" : "OnDisable");
            }
        }

        /// <summary>
        /// Runs the routine up to its first yield now, then on from the frame loop.
        /// </summary>
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            return Coroutine.Start(this, routine, null);
        }

        public Coroutine StartCoroutine_Auto(IEnumerator routine)
        {
            return StartCoroutine(routine);
        }

        public Coroutine StartCoroutine(string methodName)
        {
            return StartCoroutine(methodName, null, false);
        }

        public Coroutine StartCoroutine(string methodName, object value)
        {
            return StartCoroutine(methodName, value, true);
        }

        Coroutine StartCoroutine(string methodName, object value, bool hasValue)
        {
            MethodInfo method = Messages.Find(GetType(), methodName, value, hasValue);
            if (method == null || !typeof(IEnumerator).IsAssignableFrom(method.ReturnType))
            {
                Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
                return null;
            }
            return Coroutine.Start(this, Messages.Invoke(this, method, value) as IEnumerator, methodName);
        }

        /// <summary>
        /// Stops this behaviour's coroutines of the method with that name.
        /// </summary>
        public void StopCoroutine(string methodName)
        {
            Coroutine.Stop(c => ReferenceEquals(c.m_Owner, this) && c.m_MethodName == methodName);
        }

        public void StopAllCoroutines()
        {
            Coroutine.StopAll(this);
        }

        public static void print(object message)
        {
            Debug.Log(message);
        }
    }

    public class YieldInstruction
    {
    }

    /// <summary>
    /// Waits the given seconds of scaled time (it never ends while Time.timeScale is 0).
    /// </summary>
    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float m_Seconds;

        public WaitForSeconds(float seconds)
        {
            m_Seconds = seconds;
        }
    }

    /// <summary>
    /// Waits until the end of the current frame, after LateUpdate.
    /// </summary>
    public sealed class WaitForEndOfFrame : YieldInstruction
    {
    }

    /// <summary>
    /// A level load in progress; done once the level is loaded, which waits for allowSceneActivation.
    /// </summary>
    public class AsyncOperation : YieldInstruction
    {
        internal int m_Level = -1;

        public bool isDone { get; internal set; }

        public bool allowSceneActivation { get; set; } = true;
    }

    /// <summary>
    /// A running coroutine; yielding it waits until it ends. The frame loop resumes coroutines after
    /// Update (null, numbers, WaitForSeconds, AsyncOperation) and at the end of the frame (WaitForEndOfFrame).
    /// </summary>
    public sealed class Coroutine : YieldInstruction
    {
        internal static readonly List<Coroutine> s_Running = new List<Coroutine>();

        internal readonly MonoBehaviour m_Owner;
        internal readonly IEnumerator m_Routine;
        internal readonly string m_MethodName;
        internal bool m_Done;
        object m_Wait;
        int m_WaitFrame;
        double m_WaitUntil;

        Coroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            m_Owner = owner;
            m_Routine = routine;
            m_MethodName = methodName ?? IteratorMethodName(routine);
        }

        /// <summary>
        /// The name of the method a compiler-made iterator ("&lt;Name&gt;d__3") came from.
        /// </summary>
        static string IteratorMethodName(IEnumerator routine)
        {
            string typeName = routine.GetType().Name;
            int end = typeName.IndexOf('>');
            return typeName.StartsWith("<") && end > 1 ? typeName.Substring(1, end - 1) : null;
        }

        internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            if (routine == null)
            {
                return null;
            }
            if (owner.m_Destroyed || !owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                return null;
            }
            Coroutine c = new Coroutine(owner, routine, methodName);
            s_Running.Add(c);
            c.Advance();
            return c;
        }

        void Advance()
        {
            bool more;
            try
            {
                more = m_Routine.MoveNext();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
                more = false;
            }
            if (m_Done)
            {
                return;
            }
            if (!more)
            {
                End();
                return;
            }
            object wait = m_Routine.Current;
            if (wait is IEnumerator)
            {
                wait = Start(m_Owner, (IEnumerator)wait, null);
            }
            m_Wait = wait;
            m_WaitFrame = Time.frameCount;
            if (wait is WaitForSeconds)
            {
                m_WaitUntil = Time.Now + ((WaitForSeconds)wait).m_Seconds;
            }
        }

        /// <summary>
        /// Ends this coroutine and resumes those that were waiting for it.
        /// </summary>
        void End()
        {
            m_Done = true;
            s_Running.Remove(this);
            foreach (Coroutine c in s_Running.ToArray())
            {
                if (!c.m_Done && c.m_Wait == this)
                {
                    c.Advance();
                }
            }
        }

        bool Ready()
        {
            if (m_Done || m_WaitFrame >= Time.frameCount || m_Wait is WaitForEndOfFrame)
            {
                return false;
            }
            if (m_Wait is WaitForSeconds)
            {
                return Time.Now + 1e-6 >= m_WaitUntil;
            }
            if (m_Wait is Coroutine)
            {
                return ((Coroutine)m_Wait).m_Done;
            }
            if (m_Wait is AsyncOperation)
            {
                return ((AsyncOperation)m_Wait).isDone;
            }
            return true;
        }

        internal static void ResumeFrame()
        {
            foreach (Coroutine c in s_Running.ToArray())
            {
                if (c.Ready())
                {
                    c.Advance();
                }
            }
        }

        internal static void ResumeEndOfFrame()
        {
            foreach (Coroutine c in s_Running.FindAll(c => c.m_Wait is WaitForEndOfFrame))
            {
                if (!c.m_Done)
                {
                    c.Advance();
                }
            }
        }

        internal static void Stop(Predicate<Coroutine> match)
        {
            foreach (Coroutine c in s_Running.FindAll(match))
            {
                c.m_Done = true;
                s_Running.Remove(c);
            }
        }

        internal static void StopAll(MonoBehaviour owner)
        {
            Stop(c => ReferenceEquals(c.m_Owner, owner));
        }
    }
}
