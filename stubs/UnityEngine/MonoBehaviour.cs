// Stand-in for the Unity engine (UnityEngine): MonoBehaviour scripts, coroutines and Invoke timers.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class YieldInstruction { }
    public sealed class WaitForSeconds : YieldInstruction
    {
        internal float Seconds;
        public WaitForSeconds(float Seconds) { this.Seconds = Seconds; }
    }
    public class AsyncOperation : YieldInstruction
    {
        internal string Level;
        public bool isDone { get; internal set; }
        public float progress { get; internal set; }
        public bool allowSceneActivation { get; set; }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour Owner;
        internal string Name;
        internal Stack<IEnumerator> Routines = new Stack<IEnumerator>();
        internal object Wait;
        internal double WaitUntil;
        internal int SteppedFrame = -1;
        internal bool Done;
        internal static List<Coroutine> Running = new List<Coroutine>();

        bool Ready()
        {
            if (Wait is WaitForSeconds) return Time.Now + 1e-5 >= WaitUntil;
            if (Wait is Coroutine) return ((Coroutine)Wait).Done;
            if (Wait is AsyncOperation) return ((AsyncOperation)Wait).isDone;
            return true;
        }
        internal void Finish() { Done = true; Running.Remove(this); }

        // Runs the coroutine until it yields something to wait for, or ends.
        internal void Advance()
        {
            SteppedFrame = Time.frameCount;
            while (!Done)
            {
                IEnumerator E = Routines.Peek();
                bool More;
                try { More = E.MoveNext(); }
                catch (Exception X) { Debug.LogException(X); Finish(); return; }
                if (Done) return;
                if (!More)
                {
                    Routines.Pop();
                    if (Routines.Count == 0)
                    {
                        Finish();
                        foreach (Coroutine C in Running.ToArray()) if (C.Wait == this && !C.Done) C.Advance();
                        return;
                    }
                    continue;
                }
                Wait = E.Current;
                if (Wait is IEnumerator) { Routines.Push((IEnumerator)Wait); continue; }
                if (Wait is WaitForSeconds) WaitUntil = Time.Now + ((WaitForSeconds)Wait).Seconds;
                return;
            }
        }

        internal static void Frame()
        {
            foreach (Coroutine C in Running.ToArray())
            {
                if (C.Done || C.SteppedFrame == Time.frameCount) continue;
                if (C.Owner.Destroyed) { C.Finish(); continue; }
                if (C.Ready()) C.Advance();
            }
        }
    }

    internal sealed class Invocation
    {
        internal MonoBehaviour Owner;
        internal string Name;
        internal double At;
        internal float Repeat;
        internal static List<Invocation> Pending = new List<Invocation>();

        internal static void Frame()
        {
            foreach (Invocation I in Pending.ToArray())
            {
                if (!Pending.Contains(I) || I.At > Time.Now + 1e-5) continue;
                if (I.Owner.Destroyed) { Pending.Remove(I); continue; }
                if (I.Repeat > 0f) I.At += I.Repeat; else Pending.Remove(I);
                Component.Dispatch(I.Owner, I.Name, null, false);
            }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool Awoken, Started;

        public static void print(object Message) { Debug.Log(Message); }

        public Coroutine StartCoroutine(IEnumerator Routine) { return Begin(Routine, null); }
        public Coroutine StartCoroutine(string MethodName) { return StartCoroutine(MethodName, null); }
        public Coroutine StartCoroutine(string MethodName, object Value)
        {
            MethodInfo M = FindMethod(GetType(), MethodName, Value != null);
            if (M == null) { Debug.LogError("Coroutine '" + MethodName + "' couldn't be started!"); return null; }
            IEnumerator Routine = (IEnumerator)M.Invoke(this, M.GetParameters().Length == 1 ? new object[] { Value } : null);
            return Begin(Routine, MethodName);
        }
        Coroutine Begin(IEnumerator Routine, string Name)
        {
            if (!gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
                return null;
            }
            Coroutine C = new Coroutine();
            C.Owner = this;
            C.Name = Name;
            C.Routines.Push(Routine);
            Coroutine.Running.Add(C);
            C.Advance();
            return C;
        }
        public void StopCoroutine(string MethodName)
        {
            foreach (Coroutine C in Coroutine.Running.ToArray()) if (C.Owner == this && C.Name == MethodName) C.Finish();
        }
        public void StopAllCoroutines()
        {
            foreach (Coroutine C in Coroutine.Running.ToArray()) if ((object)C.Owner == this) C.Finish();
        }

        public void Invoke(string MethodName, float Time) { InvokeRepeating(MethodName, Time, 0f); }
        public void InvokeRepeating(string MethodName, float Time, float RepeatRate)
        {
            if (FindMethod(GetType(), MethodName, false) == null)
            {
                Debug.LogError("Trying to Invoke method: " + GetType().Name + "." + MethodName + " couldn't be called.");
                return;
            }
            Invocation I = new Invocation();
            I.Owner = this;
            I.Name = MethodName;
            I.At = UnityEngine.Time.Now + Time;
            I.Repeat = RepeatRate;
            Invocation.Pending.Add(I);
        }
        public void CancelInvoke() { Invocation.Pending.RemoveAll(I => (object)I.Owner == this); }
        public void CancelInvoke(string MethodName) { Invocation.Pending.RemoveAll(I => (object)I.Owner == this && I.Name == MethodName); }
    }
}
