// Stand-in for Unity's Animation, Animator, ParticleSystem and AudioSource: they keep their state (clip, time,
// playing) and finish after their clip's length of game time; nothing moves, shows or sounds.
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class AnimationClip : Object
    {
        public float length { get; set; } = 1f;
    }

    public sealed class AnimationState
    {
        internal float startTime;
        internal bool playing;

        public AnimationClip clip { get; internal set; }
        public string name { get; internal set; }
        public float length { get { return clip != null ? clip.length : 0f; } }
        public float speed { get; set; } = 1f;

        public float time
        {
            get { return playing ? (Time.time - startTime) * speed : 0f; }
            set { startTime = Time.time - (speed != 0f ? value / speed : 0f); }
        }

        public float normalizedTime
        {
            get { return length > 0f ? time / length : 1f; }
            set { time = value * length; }
        }

        internal bool Running { get { return playing && (speed == 0f || time < length); } }
    }

    public sealed class Animation : Behaviour
    {
        readonly Dictionary<string, AnimationState> states = new Dictionary<string, AnimationState>();
        AnimationClip m_Clip;

        // A blank component stands for one whose prefab gave it a clip: a default clip named after the object.
        public AnimationClip clip
        {
            get { return m_Clip ?? (m_Clip = new AnimationClip { name = gameObject != null ? gameObject.name : "clip" }); }
            set { m_Clip = value; if (value != null) State(value.name); }
        }

        public AnimationState this[string name] { get { return State(name); } }

        /// <summary>
        /// Any name gets a state here, made on first ask with a new clip of that name when it
        /// doesn't match the default clip; Unity's indexer gives null for a name that has no clip.
        /// </summary>
        AnimationState State(string name)
        {
            if (!states.TryGetValue(name ?? "", out AnimationState s))
            {
                AnimationClip c = clip.name == name ? clip : new AnimationClip { name = name ?? "" };
                s = new AnimationState { name = name, clip = c };
                states[name ?? ""] = s;
            }
            return s;
        }

        public bool isPlaying
        {
            get
            {
                foreach (AnimationState s in states.Values)
                {
                    if (s.Running) return true;
                }
                return false;
            }
        }

        public bool IsPlaying(string name) { return states.TryGetValue(name, out AnimationState s) && s.Running; }

        public bool Play() { return Play(clip.name); }

        /// <summary>
        /// This always returns true and plays even a name with no clip, where Unity's Play returns
        /// false when there is no clip to play.
        /// </summary>
        public bool Play(string animation)
        {
            foreach (AnimationState other in states.Values)
            {
                other.playing = false;
            }
            AnimationState s = State(animation);
            s.playing = true;
            s.startTime = Time.time;
            return true;
        }

        public void Stop()
        {
            foreach (AnimationState s in states.Values)
            {
                s.playing = false;
            }
        }

        public void Rewind()
        {
            foreach (AnimationState s in states.Values)
            {
                s.startTime = Time.time;
            }
        }
    }

    public struct AnimatorStateInfo
    {
        internal string m_Name;
        internal float m_NormalizedTime;

        public float normalizedTime { get { return m_NormalizedTime; } }
        public bool IsName(string name) { return m_Name == name; }
    }

    // States last one second of game time, then follow the controller's exit transitions.
    public sealed class Animator : Behaviour
    {
        string state = "";
        float stateStart;

        public RuntimeAnimatorController runtimeAnimatorController { get; set; }
        public float speed { get; set; } = 1f;

        public void Play(string stateName) { Play(stateName, -1, 0f); }

        public void Play(string stateName, int layer, float normalizedTime)
        {
            state = stateName;
            stateStart = Time.time - normalizedTime;
        }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            string next;
            if (runtimeAnimatorController != null && (Time.time - stateStart) * speed >= 1f && runtimeAnimatorController.Transitions.TryGetValue(state, out next))
            {
                Play(next, layerIndex, 0f);
            }
            return new AnimatorStateInfo { m_Name = state, m_NormalizedTime = (Time.time - stateStart) * speed };
        }
    }

    public enum ParticleSystemStopBehavior
    {
        StopEmittingAndClear,
        StopEmitting
    }

    public sealed class ParticleSystem : Component
    {
        float startTime = float.NegativeInfinity;
        bool playing;
        public EmissionModule emission { get; } = new EmissionModule(true);

        public void Play() { Play(true); }

        public void Play(bool withChildren)
        {
            playing = true;
            startTime = Time.time;
            if (withChildren)
            {
                foreach (ParticleSystem child in GetComponentsInChildren<ParticleSystem>())
                {
                    if (child != this) child.Play(false);
                }
            }
        }

        public void Stop(bool withChildren, ParticleSystemStopBehavior stopBehavior)
        {
            playing = false;
            if (withChildren)
            {
                foreach (ParticleSystem child in GetComponentsInChildren<ParticleSystem>())
                {
                    if (child != this) child.Stop(false, stopBehavior);
                }
            }
        }

        public struct EmissionModule
        {
            readonly bool[] m_Enabled;

            internal EmissionModule(bool on) { m_Enabled = new[] { on }; }

            public bool enabled
            {
                get { return m_Enabled == null || m_Enabled[0]; }
                set { if (m_Enabled != null) m_Enabled[0] = value; }
            }
        }
    }

    public sealed class AudioSource : Behaviour
    {
        float startTime = float.NegativeInfinity;
        bool playing;

        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1f;
        public bool mute { get; set; }
        public bool loop { get; set; }
        public float maxDistance { get; set; } = 500f;

        public bool isPlaying { get { return playing && clip != null && isActiveAndEnabled && (loop || Time.time - startTime < clip.length); } }

        public void Play()
        {
            playing = true;
            startTime = Time.time;
        }

        public void Stop() { playing = false; }
    }
}
