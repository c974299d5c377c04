// Stand-in for Unity's MonoBehaviour, coroutines and yield instructions: scripts' messages are called by the player loop.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, onEnableCalled, started;
        internal List<Coroutine> coroutines = new List<Coroutine>();
        internal List<(string method, float time)> invokes = new List<(string, float)>();

        internal void ResetLifecycle()
        {
            awoken = onEnableCalled = started = false;
            coroutines = new List<Coroutine>();
            invokes = new List<(string, float)>();
        }

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            var coroutine = new Coroutine(this, routine);
            coroutines.Add(coroutine);
            coroutine.Advance();
            return coroutine;
        }

        public Coroutine StartCoroutine(string methodName) => StartCoroutine(methodName, null);

        public Coroutine StartCoroutine(string methodName, object value)
        {
            MethodInfo method = PlayerLoop.FindMethod(GetType(), methodName);
            var routine = (IEnumerator)method.Invoke(this, method.GetParameters().Length == 0 ? null : new[] { value });
            Coroutine coroutine = StartCoroutine(routine);
            coroutine.methodName = methodName;
            return coroutine;
        }

        public void StopCoroutine(IEnumerator routine) { if (routine != null) coroutines.Where(c => c.routine == routine).ToList().ForEach(c => c.Stop()); }
        public void StopCoroutine(Coroutine routine) => routine?.Stop();
        public void StopCoroutine(string methodName) => coroutines.Where(c => c.methodName == methodName).ToList().ForEach(c => c.Stop());
        public void StopAllCoroutines() => coroutines.ToList().ForEach(c => c.Stop());

        public void Invoke(string methodName, float time) => invokes.Add((methodName, Time.time + time));
        public void CancelInvoke() => invokes.Clear();
        public void CancelInvoke(string methodName) => invokes.RemoveAll(i => i.method == methodName);

        public static void print(object message) => Debug.Log(message);
    }

    public class YieldInstruction { }

    public class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public class AsyncOperation : YieldInstruction
    {
        public bool isDone { get; internal set; }
        public float progress => isDone ? 1f : 0f;
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour owner;
        internal readonly IEnumerator routine;
        internal string methodName;
        readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        object waitingFor;
        float resumeTime;
        internal bool done;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            this.owner = owner;
            this.routine = routine;
            stack.Push(routine);
        }

        internal void Stop()
        {
            done = true;
            owner.coroutines.Remove(this);
        }

        bool Waiting()
        {
            switch (waitingFor)
            {
                case WaitForSeconds _: return Time.time < resumeTime;
                case Coroutine c: return !c.done;
                case AsyncOperation op: return !op.isDone;
                default: return false;
            }
        }

        // Runs the routine until its next yield that must wait; called when started and once a frame after Update.
        internal void Advance()
        {
            if (done || Waiting()) return;
            try { Run(); }
            catch (Exception e) { Debug.LogException(e); Stop(); }
        }

        void Run()
        {
            while (stack.Count > 0)
            {
                IEnumerator top = stack.Peek();
                if (!top.MoveNext())
                {
                    stack.Pop();
                    continue;
                }
                if (done) return;
                waitingFor = top.Current;
                if (waitingFor is IEnumerator nested)
                {
                    stack.Push(nested);
                    continue;
                }
                if (waitingFor is WaitForSeconds w) resumeTime = Time.time + w.seconds;
                return;
            }
            Stop();
        }
    }
}
