// Stand-in for Unity's player loop: runs the life cycle as Unity does (Awake/OnEnable when a component becomes
// active, Start before its first Update, Update/LateUpdate each frame, OnDisable/OnDestroy), found by method name,
// with coroutines, Invoke and the end-of-frame destruction. The host calls RunFrame once a frame.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public static class PlayerLoop
    {
        internal static int buildingAsset;
        internal static int suspended;
        internal static readonly List<Component> live = new List<Component>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<Invocation> invocations = new List<Invocation>();
        static readonly List<KeyValuePair<Object, float>> destroyQueue = new List<KeyValuePair<Object, float>>();
        static readonly Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();

        /// <summary>
        /// Counts the exceptions thrown by methods called through Call; Unity keeps no such
        /// counter.
        /// </summary>
        public static int exceptionCount;

        internal sealed class Invocation
        {
            public MonoBehaviour owner;
            public string methodName;
            public float time;
            public float repeatRate;

            public Invocation(MonoBehaviour owner, string methodName, float time, float repeatRate)
            {
                this.owner = owner;
                this.methodName = methodName;
                this.time = time;
                this.repeatRate = repeatRate;
            }
        }

        public static void RunFrames(int count)
        {
            for (int i = 0; i < count; i++)
            {
                RunFrame();
            }
        }

        /// <summary>
        /// One frame runs Start, Update, coroutines, due Invoke calls, LateUpdate and due
        /// destructions, in that order. Unlike Unity, FixedUpdate and OnGUI are never called, and
        /// Unity's script execution order is not applied: each pass runs the components in the
        /// order they joined the live list.
        /// </summary>
        public static void RunFrame()
        {
            Time.Advance();
            SceneRegistry.LoadPending();
            foreach (Component c in live.ToArray())
            {
                if (c.enabledState && !c.started)
                {
                    c.started = true;
                    object result = Call(c, "Start", null);
                    if (result is IEnumerator && c is MonoBehaviour)
                    {
                        ((MonoBehaviour)c).StartCoroutine((IEnumerator)result);
                    }
                }
            }
            foreach (Component c in live.ToArray())
            {
                if (c.enabledState && c.started)
                {
                    Call(c, "Update", null);
                }
            }
            foreach (Coroutine c in coroutines.ToArray())
            {
                if (!c.done && c.lastStepFrame != Time.frameCount && c.Ready())
                {
                    c.Step();
                }
            }
            foreach (Invocation i in invocations.ToArray())
            {
                if (i.time > Time.time || !invocations.Contains(i))
                {
                    continue;
                }
                if (i.repeatRate > 0f)
                {
                    i.time += i.repeatRate;
                }
                else
                {
                    invocations.Remove(i);
                }
                if (i.owner)
                {
                    Call(i.owner, i.methodName, null);
                }
            }
            foreach (Component c in live.ToArray())
            {
                if (c.enabledState && c.started)
                {
                    Call(c, "LateUpdate", null);
                }
            }
            foreach (KeyValuePair<Object, float> d in destroyQueue.ToArray())
            {
                if (d.Value <= Time.time)
                {
                    destroyQueue.Remove(d);
                    DestroyNow(d.Key);
                }
            }
            Input.EndFrame();
        }

        internal static void Refresh(GameObject go)
        {
            if (suspended > 0 || go.isAsset || go.destroyed)
            {
                return;
            }
            foreach (Component c in go.components.ToArray())
            {
                RefreshComponent(c);
            }
            foreach (Transform child in go.transform.children.ToArray())
            {
                Refresh(child.gameObject);
            }
        }

        internal static void Refresh(GameObject go, Component c)
        {
            if (suspended > 0 || go.isAsset || go.destroyed)
            {
                return;
            }
            RefreshComponent(c);
        }

        static void RefreshComponent(Component c)
        {
            if (c.destroyed || c.gameObject.destroyed)
            {
                return;
            }
            bool active = c.gameObject.activeInHierarchy;
            if (active && !c.awoken)
            {
                c.awoken = true;
                Call(c, "Awake", null);
            }
            Behaviour b = c as Behaviour;
            bool enable = active && (b == null || b.enabled) && !c.destroyed;
            if (enable && !c.enabledState)
            {
                c.enabledState = true;
                live.Add(c);
                Call(c, "OnEnable", null);
            }
            else if (!enable && c.enabledState)
            {
                c.enabledState = false;
                live.Remove(c);
                Call(c, "OnDisable", null);
            }
            if (!active && c is MonoBehaviour)
            {
                ((MonoBehaviour)c).StopAllCoroutines();
            }
        }

        internal static void QueueDestroy(Object obj, float delay)
        {
            destroyQueue.Add(new KeyValuePair<Object, float>(obj, Time.time + delay));
        }

        internal static void DestroyNow(Object obj)
        {
            if (ReferenceEquals(obj, null) || obj.destroyed)
            {
                return;
            }
            GameObject go = obj as GameObject;
            Component component = obj as Component;
            if (go != null)
            {
                foreach (Transform child in go.transform.children.ToArray())
                {
                    DestroyNow(child.gameObject);
                }
                // the transform goes last, as in Unity: OnDisable and OnDestroy still find the object's place
                foreach (Component c in go.components.ToArray())
                {
                    if (!(c is Transform))
                    {
                        DestroyComponent(c);
                    }
                }
                DestroyComponent(go.transform);
                Transform t = go.transform;
                if (t.parentTransform != null)
                {
                    t.parentTransform.children.Remove(t);
                }
                SceneRegistry.RemoveRoot(go);
            }
            else if (component != null)
            {
                if (component is Transform)
                {
                    Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead.");
                    return;
                }
                DestroyComponent(component);
                component.gameObject.RemoveComponent(component);
            }
            obj.destroyed = true;
        }

        static void DestroyComponent(Component c)
        {
            if (c.enabledState)
            {
                c.enabledState = false;
                live.Remove(c);
                Call(c, "OnDisable", null);
            }
            if (c is MonoBehaviour)
            {
                ((MonoBehaviour)c).StopAllCoroutines();
                invocations.RemoveAll(i => i.owner == c);
            }
            if (c.awoken)
            {
                Call(c, "OnDestroy", null);
            }
            // what its own OnDisable or OnDestroy (or another's) enabled again while it went is not live either
            live.Remove(c);
            c.enabledState = false;
            c.destroyed = true;
        }

        static MethodInfo Find(Type type, string methodName)
        {
            string key = type.FullName + ":" + methodName;
            MethodInfo found;
            if (methods.TryGetValue(key, out found))
            {
                return found;
            }
            for (Type t = type; t != null && t != typeof(Component); t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (m.Name == methodName && m.GetParameters().Length <= 1 && !m.IsAbstract)
                    {
                        found = m;
                        break;
                    }
                }
                if (found != null)
                {
                    break;
                }
            }
            methods[key] = found;
            return found;
        }

        internal static bool Has(Component c, string methodName)
        {
            return Find(c.GetType(), methodName) != null;
        }

        internal static object CallByName(Component c, string methodName, object value)
        {
            if (Find(c.GetType(), methodName) == null)
            {
                Debug.LogError("Trying to Invoke method: " + c.GetType().Name + "." + methodName + " couldn't be called.");
                return null;
            }
            return Call(c, methodName, value);
        }

        internal static object Call(Component c, string methodName, object value)
        {
            MethodInfo m = Find(c.GetType(), methodName);
            if (m == null)
            {
                return null;
            }
            ParameterInfo[] parameters = m.GetParameters();
            if (parameters.Length == 1 && value != null && !parameters[0].ParameterType.IsInstanceOfType(value) && value is IConvertible)
            {
                value = Convert.ChangeType(value, parameters[0].ParameterType, System.Globalization.CultureInfo.InvariantCulture);
            }
            try
            {
                return m.Invoke(c, parameters.Length == 1 ? new[] { value } : null);
            }
            catch (TargetInvocationException e)
            {
                exceptionCount++;
                Debug.LogException(e.InnerException);
            }
            return null;
        }
    }
}
