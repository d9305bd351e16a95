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
                case WaitForSeconds _: case WaitForSecondsRealtime _: return Time.time + 1e-4f >= mResumeTime;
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
                if (y is WaitForSecondsRealtime wr) mResumeTime = Time.time + wr.waitTime;
                if (y is WaitForEndOfFrame) { mAtEndOfFrame = true; mWait = null; mResumeFrame = Time.frameCount; }
                if (Ready() && !(y == null || y is WaitForEndOfFrame || y is WaitForFixedUpdate)) continue;
                return;
            }
        }
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float mSeconds;
        public WaitForSeconds(float seconds) { mSeconds = seconds; }
    }
    public class WaitForSecondsRealtime : CustomYieldInstruction
    {
        public float waitTime { get; set; }
        private readonly float mEnd;
        public WaitForSecondsRealtime(float time) { waitTime = time; mEnd = Time.time + time; }
        public override bool keepWaiting { get { return Time.time + 1e-4f < mEnd; } }
    }
    public sealed class WaitForEndOfFrame : YieldInstruction { }
    public sealed class WaitForFixedUpdate : YieldInstruction { }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current { get { return null; } }
        public bool MoveNext() { return keepWaiting; }
        public void Reset() { }
    }
    public sealed class WaitUntil : CustomYieldInstruction
    {
        private readonly Func<bool> mPredicate;
        public WaitUntil(Func<bool> predicate) { mPredicate = predicate; }
        public override bool keepWaiting { get { return !mPredicate(); } }
    }
    public sealed class WaitWhile : CustomYieldInstruction
    {
        private readonly Func<bool> mPredicate;
        public WaitWhile(Func<bool> predicate) { mPredicate = predicate; }
        public override bool keepWaiting { get { return mPredicate(); } }
    }

    public class AsyncOperation : YieldInstruction
    {
        public bool isDone { get; internal set; }
        public float progress { get { return isDone ? 1f : 0f; } }
        public bool allowSceneActivation { get; set; } = true;
        public int priority { get; set; }
        public event Action<AsyncOperation> completed;
        internal void Complete() { isDone = true; completed?.Invoke(this); }
    }
}
