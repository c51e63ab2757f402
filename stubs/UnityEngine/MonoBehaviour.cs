// Stand-in for the Unity engine (see README.md): behaviours, their messages, coroutines and repeated invokes.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class MonoBehaviour : Component
    {
        /// <summary> A method that InvokeRepeating calls at game time m_time, then every m_rate seconds </summary>
        internal sealed class Repeating
        {
            public MonoBehaviour m_owner;
            public string m_methodName;
            public float m_time;
            public float m_rate;
        }

        internal static readonly List<Repeating> s_repeatings = new List<Repeating>();

        [NonSerialized]
        internal bool m_isAwoken;
        [NonSerialized]
        internal bool m_isStarted;

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            return new Coroutine(this, routine);
        }

        public void InvokeRepeating(string methodName, float time, float repeatRate)
        {
            s_repeatings.Add(new Repeating { m_owner = this, m_methodName = methodName, m_time = Time.s_time + time, m_rate = repeatRate });
        }

        internal static void RunRepeatings()
        {
            s_repeatings.RemoveAll(repeating => !repeating.m_owner);
            foreach (Repeating repeating in s_repeatings.ToList())
            {
                for (; repeating.m_time <= Time.s_time && repeating.m_owner; repeating.m_time += repeating.m_rate)
                {
                    repeating.m_owner.Call(repeating.m_methodName);
                }
            }
        }

        /// <summary>
        /// Calls a message method by name (private and inherited ones too); an exception is logged, as the engine does
        /// </summary>
        internal void Call(string methodName)
        {
            for (Type type = GetType(); type != typeof(MonoBehaviour); type = type.BaseType)
            {
                MethodInfo method = type.GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                if (method != null)
                {
                    try
                    {
                        method.Invoke(this, null);
                    }
                    catch (TargetInvocationException e)
                    {
                        Debug.LogError(e.InnerException);
                    }
                    return;
                }
            }
        }
    }

    /// <summary>
    /// A running coroutine: nested enumerators run to their end, an AsyncOperation is waited for, anything else waits a frame
    /// </summary>
    public sealed class Coroutine
    {
        internal static readonly List<Coroutine> s_running = new List<Coroutine>();

        private readonly MonoBehaviour m_owner;
        private readonly Stack<IEnumerator> m_routines = new Stack<IEnumerator>();
        private AsyncOperation m_waitFor;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            m_owner = owner;
            m_routines.Push(routine);
            s_running.Add(this);
            Step();
        }

        internal static void ResumeAll()
        {
            foreach (Coroutine coroutine in s_running.ToList())
            {
                if (coroutine.m_waitFor == null || coroutine.m_waitFor.isDone)
                {
                    coroutine.Step();
                }
            }
        }

        private void Step()
        {
            m_waitFor = null;
            try
            {
                while (m_owner && m_routines.Count > 0)
                {
                    IEnumerator routine = m_routines.Peek();
                    if (!routine.MoveNext())
                    {
                        m_routines.Pop();
                    }
                    else if (routine.Current is IEnumerator nested)
                    {
                        m_routines.Push(nested);
                    }
                    else
                    {
                        m_waitFor = routine.Current as AsyncOperation;
                        return;
                    }
                }
            }
            catch (Exception e)
            {
                Debug.LogError(e);
            }
            s_running.Remove(this);
        }
    }
}
