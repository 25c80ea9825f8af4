// Stand-in for the Unity engine's legacy animation, written for this project. A clip plays for its length, measured
// with Time.time; curves on Transform localPosition/localScale/localEulerAngles are applied each frame. A prefab gives
// its clips as clipLengths="name:seconds[:WrapMode[:property=value]],...", the property (e.g. localEulerAngles.z) held at
// that value while the clip plays and after. A clip the component does not know plays for 0.2 s.
using System;
using System.Collections.Generic;
using System.Globalization;

namespace UnityEngine
{
    public enum WrapMode { Default = 0, Once = 1, Loop = 2 }

    public struct Keyframe
    {
        public float time;
        public float value;
        public Keyframe(float time, float value) { this.time = time; this.value = value; }
    }

    public class AnimationCurve
    {
        Keyframe[] m_keys;

        public AnimationCurve(params Keyframe[] keys)
        {
            m_keys = (Keyframe[])(keys ?? Array.Empty<Keyframe>()).Clone();
            Array.Sort(m_keys, (a, b) => a.time.CompareTo(b.time));
        }

        public Keyframe[] keys { get { return (Keyframe[])m_keys.Clone(); } }

        public static AnimationCurve Linear(float timeStart, float valueStart, float timeEnd, float valueEnd)
        {
            return new AnimationCurve(new Keyframe(timeStart, valueStart), new Keyframe(timeEnd, valueEnd));
        }

        internal float Evaluate(float t)
        {
            if (m_keys.Length == 0) return 0f;
            if (t <= m_keys[0].time) return m_keys[0].value;
            for (int i = 1; i < m_keys.Length; i++)
            {
                Keyframe a = m_keys[i - 1], b = m_keys[i];
                if (t < b.time) return a.value + (b.value - a.value) * (t - a.time) / (b.time - a.time);
            }
            return m_keys[m_keys.Length - 1].value;
        }
    }

    public class AnimationClip : Object
    {
        internal sealed class Binding { public string path, property; public Type type; public AnimationCurve curve; }
        internal readonly List<Binding> m_bindings = new List<Binding>();
        internal float m_declaredLength;

        public bool legacy;
        public WrapMode wrapMode;

        public float length
        {
            get
            {
                if (m_bindings.Count == 0) return m_declaredLength;
                float end = 0f;
                foreach (Binding b in m_bindings)
                {
                    Keyframe[] k = b.curve.keys;
                    if (k.Length > 0) end = Math.Max(end, k[k.Length - 1].time);
                }
                return end;
            }
        }

        public void ClearCurves() { m_bindings.Clear(); }

        public void SetCurve(string relativePath, Type type, string propertyName, AnimationCurve curve)
        {
            m_bindings.RemoveAll(b => b.path == relativePath && b.type == type && b.property == propertyName);
            if (curve != null) m_bindings.Add(new Binding { path = relativePath ?? "", type = type, property = propertyName, curve = curve });
        }
    }

    public class Animation : Behaviour
    {
        sealed class State { public AnimationClip clip; public float start; }

        public WrapMode wrapMode;
        public string clipLengths;

        Dictionary<string, AnimationClip> m_clips;
        [NonSerialized] Dictionary<string, State> m_states;
        [NonSerialized] int m_ownerId;

        // A clone (or a fresh component) gets its own clip table and no playing state.
        Dictionary<string, AnimationClip> Clips()
        {
            if (m_ownerId != GetInstanceID())
            {
                m_clips = m_clips == null ? new Dictionary<string, AnimationClip>() : new Dictionary<string, AnimationClip>(m_clips);
                m_states = new Dictionary<string, State>();
                m_ownerId = GetInstanceID();
                foreach (string item in (clipLengths ?? "").Split(',', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries))
                {
                    string[] p = item.Split(':');
                    if (p.Length < 2 || m_clips.ContainsKey(p[0])) continue;
                    var clip = new AnimationClip { name = p[0], legacy = true };
                    clip.m_declaredLength = float.Parse(p[1], CultureInfo.InvariantCulture);
                    if (p.Length > 2) clip.wrapMode = Enum.Parse<WrapMode>(p[2], true);
                    if (p.Length > 3) clip.SetCurve("", typeof(Transform), p[3].Split('=')[0], new AnimationCurve(new Keyframe(clip.m_declaredLength, float.Parse(p[3].Split('=')[1], CultureInfo.InvariantCulture))));
                    m_clips[p[0]] = clip;
                }
            }
            return m_clips;
        }

        bool Loops(AnimationClip clip) { return (clip.wrapMode != WrapMode.Default ? clip.wrapMode : wrapMode) == WrapMode.Loop; }
        bool Running(State s) { return Loops(s.clip) || Time.time < s.start + s.clip.length; }

        public bool Play(string animation)
        {
            if (!Clips().TryGetValue(animation, out AnimationClip clip))
                clip = new AnimationClip { name = animation, legacy = true, m_declaredLength = 0.2f };
            if (!clip.legacy)
            {
                Debug.LogError("The AnimationClip '" + animation + "' used by the Animation component '" + name + "' must be marked as Legacy.");
                return false;
            }
            // Playing a clip stops the others; a clip already running goes on without rewinding.
            bool running = m_states.TryGetValue(animation, out State s) && Running(s);
            foreach (string other in new List<string>(m_states.Keys)) if (other != animation) m_states.Remove(other);
            if (!running) m_states[animation] = new State { clip = clip, start = Time.time };
            return true;
        }

        public void Stop() { Clips(); m_states.Clear(); }
        public void Stop(string name) { Clips(); m_states.Remove(name); }

        public bool IsPlaying(string name) { Clips(); return m_states.TryGetValue(name, out State s) && Running(s); }

        public bool isPlaying
        {
            get
            {
                Clips();
                foreach (State s in m_states.Values) if (Running(s)) return true;
                return false;
            }
        }

        public AnimationClip GetClip(string name) { return Clips().TryGetValue(name, out AnimationClip c) ? c : null; }

        public void AddClip(AnimationClip clip, string newName) { Clips()[newName] = clip; }

        void Update()
        {
            Clips();
            foreach (KeyValuePair<string, State> kv in new List<KeyValuePair<string, State>>(m_states))
            {
                State s = kv.Value;
                float len = s.clip.length, t = Time.time - s.start;
                bool done = !Loops(s.clip) && t >= len;
                if (Loops(s.clip) && len > 0f) t %= len;
                Sample(s.clip, done ? len : t);
                if (done) m_states.Remove(kv.Key);
            }
        }

        void Sample(AnimationClip clip, float t)
        {
            foreach (AnimationClip.Binding b in clip.m_bindings)
            {
                if (b.type != typeof(Transform)) continue;
                Transform target = b.path.Length == 0 ? transform : transform.Find(b.path);
                int dot = b.property.LastIndexOf('.');
                if (target == null || dot < 0 || dot + 2 != b.property.Length) continue;
                int axis = b.property[dot + 1] - 'x';
                string head = b.property.Substring(0, dot);
                float v = b.curve.Evaluate(t);
                if (axis < 0 || axis > 2) continue;
                if (head == "localPosition") target.localPosition = With(target.localPosition, axis, v);
                else if (head == "localScale") target.localScale = With(target.localScale, axis, v);
                else if (head == "localEulerAngles") target.localEulerAngles = With(target.localEulerAngles, axis, v);
            }
        }

        static Vector3 With(Vector3 p, int axis, float v)
        {
            if (axis == 0) p.x = v; else if (axis == 1) p.y = v; else p.z = v;
            return p;
        }
    }
}
