// Stand-in for Unity (UnityEngine, UnityEngine.Audio): audio keeps state only; nothing is heard.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    // A blank placeholder clip, named by its asset path.
    public class AudioClip : Object
    {
        public float length = 1f;
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool loop;
        [NonSerialized] float startedAt = -1f;
        [NonSerialized] public AudioClip lastOneShot;
        public bool isPlaying => startedAt >= 0f && clip != null && (loop || Time.unscaledTime - startedAt < clip.length) && isActiveAndEnabled;
        public void Play() => startedAt = Time.unscaledTime;
        public void Stop() => startedAt = -1f;
        public void PlayOneShot(AudioClip c) => lastOneShot = c;
        public void PlayOneShot(AudioClip c, float volumeScale) => lastOneShot = c;
    }

    public class AudioListener : Behaviour { }
}

namespace UnityEngine.Audio
{

    public class AudioMixer : Object
    {
        readonly Dictionary<string, float> values = new Dictionary<string, float>();
        public bool SetFloat(string name, float value) { values[name] = value; return true; }
        public bool GetFloat(string name, out float value) => values.TryGetValue(name, out value);
    }
}
