// Stand-in for the Unity engine (no renderer, physics, sound or scene files): Animation, Animator, AnimationCurve.
// Nothing is animated: an Animation plays its clip on the clock only, an Animator keeps its parameters, and a curve
// is evaluated from its keys.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class AnimationClip : Object
    {
        public float length { get; set; }
        public bool legacy { get; set; } = true;
    }

    public sealed class Animation : Behaviour
    {
        float m_StartTime = float.NegativeInfinity;

        public AnimationClip clip { get; set; }

        /// <summary>True while the default clip runs its length after Play.</summary>
        public bool isPlaying { get { return clip != null && Time.time - m_StartTime < clip.length; } }

        /// <summary>Plays the default clip; false when there is none, as in Unity.</summary>
        public bool Play()
        {
            if (clip == null)
                return false;
            m_StartTime = Time.time;
            return true;
        }

        public void Stop() { m_StartTime = float.NegativeInfinity; }
    }

    public class RuntimeAnimatorController : Object { }

    public sealed class Animator : Behaviour
    {
        readonly Dictionary<string, float> m_Floats = new Dictionary<string, float>();
        readonly Dictionary<string, bool> m_Bools = new Dictionary<string, bool>();
        readonly Dictionary<string, int> m_Ints = new Dictionary<string, int>();

        public float speed { get; set; } = 1f;
        public RuntimeAnimatorController runtimeAnimatorController { get; set; }

        public float GetFloat(string name)
        {
            float v;
            return m_Floats.TryGetValue(name, out v) ? v : 0f;
        }

        public void SetFloat(string name, float value) { m_Floats[name] = value; }

        public bool GetBool(string name)
        {
            bool v;
            return m_Bools.TryGetValue(name, out v) && v;
        }

        public void SetBool(string name, bool value) { m_Bools[name] = value; }

        public int GetInteger(string name)
        {
            int v;
            return m_Ints.TryGetValue(name, out v) ? v : 0;
        }

        public void SetInteger(string name, int value) { m_Ints[name] = value; }
    }

    public struct Keyframe
    {
        public Keyframe(float time, float value)
        {
            this.time = time;
            this.value = value;
        }

        public float time { get; set; }
        public float value { get; set; }
    }

    [Serializable]
    public class AnimationCurve
    {
        Keyframe[] m_Keys;

        public AnimationCurve() : this(new Keyframe[0]) { }

        public AnimationCurve(params Keyframe[] keys) { this.keys = keys; }

        public Keyframe[] keys
        {
            get { return (Keyframe[])m_Keys.Clone(); }
            set
            {
                m_Keys = value != null ? (Keyframe[])value.Clone() : new Keyframe[0];
                Array.Sort(m_Keys, (a, b) => a.time.CompareTo(b.time));
            }
        }

        public int length { get { return m_Keys.Length; } }

        /// <summary>The value at the time: held before the first and after the last key, linear between keys.</summary>
        public float Evaluate(float time)
        {
            if (m_Keys.Length == 0)
                return 0f;
            if (time <= m_Keys[0].time)
                return m_Keys[0].value;
            for (int i = 1; i < m_Keys.Length; i++)
            {
                Keyframe a = m_Keys[i - 1];
                Keyframe b = m_Keys[i];
                if (time <= b.time)
                {
                    float span = b.time - a.time;
                    return span > 0f ? a.value + (b.value - a.value) * (time - a.time) / span : b.value;
                }
            }
            return m_Keys[m_Keys.Length - 1].value;
        }

        public static AnimationCurve Linear(float timeStart, float valueStart, float timeEnd, float valueEnd)
        {
            return new AnimationCurve(new Keyframe(timeStart, valueStart), new Keyframe(timeEnd, valueEnd));
        }
    }
}
