// Stand-in for the Unity engine's MonoBehaviour, coroutines and yield instructions.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public class AsyncOperation : YieldInstruction
    {
        internal bool done;
        public bool isDone { get { return done; } }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal MonoBehaviour owner;
        internal object waitFor;
        internal float resumeAt;
        internal int yieldFrame;
        internal bool done;

        // Runs the routine until its next yield; returns false once it has ended.
        internal bool Advance()
        {
            while (stack.Count > 0)
            {
                IEnumerator top = stack.Peek();
                if (!top.MoveNext()) { stack.Pop(); continue; }
                object y = top.Current;
                if (y is IEnumerator) { stack.Push((IEnumerator)y); continue; }
                waitFor = y;
                yieldFrame = Time.frameCount;
                if (y is WaitForSeconds) resumeAt = Time.time + ((WaitForSeconds)y).seconds;
                return true;
            }
            done = true;
            return false;
        }

        internal bool Ready()
        {
            if (Time.frameCount <= yieldFrame) return false;
            if (waitFor is WaitForSeconds) return Time.time >= resumeAt;
            if (waitFor is Coroutine) return ((Coroutine)waitFor).done;
            if (waitFor is AsyncOperation) return ((AsyncOperation)waitFor).isDone;
            return true;
        }
    }

    public class MonoBehaviour : Behaviour
    {
        [NonSerialized] internal bool awoken, started;
        [NonSerialized] internal readonly List<Coroutine> coroutines = new List<Coroutine>();
        [NonSerialized] internal readonly List<Host.Invocation> invokes = new List<Host.Invocation>();

        public MonoBehaviour() { }

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            var co = new Coroutine { owner = this };
            // Creating one with new gives no warning in this stub, unlike Unity, which logs one;
            // AddComponent builds components through this constructor.
            if (!gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + name + "' is inactive!");
                co.done = true;
                return co;
            }
            co.stack.Push(routine);
            try { if (co.Advance()) coroutines.Add(co); }
            catch (Exception e) { Debug.LogException(e); co.done = true; }
            return co;
        }
        public void StopAllCoroutines()
        {
            foreach (Coroutine co in coroutines) co.done = true;
            coroutines.Clear();
        }

        public void InvokeRepeating(string methodName, float time, float repeatRate) { invokes.Add(new Host.Invocation { method = methodName, at = Time.time + time, repeat = repeatRate }); }
    }
}
