// Stand-in for the Unity engine's Coroutine (UnityEngine): a running IEnumerator stepped by the player loop, working.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour owner;
        internal bool done;
        private readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        private object waitingFor;
        private double resumeAt;
        private int yieldFrame;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            this.owner = owner;
            stack.Push(routine);
        }

        internal bool Ready(bool endOfFrame)
        {
            if (done || owner.isDestroyed)
            {
                return false;
            }
            if (endOfFrame)
            {
                return waitingFor is WaitForEndOfFrame && Time.frameCount >= yieldFrame;
            }
            if (Time.frameCount <= yieldFrame)
            {
                return false;
            }
            switch (waitingFor)
            {
                case WaitForEndOfFrame _:
                    return false;
                case WaitForSeconds _:
                    return Time.now >= resumeAt;
                case Coroutine other:
                    return other.done;
                case AsyncOperation operation:
                    return operation.isDone;
                default:
                    // Any other value, WaitForFixedUpdate included, resumes after the next frame's
                    // Update, whereas Unity resumes WaitForFixedUpdate after the physics step.
                    return true;
            }
        }

        internal void Step()
        {
            while (!done)
            {
                IEnumerator top = stack.Peek();
                bool more;
                try
                {
                    more = top.MoveNext();
                }
                catch (Exception e)
                {
                    done = true;
                    Debug.LogException(e);
                    return;
                }
                if (!more)
                {
                    stack.Pop();
                    done = stack.Count == 0;
                    continue;
                }
                object current = top.Current;
                if (current is IEnumerator nested)
                {
                    stack.Push(nested);
                    continue;
                }
                waitingFor = current;
                yieldFrame = Time.frameCount + (current is WaitForEndOfFrame && Engine.inEndOfFrame ? 1 : 0);
                if (current is WaitForSeconds wait)
                {
                    resumeAt = Time.now + wait.seconds;
                }
                return;
            }
        }
    }
}
