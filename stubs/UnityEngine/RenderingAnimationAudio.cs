// Stand-in for Unity's Animator, AudioSource and AudioClip: nothing is animated or heard; the Animator keeps its parameters
// and the AudioSource its settings and whether it was told to play, so the host and tests can read them.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Animator : Behaviour
    {
        Dictionary<string, bool> bools = new Dictionary<string, bool>();
        Dictionary<string, float> floats = new Dictionary<string, float>();

        public void SetBool(string name, bool value) { bools[name] = value; }
        public bool GetBool(string name) { bool b; return bools.TryGetValue(name, out b) && b; }
        public void SetFloat(string name, float value) { floats[name] = value; }
        public float GetFloat(string name) { float f; return floats.TryGetValue(name, out f) ? f : 0f; }
    }

    public class AudioClip : Object
    {
        AudioClip() { }
    }

    public class AudioSource : Behaviour
    {
        float vol = 1f;
        public AudioClip clip { get; set; }
        public float maxDistance { get; set; } = 500f;
        public float volume { get { return vol; } set { vol = value < 0 ? 0 : value > 1 ? 1 : value; } }
        public bool isPlaying { get; private set; }
        // Names of the clips this source was told to play, in order (what a listener would have heard).
        public readonly List<string> plays = new List<string>();

        public void Play() { Record(clip); }
        public void PlayOneShot(AudioClip clip) { Record(clip); }
        void Record(AudioClip c) { if (c != null) { isPlaying = true; plays.Add(c.name); } }
    }
}
