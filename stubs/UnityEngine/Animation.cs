// Stand-in for the Unity engine (not Unity's code): Animator keeps its parameters and the name of
// its current state; a trigger or Play moves it to the state of that name. A state's clip, as the
// prefab text gives it (states+=(name=, length=, loop=, events+=(functionName=, time=))), sends its
// events to the object with SendMessage as it plays: once a play, or each loop. AudioSource keeps
// its clip.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Animator : Behaviour
    {
        internal readonly Dictionary<string, object> parameters = new Dictionary<string, object>();
        public string state = "Idle";
        public List<AnimatorState> states = new List<AnimatorState>();
        private float stateTime;
        /// <summary>The state's time at the last step; events after it and up to now are sent.</summary>
        private float stepped = -1;

        public void SetTrigger(string name) { Play(name); }
        public void SetFloat(string name, float value) { parameters[name] = value; }
        public float GetFloat(string name) { object v; return parameters.TryGetValue(name, out v) ? (float)v : 0f; }
        public void Play(string stateName) { state = stateName; stateTime = Time.time; stepped = -1; }
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layer)
        {
            return new AnimatorStateInfo(state, (Time.time - stateTime) / (Clip != null ? Clip.length : 1f));
        }

        /// <summary>The current state's clip, if the prefab gives one.</summary>
        private AnimatorState Clip { get { return states.Find(x => x.name == state); } }

        internal void Step()
        {
            AnimatorState s = Clip;
            float before = stepped, now = stepped = Time.time - stateTime;
            if (s == null) return;
            foreach (AnimationEvent e in s.events)
                if (s.loop ? Plays(now, e.time, s.length) > Plays(before, e.time, s.length) : before < e.time && e.time <= now)
                    gameObject.SendMessage(e.functionName, SendMessageOptions.DontRequireReceiver);
        }

        /// <summary>How often a looping state has passed that time of its clip by then.</summary>
        private static int Plays(float at, float time, float length) { return at < time ? 0 : (int)((at - time) / length) + 1; }
    }

    [Serializable]
    public class AnimatorState
    {
        public string name;
        public float length = 1;
        public bool loop;
        public List<AnimationEvent> events = new List<AnimationEvent>();
    }

    [Serializable]
    public class AnimationEvent
    {
        public string functionName;
        public float time;
    }

    public struct AnimatorStateInfo
    {
        private readonly string name;
        public float normalizedTime { get; private set; }
        public AnimatorStateInfo(string name, float time) { this.name = name; normalizedTime = time; }
        public bool IsName(string n) { return name == n; }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool mute;
        public void Play() { }
    }

    public class ParticleSystem : Component
    {
        public void Play(bool withChildren) { }
    }

    public class Renderer : Component
    {
        public Material material = new Material();
    }
    public class SkinnedMeshRenderer : Renderer { }
}
