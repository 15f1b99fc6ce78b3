// Stand-in for the Unity engine's coroutines: a Coroutine runs an IEnumerator on the frame loop;
// yielding null waits a frame, WaitForSeconds waits game time, WaitForEndOfFrame waits for the end of the
// frame, a nested IEnumerator or Coroutine runs to its end first, and a YieldInstruction such as WWW or
// AsyncOperation waits until it is done.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class YieldInstruction
    {
        // True once a coroutine waiting on this may go on.
        internal virtual bool Ready()
        {
            return true;
        }
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction
    {
    }

    public sealed class Coroutine : YieldInstruction
    {
        readonly MonoBehaviour owner;
        readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal string methodName;
        internal bool done;
        internal bool atEndOfFrame;
        float resumeAt;
        int yieldFrame;
        object waitingOn;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            this.owner = owner;
            stack.Push(routine);
        }

        internal override bool Ready()
        {
            if (done)
                return true;
            if (waitingOn is Coroutine c)
                return c.done;
            if (waitingOn is YieldInstruction y)
                return y.Ready();
            return Time.frameCount > yieldFrame && Time.time >= resumeAt;
        }

        internal void Stop()
        {
            done = true;
            stack.Clear();
            owner.coroutines.Remove(this);
        }

        // Runs the routine up to its next yield.
        internal void Advance()
        {
            atEndOfFrame = false;
            waitingOn = null;
            resumeAt = 0f;
            yieldFrame = Time.frameCount;
            while (!done)
            {
                if (stack.Count == 0)
                {
                    Stop();
                    return;
                }
                IEnumerator top = stack.Peek();
                bool more;
                try
                {
                    more = top.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    Stop();
                    return;
                }
                if (done)
                    return;
                if (!more)
                {
                    stack.Pop();
                    continue;
                }
                object yielded = top.Current;
                if (yielded is IEnumerator nested)
                {
                    stack.Push(nested);
                    continue;
                }
                if (yielded is WaitForSeconds wait)
                    resumeAt = Time.time + wait.seconds;
                else if (yielded is WaitForEndOfFrame)
                    atEndOfFrame = true;
                else if (yielded is YieldInstruction)
                    waitingOn = yielded;
                return;
            }
        }
    }
}
