// Stand-in for Unity's coroutines and yield instructions (Coroutine, WaitForSeconds, WaitForSecondsRealtime,
// WaitForEndOfFrame, WaitForFixedUpdate, WaitUntil, WaitWhile, CustomYieldInstruction) and AsyncOperation.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class YieldInstruction
    {
    }

    public sealed class Coroutine : YieldInstruction
    {
        readonly MonoBehaviour owner;
        readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        readonly IEnumerator routine;
        object waitingOn;
        float resumeAt;
        internal bool done;
        internal int lastStepFrame = -1;
        internal string methodName;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            this.owner = owner;
            this.routine = routine;
            if (routine != null)
            {
                stack.Push(routine);
                methodName = routine.GetType().Name.Split('>')[0].TrimStart('<');
            }
            else
            {
                done = true;
            }
        }

        internal bool Runs(IEnumerator r)
        {
            return routine == r;
        }

        internal bool WaitsOn(object instruction)
        {
            return !done && waitingOn == instruction;
        }

        internal void Stop()
        {
            done = true;
            owner.coroutines.Remove(this);
            PlayerLoop.coroutines.Remove(this);
        }

        internal bool Ready()
        {
            if (waitingOn == null)
            {
                return true;
            }
            if (waitingOn is WaitForSeconds)
            {
                return Time.time >= resumeAt;
            }
            if (waitingOn is WaitForSecondsRealtime)
            {
                return Time.realtimeSinceStartup >= resumeAt;
            }
            if (waitingOn is CustomYieldInstruction)
            {
                return !((CustomYieldInstruction)waitingOn).keepWaiting;
            }
            if (waitingOn is Coroutine)
            {
                return ((Coroutine)waitingOn).done;
            }
            if (waitingOn is AsyncOperation)
            {
                return ((AsyncOperation)waitingOn).isDone;
            }
            return true;
        }

        internal void Step()
        {
            lastStepFrame = Time.frameCount;
            while (!done)
            {
                IEnumerator top = stack.Peek();
                bool moved;
                try
                {
                    moved = top.MoveNext();
                }
                catch (Exception e)
                {
                    PlayerLoop.exceptionCount++;
                    Debug.LogException(e);
                    Stop();
                    return;
                }
                if (done)
                {
                    return;
                }
                if (!moved)
                {
                    stack.Pop();
                    if (stack.Count == 0)
                    {
                        Stop();
                        return;
                    }
                    continue;
                }
                object current = top.Current;
                if (current is IEnumerator)
                {
                    stack.Push((IEnumerator)current);
                    continue;
                }
                waitingOn = current;
                if (current is WaitForSeconds)
                {
                    resumeAt = Time.time + ((WaitForSeconds)current).seconds;
                }
                else if (current is WaitForSecondsRealtime)
                {
                    resumeAt = Time.realtimeSinceStartup + ((WaitForSecondsRealtime)current).waitTime;
                }
                return;
            }
        }
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction
    {
    }

    public sealed class WaitForFixedUpdate : YieldInstruction
    {
    }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }

        public object Current
        {
            get { return null; }
        }

        public bool MoveNext()
        {
            return keepWaiting;
        }

        public void Reset()
        {
        }
    }

    public class WaitForSecondsRealtime : CustomYieldInstruction
    {
        float endTime = -1f;

        public float waitTime { get; set; }

        public WaitForSecondsRealtime(float time)
        {
            waitTime = time;
        }

        public override bool keepWaiting
        {
            get
            {
                if (endTime < 0f)
                {
                    endTime = Time.realtimeSinceStartup + waitTime;
                }
                return Time.realtimeSinceStartup < endTime;
            }
        }
    }

    public sealed class WaitUntil : CustomYieldInstruction
    {
        readonly Func<bool> predicate;

        public WaitUntil(Func<bool> predicate)
        {
            this.predicate = predicate;
        }

        public override bool keepWaiting
        {
            get { return !predicate(); }
        }
    }

    public sealed class WaitWhile : CustomYieldInstruction
    {
        readonly Func<bool> predicate;

        public WaitWhile(Func<bool> predicate)
        {
            this.predicate = predicate;
        }

        public override bool keepWaiting
        {
            get { return predicate(); }
        }
    }

    public class AsyncOperation : YieldInstruction
    {
        bool finished;

        public bool allowSceneActivation = true;
        public int priority;
        /// <summary>
        /// progress is a writable public field here, while in Unity it is a read-only property.
        /// </summary>
        public float progress;

        /// <summary>
        /// Here it is raised only from SetDone, so a handler added after the operation has finished
        /// is never called; Unity calls such a late handler at once.
        /// </summary>
        public event Action<AsyncOperation> completed;

        public bool isDone
        {
            get { return finished; }
        }

        protected internal void SetDone()
        {
            progress = 1f;
            finished = true;
            if (completed != null)
            {
                completed(this);
            }
            // As in Unity, a coroutine waiting on the operation goes on as it completes (after a loaded scene's
            // Awake and OnEnable, before its Start).
            foreach (Coroutine c in PlayerLoop.coroutines.ToArray())
            {
                if (c.WaitsOn(this))
                {
                    c.Step();
                }
            }
        }
    }
}
