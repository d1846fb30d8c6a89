// Stand-in for the Unity engine: MonoBehaviour with its life cycle state, coroutines and yield instructions.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Script base. Awake, OnEnable, Start, Update, OnDisable, OnDestroy and the other messages are
    /// found by name, whatever their access, and called by StandIn's player loop.
    /// </summary>
    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started, live;

        internal void Refresh()
        {
            bool act = go.activeInHierarchy;
            if (act && !awoken)
            {
                awoken = true;
                StandIn.Call(this, "Awake");
                act = go.activeInHierarchy;
            }
            bool on = act && enabled && !destroyed;
            if (on && !live)
            {
                live = true;
                StandIn.Call(this, "OnEnable");
                if (!started)
                {
                    StandIn.starts.Add(this);
                }
            }
            else if (!on && live)
            {
                live = false;
                StandIn.Call(this, "OnDisable");
            }
            if (!act)
            {
                StopAllCoroutines();
            }
        }

        /// <summary>Runs the first step at once; logs an error and returns null on an inactive object.</summary>
        public Coroutine StartCoroutine(IEnumerator routine) => Begin(routine, null);

        public Coroutine StartCoroutine(string methodName)
        {
            var m = StandIn.Method(GetType(), methodName);
            if (m == null)
            {
                Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
                return null;
            }
            return Begin((IEnumerator)m.Invoke(this, null), methodName);
        }

        Coroutine Begin(IEnumerator routine, string method)
        {
            if (!go.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
                return null;
            }
            var c = new Coroutine { owner = this, routine = routine, method = method };
            c.stack.Push(routine);
            StandIn.routines.Add(c);
            c.Step();
            return c;
        }

        /// <summary>Stops only coroutines started by this name with StartCoroutine(string).</summary>
        public void StopCoroutine(string methodName) => Stop(c => c.method == methodName);
        public void StopCoroutine(IEnumerator routine) => Stop(c => c.routine == routine);
        public void StopCoroutine(Coroutine routine) => Stop(c => c == routine);
        public void StopAllCoroutines() => Stop(c => true);

        void Stop(Predicate<Coroutine> match)
        {
            foreach (Coroutine c in StandIn.routines)
            {
                if (ReferenceEquals(c.owner, this) && match(c))
                {
                    c.done = true;
                }
            }
        }
    }

    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }

    public class AsyncOperation : YieldInstruction
    {
        public bool isDone { get; internal set; }
    }

    /// <summary>A running coroutine: a stack of enumerators and what the top one waits for.</summary>
    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal string method;
        internal IEnumerator routine;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal object wait;
        internal double until;
        internal int frame;
        internal bool done;

        internal bool Ready(bool endOfFrame)
        {
            if (done || (wait is WaitForEndOfFrame) != endOfFrame)
            {
                return false;
            }
            if (endOfFrame)
            {
                return true;
            }
            if (frame == StandIn.frame)
            {
                return false;
            }
            if (wait is WaitForSeconds)
            {
                return StandIn.time + StandIn.Epsilon >= until;
            }
            if (wait is Coroutine c)
            {
                return c.done;
            }
            // A yielded WWW is neither an AsyncOperation nor an IEnumerator here, so the coroutine
            // resumes on the next frame whether or not the download has finished; Unity waits
            // until the WWW is done.
            return !(wait is AsyncOperation op) || op.isDone;
        }

        internal void Step()
        {
            frame = StandIn.frame;
            while (!done)
            {
                IEnumerator e = stack.Peek();
                bool more;
                try
                {
                    more = e.MoveNext();
                }
                catch (Exception ex)
                {
                    Debug.LogException(ex);
                    done = true;
                    return;
                }
                if (!more)
                {
                    stack.Pop();
                    done |= stack.Count == 0;
                    continue;
                }
                wait = e.Current;
                if (wait is IEnumerator nested)
                {
                    stack.Push(nested);
                    continue;
                }
                if (wait is WaitForSeconds w)
                {
                    until = StandIn.time + w.seconds;
                }
                return;
            }
        }
    }
}
