// Stand-in for UnityEngine.MonoBehaviour (coroutines, Invoke), ScriptableObject and the yield instructions (WaitForSeconds, WaitForFixedUpdate, WaitForEndOfFrame, CustomYieldInstruction, AsyncOperation, Coroutine).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// Imitates MonoBehaviour scheduling by handing the work to EngineLoop. Coroutines are started
    /// there and tracked per owner in cos. Invoke and InvokeRepeating queue Invocation records, and
    /// cancelling one only marks it done. The yield instruction classes carry the wait data that
    /// the loop reads.
    /// </summary>
    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, on, started, inLive, bound;
        internal Action upd, fix, late;
        internal Msgs msgs;
        internal readonly List<Coroutine> cos = new List<Coroutine>();

        public bool useGUILayout { get; set; } = true;
        public static void print(object message) => Debug.Log(message);

        public Coroutine StartCoroutine(IEnumerator routine) => EngineLoop.StartCo(this, routine, null);
        public Coroutine StartCoroutine(string methodName) => StartCoroutine(methodName, null);
        public Coroutine StartCoroutine(string methodName, object value)
        {
            foreach (var m in Msgs.Named(GetType(), methodName))
            {
                int n = m.GetParameters().Length;
                if (n > 1 || !typeof(IEnumerator).IsAssignableFrom(m.ReturnType)) continue;
                return EngineLoop.StartCo(this, EngineLoop.Call(m, this, n == 0 ? null : new[] { value }) as IEnumerator, methodName);
            }
            Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
            return null;
        }
        public void StopCoroutine(IEnumerator routine) { foreach (var c in cos.ToArray()) if (c.root == routine) c.Stop(); }
        public void StopCoroutine(Coroutine routine) { if (routine != null && routine.owner == this) routine.Stop(); }
        public void StopCoroutine(string methodName) { foreach (var c in cos.ToArray()) if (c.method == methodName) c.Stop(); }
        public void StopAllCoroutines() { foreach (var c in cos.ToArray()) c.Stop(); }

        public void Invoke(string methodName, float time) => EngineLoop.invokes.Add(new Invocation { mb = this, name = methodName, at = Time.time + time });
        public void InvokeRepeating(string methodName, float time, float repeatRate) => EngineLoop.invokes.Add(new Invocation { mb = this, name = methodName, at = Time.time + time, rate = repeatRate });
        public void CancelInvoke() { foreach (var v in EngineLoop.invokes) if (v.mb == this) v.done = true; }
        public void CancelInvoke(string methodName) { foreach (var v in EngineLoop.invokes) if (v.mb == this && v.name == methodName) v.done = true; }
        public bool IsInvoking() => EngineLoop.invokes.Exists(v => v.mb == this && !v.done);
        public bool IsInvoking(string methodName) => EngineLoop.invokes.Exists(v => v.mb == this && !v.done && v.name == methodName);
    }

    internal sealed class Invocation
    {
        public MonoBehaviour mb;
        public string name;
        public double at;
        public float rate;
        public bool done;
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject => (T)CreateInstance(typeof(T));
        public static ScriptableObject CreateInstance(Type type) { var s = Create(type); s.Wake(); return s; }
        internal static ScriptableObject Create(Type type) => (ScriptableObject)Activator.CreateInstance(type, true);
        internal void Wake()
        {
            var m = Msgs.Of(GetType());
            EngineLoop.Call(m.Awake, this, null);
            EngineLoop.Call(m.OnEnable, this, null);
        }
    }

    public class YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal string method;
        internal IEnumerator root;
        internal readonly List<IEnumerator> stack = new List<IEnumerator>();
        internal bool done;
        internal int kind, frame;
        internal object wait;
        internal double until;
        internal long fixedN;
        internal void Stop() { done = true; owner?.cos.Remove(this); }
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class WaitForFixedUpdate : YieldInstruction { }
    public sealed class WaitForEndOfFrame : YieldInstruction { }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current => null;
        public bool MoveNext() => keepWaiting;
        public virtual void Reset() { }
    }

    public class WaitForSecondsRealtime : CustomYieldInstruction
    {
        double until = -1;
        public float waitTime { get; set; }
        public WaitForSecondsRealtime(float time) { waitTime = time; }
        public override bool keepWaiting
        {
            get
            {
                if (until < 0) until = Time.realtimeSinceStartup + waitTime;
                if (Time.realtimeSinceStartup < until) return true;
                until = -1;
                return false;
            }
        }
    }

    public class AsyncOperation : YieldInstruction
    {
        public bool isDone { get; internal set; }
        public float progress { get; internal set; }
        public bool allowSceneActivation { get; set; } = true;
        public int priority { get; set; }
    }
}
