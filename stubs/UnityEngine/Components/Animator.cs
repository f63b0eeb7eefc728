// Stand-in for UnityEngine.Animator and RuntimeAnimatorController: parameters and played states are kept and reported back.
using System.Collections.Generic;

namespace UnityEngine
{
    public class RuntimeAnimatorController : Object
    {
        public AnimationClip[] animationClips { get; set; } = new AnimationClip[0];
    }

    public class Animator : Behaviour
    {
        readonly Dictionary<string, object> p = new Dictionary<string, object>();
        RuntimeAnimatorController rac;

        public float speed { get; set; } = 1f;
        public bool applyRootMotion { get; set; }
        public RuntimeAnimatorController runtimeAnimatorController { get => rac ??= new RuntimeAnimatorController(); set => rac = value; }
        public string LastPlayed { get; private set; }

        T Get<T>(string n) => p.TryGetValue(n, out var v) && v is T t ? t : default;
        public void SetBool(string name, bool value) => p[name] = value;
        public bool GetBool(string name) => Get<bool>(name);
        public void SetFloat(string name, float value) => p[name] = value;
        public float GetFloat(string name) => Get<float>(name);
        public void SetInteger(string name, int value) => p[name] = value;
        public int GetInteger(string name) => Get<int>(name);
        public void SetTrigger(string name) => p[name] = true;
        public void ResetTrigger(string name) => p[name] = false;

        /// <summary>
        /// Play and CrossFade only record the state name in LastPlayed, and layer, time and
        /// duration are ignored. Unity moves its state machine to that state.
        /// </summary>
        public void Play(string stateName) => LastPlayed = stateName;
        public void Play(string stateName, int layer) => LastPlayed = stateName;
        public void Play(string stateName, int layer, float normalizedTime) => LastPlayed = stateName;
        public void CrossFade(string stateName, float transitionDuration) => LastPlayed = stateName;
        public void CrossFade(string stateName, float transitionDuration, int layer) => LastPlayed = stateName;
        public void CrossFade(string stateName, float transitionDuration, int layer, float normalizedTime) => LastPlayed = stateName;
        public void Rebind() => p.Clear();
        public void Stop() { }
    }
}
