// Stand-in for the Unity engine: audio. Clips are blank placeholders with a name and a length;
// standing in for the speakers, each sound that starts writes "sound: <clip name>".
using System;

namespace UnityEngine
{
    public class AudioClip : Object
    {
        public float length;

        public AudioClip(string name, float length)
        {
            this.name = name;
            this.length = length;
        }
    }

    public enum AudioRolloffMode { Logarithmic, Linear, Custom }

    public static class AudioListener
    {
        public static float volume { get; set; } = 1;
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1;
        public float pitch = 1;
        public bool loop;
        public float spatialBlend;
        public AudioRolloffMode rolloffMode;
        public float minDistance = 1;
        public float maxDistance = 500;
        [NonSerialized] double startedAt = double.NaN, delayedUntil = double.NaN;

        public bool isPlaying => !double.IsNaN(startedAt) && (loop || clip == null ||
            Engine.realtime - startedAt < clip.length / Math.Max(Math.Abs(pitch), 0.01f));

        public void Play()
        {
            delayedUntil = double.NaN;
            Start();
        }

        public void PlayDelayed(float delay)
        {
            startedAt = double.NaN;
            delayedUntil = Engine.realtime + delay;
        }

        public void Stop() => startedAt = delayedUntil = double.NaN;

        void Start()
        {
            startedAt = Engine.realtime;
            if (clip != null) Console.WriteLine("sound: " + clip.name);
        }

        internal void Tick()
        {
            if (!double.IsNaN(delayedUntil) && Engine.realtime >= delayedUntil - 1e-6)
            {
                delayedUntil = double.NaN;
                Start();
            }
        }

        /// <summary>
        /// Only writes the clip name. The position is ignored, and unlike Unity, no temporary game
        /// object with an AudioSource is created.
        /// </summary>
        public static void PlayClipAtPoint(AudioClip clip, Vector3 position)
        {
            if (clip != null) Console.WriteLine("sound: " + clip.name);
        }
    }
}

namespace UnityEngine.Audio
{
    /// <summary>The namespace the scripts import; nothing in it is used.</summary>
    public class AudioMixer : Object { }
}
