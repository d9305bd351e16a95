// Stand-in for the Unity engine: coroutines and what they wait on, on simulated time.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour mOwner;
        internal readonly IEnumerator mRoutine;
        internal string mMethodName;
        internal bool mDone;
        internal bool mAtEndOfFrame;
        private readonly Stack<IEnumerator> mStack = new Stack<IEnumerator>();
        private object mWait;
        private int mResumeFrame;
        private float mResumeTime;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            mOwner = owner;
            mRoutine = routine;
            mStack.Push(routine);
        }

        internal void Stop()
        {
            mDone = true;
            mOwner.mCoroutines.Remove(this);
        }

        internal bool Ready()
        {
            switch (mWait)
            {
                case null: return Time.frameCount >= mResumeFrame;
                case WaitForSeconds _: return Time.time + 1e-4f >= mResumeTime;
                case Coroutine c: return c.mDone;
                case CustomYieldInstruction y: return !y.keepWaiting;
                case AsyncOperation op: return op.isDone;
                default: return Time.frameCount >= mResumeFrame;
            }
        }

        /// <summary>Runs the routine up to its next yield.</summary>
        internal void Step()
        {
            while (!mDone)
            {
                if (mOwner.mDestroyed) { Stop(); return; }
                IEnumerator top = mStack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch { Stop(); throw; }
                if (!more)
                {
                    mStack.Pop();
                    if (mStack.Count == 0) { Stop(); return; }
                    continue;
                }
                object y = top.Current;
                if (y is IEnumerator nested) { mStack.Push(nested); continue; }
                mWait = y;
                mResumeFrame = Time.frameCount + 1;
                if (y is WaitForSeconds w) mResumeTime = Time.time + w.mSeconds;
                if (y is WaitForEndOfFrame) { mAtEndOfFrame = true; mWait = null; mResumeFrame = Time.frameCount; }
                if (Ready() && !(y == null || y is WaitForEndOfFrame)) continue;
                return;
            }
        }
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float mSeconds;
        public WaitForSeconds(float seconds) { mSeconds = seconds; }
    }
    public sealed class WaitForEndOfFrame : YieldInstruction { }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current { get { return null; } }
        public bool MoveNext() { return keepWaiting; }
        public void Reset() { }
    }

    public class AsyncOperation : YieldInstruction
    {
        public bool isDone { get; internal set; }
        /// <summary>
        /// A handler added after Complete has run is never called here; Unity calls a handler added
        /// after completion right away.
        /// </summary>
        public event Action<AsyncOperation> completed;
        internal void Complete() { isDone = true; completed?.Invoke(this); }
    }
}
