// Stand-in for the Unity engine (not Unity's code): Animator keeps its parameters and the name of
// its current state; a trigger or Play moves it to the state of that name. Animation events are
// the host's part (sent with SendMessage). AudioSource keeps its clip.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Animator : Behaviour
    {
        internal readonly Dictionary<string, object> parameters = new Dictionary<string, object>();
        public string state = "Idle";
        private float stateTime;

        public void SetTrigger(string name) { Play(name); }
        public void SetFloat(string name, float value) { parameters[name] = value; }
        public float GetFloat(string name) { object v; return parameters.TryGetValue(name, out v) ? (float)v : 0f; }
        public void Play(string stateName) { state = stateName; stateTime = Time.time; }
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layer) { return new AnimatorStateInfo(state, Time.time - stateTime); }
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
