// Stand-in for the Unity engine (not Unity's code): Animator keeps its parameters and the name of
// its current state; a trigger or Play moves it to the state of that name. Animation events are
// the host's part (sent with SendMessage). AudioSource plays a clip by keeping it.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Animator : Behaviour
    {
        internal readonly Dictionary<string, object> parameters = new Dictionary<string, object>();
        internal readonly HashSet<string> triggers = new HashSet<string>();
        public string state = "Idle";
        public float speed = 1f;
        public bool applyRootMotion;
        private float stateTime;

        public void SetTrigger(string name) { triggers.Add(name); Play(name); }
        public void ResetTrigger(string name) { triggers.Remove(name); }
        public bool IsTriggerSet(string name) { return triggers.Contains(name); }
        public void SetBool(string name, bool value) { parameters[name] = value; }
        public bool GetBool(string name) { object v; return parameters.TryGetValue(name, out v) && (bool)v; }
        public void SetFloat(string name, float value) { parameters[name] = value; }
        public float GetFloat(string name) { object v; return parameters.TryGetValue(name, out v) ? (float)v : 0f; }
        public void SetInteger(string name, int value) { parameters[name] = value; }
        public int GetInteger(string name) { object v; return parameters.TryGetValue(name, out v) ? (int)v : 0; }
        public void Play(string stateName) { Play(stateName, 0, 0f); }
        public void Play(string stateName, int layer) { Play(stateName, layer, 0f); }
        public void Play(string stateName, int layer, float normalizedTime) { state = stateName; stateTime = Time.time - normalizedTime; }
        public void CrossFade(string stateName, float duration) { Play(stateName); }
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layer) { return new AnimatorStateInfo(state, Time.time - stateTime); }
    }

    public struct AnimatorStateInfo
    {
        private readonly string name;
        public float normalizedTime { get; private set; }
        public float length { get { return 1f; } }
        public AnimatorStateInfo(string name, float time) { this.name = name; normalizedTime = time; }
        public bool IsName(string n) { return name == n; }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f;
        public float pitch = 1f;
        public bool mute;
        public bool loop;
        public bool playOnAwake = true;
        public bool isPlaying { get; private set; }
        public void Play() { isPlaying = clip != null; }
        public void Stop() { isPlaying = false; }
        public void Pause() { isPlaying = false; }
        public void PlayOneShot(AudioClip c) { clip = c; isPlaying = c != null; }
        public void PlayOneShot(AudioClip c, float volumeScale) { PlayOneShot(c); }
    }

    public class ParticleSystem : Component
    {
        public bool isPlaying { get; private set; }
        public bool loop;
        public void Play() { Play(true); }
        public void Play(bool withChildren) { isPlaying = true; }
        public void Stop() { isPlaying = false; }
        public void Stop(bool withChildren) { isPlaying = false; }
        public void Clear() { }
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        public Material material = new Material();
        public Material sharedMaterial { get { return material; } set { material = value; } }
        public int sortingOrder;
    }
    public class MeshRenderer : Renderer { }
    public class SkinnedMeshRenderer : Renderer { }
    public class SpriteRenderer : Renderer { public Sprite sprite; public Color color = Color.white; }
    public class TrailRenderer : Renderer { public float time = 1f; public void Clear() { } }
}
