// Stand-in for Unity's UnityEventBase, UnityEvent and UnityEvent<T0..T3> (UnityEngine.Events): the persistent calls
// that a scene or view wires (kept by Instantiate, untouched by RemoveAllListeners), then the listeners added at run
// time, called in order by Invoke.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public abstract class UnityEventBase
    {
        readonly List<Delegate> listeners = new List<Delegate>();
        internal List<PersistentCall> persistentCalls = new List<PersistentCall>();

        // A method of a component (or of a GameObject) called with the event's arguments or with a fixed one.
        internal sealed class PersistentCall
        {
            public Object target;
            public System.Reflection.MethodInfo method;
            public object[] fixedArguments;
        }

        protected void InvokePersistent(params object[] arguments)
        {
            foreach (PersistentCall call in persistentCalls.ToArray())
            {
                // There is no call state in this stub: each persistent call whose target is alive
                // runs, whereas Unity skips persistent calls whose state is Off.
                if (call.target)
                {
                    int count = call.method.GetParameters().Length;
                    object[] values = call.fixedArguments ?? (count == 0 ? null : arguments);
                    try
                    {
                        call.method.Invoke(call.target, values);
                    }
                    catch (System.Reflection.TargetInvocationException e)
                    {
                        PlayerLoop.exceptionCount++;
                        Debug.LogException(e.InnerException);
                    }
                }
            }
        }

        protected void AddCall(Delegate call)
        {
            if (call != null)
            {
                listeners.Add(call);
            }
        }

        protected void RemoveCall(Delegate call)
        {
            // Only the first equal delegate is removed, so a listener added twice keeps one entry
            // and still runs; Unity's RemoveListener removes every matching call.
            listeners.Remove(call);
        }

        protected Delegate[] Calls()
        {
            return listeners.ToArray();
        }

        public void RemoveAllListeners()
        {
            listeners.Clear();
        }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public UnityEvent()
        {
        }

        public void AddListener(UnityAction call)
        {
            AddCall(call);
        }

        public void RemoveListener(UnityAction call)
        {
            RemoveCall(call);
        }

        public void Invoke()
        {
            InvokePersistent();
            foreach (Delegate call in Calls())
            {
                ((UnityAction)call)();
            }
        }
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call)
        {
            AddCall(call);
        }

        public void RemoveListener(UnityAction<T0> call)
        {
            RemoveCall(call);
        }

        public void Invoke(T0 arg0)
        {
            InvokePersistent(arg0);
            foreach (Delegate call in Calls())
            {
                ((UnityAction<T0>)call)(arg0);
            }
        }
    }

    [Serializable]
    public class UnityEvent<T0, T1> : UnityEventBase
    {
        public void AddListener(UnityAction<T0, T1> call)
        {
            AddCall(call);
        }

        public void RemoveListener(UnityAction<T0, T1> call)
        {
            RemoveCall(call);
        }

        public void Invoke(T0 arg0, T1 arg1)
        {
            InvokePersistent(arg0, arg1);
            foreach (Delegate call in Calls())
            {
                ((UnityAction<T0, T1>)call)(arg0, arg1);
            }
        }
    }

    [Serializable]
    public class UnityEvent<T0, T1, T2> : UnityEventBase
    {
        public void AddListener(UnityAction<T0, T1, T2> call)
        {
            AddCall(call);
        }

        public void RemoveListener(UnityAction<T0, T1, T2> call)
        {
            RemoveCall(call);
        }

        public void Invoke(T0 arg0, T1 arg1, T2 arg2)
        {
            InvokePersistent(arg0, arg1, arg2);
            foreach (Delegate call in Calls())
            {
                ((UnityAction<T0, T1, T2>)call)(arg0, arg1, arg2);
            }
        }
    }

    [Serializable]
    public class UnityEvent<T0, T1, T2, T3> : UnityEventBase
    {
        public void AddListener(UnityAction<T0, T1, T2, T3> call)
        {
            AddCall(call);
        }

        public void RemoveListener(UnityAction<T0, T1, T2, T3> call)
        {
            RemoveCall(call);
        }

        public void Invoke(T0 arg0, T1 arg1, T2 arg2, T3 arg3)
        {
            InvokePersistent(arg0, arg1, arg2, arg3);
            foreach (Delegate call in Calls())
            {
                ((UnityAction<T0, T1, T2, T3>)call)(arg0, arg1, arg2, arg3);
            }
        }
    }
}
