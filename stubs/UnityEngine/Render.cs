// Stand-in for the Unity engine's animation, rendering and audio components (UnityEngine): they keep state only.
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class Sprite : Object { }

    public sealed class AudioClip : Object { }

    public sealed class AudioSource : Behaviour
    {
        /// <summary>
        /// Unlike Unity, where isPlaying turns false once the clip ends, it stays true here until
        /// Stop is called, and no sound is played.
        /// </summary>
        public bool isPlaying { get; private set; }
        public AudioClip lastOneShot { get; private set; }
        public void Play() { isPlaying = true; }
        public void Stop() { isPlaying = false; }
        public void PlayOneShot(AudioClip clip) { lastOneShot = clip; }
    }

    public sealed class Animator : Behaviour
    {
        readonly Dictionary<string, object> parameters = new Dictionary<string, object>();
        bool playback;
        public void SetInteger(string name, int value) { parameters[name] = value; }
        public void SetBool(string name, bool value) { parameters[name] = value; }
        public int GetInteger(string name) { return parameters.TryGetValue(name, out object v) ? (int)v : 0; }
        public void StartPlayback() { playback = true; }
        public void StopPlayback() { playback = false; }
        internal override Component Copy() { return new Animator(); }
    }

    public sealed class SpriteRenderer : Component
    {
        public Sprite sprite;
        public Color color = Color.white;
    }

    public sealed class TrailRenderer : Component
    {
        public Color startColor, endColor;
    }

    public sealed class ParticleSystem : Component
    {
        public Color startColor;
    }
}
