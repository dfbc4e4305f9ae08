// Stand-in for Unity (UnityEngine, UnityEngine.Audio): audio keeps state only; nothing is heard. As the speaker's
// stand-in, an AudioSource prints a line naming each clip it starts to play.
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
        public bool isPlaying => startedAt >= 0f && clip != null && (loop || Time.unscaledTime - startedAt < clip.length) && isActiveAndEnabled;
        public void Play() { startedAt = Time.unscaledTime; Sound(clip); }
        public void Stop() => startedAt = -1f;
        public void PlayOneShot(AudioClip c) => Sound(c);
        public void PlayOneShot(AudioClip c, float volumeScale) => PlayOneShot(c);

        void Sound(AudioClip c)
        {
            if (c != null) Console.WriteLine($"sound  {name}: {c.name}");
        }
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
