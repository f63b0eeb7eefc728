// Stand-in for UnityEngine.Animation (legacy), AnimationState, AnimationClip and WrapMode: states keep time on Time.time.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum WrapMode { Default = 0, Once = 1, Clamp = 1, Loop = 2, PingPong = 4, ClampForever = 8 }

    public class AnimationClip : Object
    {
        public float length { get; set; }
        public WrapMode wrapMode { get; set; }
    }

    public class AnimationState
    {
        float t0, baseT, spd = 1f;
        bool on;

        public string name { get; set; }
        public AnimationClip clip { get; internal set; }
        public float weight { get; set; } = 1f;
        public WrapMode wrapMode { get; set; }
        public float length => clip != null ? clip.length : 0f;
        public float speed { get => spd; set { Rebase(); spd = value; } }
        public float time { get => on ? baseT + (Time.time - t0) * spd : baseT; set { baseT = value; t0 = Time.time; } }
        public float normalizedTime { get => length > 0f ? time / length : 0f; set => time = value * length; }
        public bool enabled { get => on; set { if (value != on) { Rebase(); on = value; } } }
        void Rebase() { baseT = time; t0 = Time.time; }
        internal bool Running => on && (wrapMode == WrapMode.Loop || wrapMode == WrapMode.PingPong || wrapMode == WrapMode.ClampForever || (spd >= 0f ? time <= length : time >= 0f));
    }

    public class Animation : Behaviour
    {
        readonly Dictionary<string, AnimationState> states = new Dictionary<string, AnimationState>();

        public AnimationClip clip { get; set; }
        public bool playAutomatically { get; set; } = true;
        public WrapMode wrapMode { get; set; }

        public AnimationState this[string name]
        {
            get
            {
                if (name != null && !states.ContainsKey(name) && clip != null && clip.name == name) AddClip(clip, name);
                return name != null && states.TryGetValue(name, out var s) ? s : null;
            }
        }

        public void AddClip(AnimationClip clip, string newName) =>
            states[newName] = new AnimationState { name = newName, clip = clip, wrapMode = clip != null && clip.wrapMode != WrapMode.Default ? clip.wrapMode : wrapMode };
        public AnimationClip GetClip(string name) => this[name]?.clip;

        public bool isPlaying { get { foreach (var s in states.Values) if (s.Running) return true; return false; } }
        public bool IsPlaying(string name) => this[name]?.Running == true;

        public bool Play() => clip != null && Play(clip.name);
        public bool Play(string animation)
        {
            var s = this[animation];
            if (s == null) return false;
            foreach (var o in states.Values) if (o != s) { o.enabled = false; o.time = 0f; }
            if (!s.Running) { s.enabled = false; s.time = 0f; }
            s.enabled = true;
            return true;
        }
        /// <summary>
        /// Here CrossFade only calls Play: it starts the state at once with no blend, and
        /// fadeLength is ignored. Unity fades the other states out over the fade time.
        /// </summary>
        public void CrossFade(string animation) => Play(animation);
        public void CrossFade(string animation, float fadeLength) => Play(animation);
        public void Stop() { foreach (var s in states.Values) { s.enabled = false; s.time = 0f; } }
        public void Stop(string name) { var s = this[name]; if (s != null) { s.enabled = false; s.time = 0f; } }
        public void Rewind() { foreach (var s in states.Values) s.time = 0f; }
        public void Rewind(string name) { var s = this[name]; if (s != null) s.time = 0f; }
        /// <summary>
        /// Sample does nothing in this stub. Unity applies the current state times to the animated
        /// object at once.
        /// </summary>
        public void Sample() { }
    }
}
