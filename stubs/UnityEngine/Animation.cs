// Stand-in for the Unity engine: animation. An animator holds parameters and plays the clips the
// host gives it; each clip's events call the scripts' methods at their time.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class AnimationEvent
    {
        public float time;
        public string functionName;
        public int intParameter;
        public float floatParameter;
        public string stringParameter;
    }

    public class AnimationClip : Object
    {
        public float length;
        public List<AnimationEvent> events = new List<AnimationEvent>();

        public AnimationClip(string name, float length, params AnimationEvent[] events)
        {
            this.name = name;
            this.length = length;
            this.events.AddRange(events);
        }
    }

    public struct AnimatorStateInfo
    {
        internal string state;
        /// <summary>
        /// Compares with the clip name only, so a name qualified with its layer gives false, unlike
        /// Unity, which also accepts the full path that includes the layer name.
        /// </summary>
        public bool IsName(string name) => state == name;
    }

    public class Animator : Behaviour
    {
        /// <summary>The asset: the clip played on start, clips played once by a trigger, clips
        /// looped while a float parameter is not zero.</summary>
        public AnimationClip entryClip;
        public Dictionary<string, AnimationClip> triggerClips = new Dictionary<string, AnimationClip>();
        public Dictionary<string, AnimationClip> floatClips = new Dictionary<string, AnimationClip>();
        /// <summary>Clips looped while a bool parameter is true, ahead of the float ones.</summary>
        public Dictionary<string, AnimationClip> boolClips = new Dictionary<string, AnimationClip>();

        [NonSerialized] readonly Dictionary<string, object> parameters = new Dictionary<string, object>();
        [NonSerialized] readonly HashSet<string> triggers = new HashSet<string>();
        [NonSerialized] AnimationClip current;
        [NonSerialized] float clipTime;
        [NonSerialized] bool looping, playedEntry;

        public void SetFloat(string name, float value) => parameters[name] = value;
        /// <summary>
        /// A parameter that was never set reads as 0 with no warning, and the Set methods create
        /// any name, unlike Unity, which warns that the parameter does not exist.
        /// </summary>
        public float GetFloat(string name) => parameters.TryGetValue(name, out var v) && v is float f ? f : 0;
        public void SetInteger(string name, int value) => parameters[name] = value;
        public int GetInteger(string name) => parameters.TryGetValue(name, out var v) && v is int i ? i : 0;
        public void SetBool(string name, bool value) => parameters[name] = value;
        public bool GetBool(string name) => parameters.TryGetValue(name, out var v) && v is bool b && b;
        public void SetTrigger(string name) => triggers.Add(name);
        public void ResetTrigger(string name) => triggers.Remove(name);

        /// <summary>
        /// layerIndex is ignored here, while Unity returns the state of the given layer.
        /// </summary>
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) =>
            new AnimatorStateInfo { state = current?.name ?? "" };

        internal override void OnEnabledChanged()
        {
            if (enabled) playedEntry = false;
        }

        void Play(AnimationClip clip, bool loop)
        {
            current = clip;
            clipTime = 0;
            looping = loop;
        }

        internal void Tick(float dt)
        {
            if (!enabled || destroyed) return;
            if (!playedEntry)
            {
                playedEntry = true;
                if (entryClip != null) Play(entryClip, false);
            }
            foreach (var t in triggers.ToList())
            {
                if (!triggerClips.TryGetValue(t, out var clip)) continue;
                triggers.Remove(t);
                Play(clip, false);
            }
            if (current == null || looping)
            {
                var loop = boolClips.FirstOrDefault(p => GetBool(p.Key)).Value ?? floatClips.FirstOrDefault(p => GetFloat(p.Key) != 0).Value;
                if (loop == null) current = null;
                else if (current != loop) Play(loop, true);
            }
            if (current == null) return;
            var clipNow = current;
            float from = clipTime, to = clipTime + dt;
            if (to < clipNow.length)
            {
                Fire(clipNow, from, to, false);
                clipTime = to;
                return;
            }
            Fire(clipNow, from, clipNow.length, true);
            if (current != clipNow) return;
            if (looping)
            {
                clipTime = clipNow.length > 0 ? (to - clipNow.length) % clipNow.length : 0;
                Fire(clipNow, 0, clipTime, false);
            }
            else current = null;
        }

        void Fire(AnimationClip clip, float from, float to, bool includeEnd)
        {
            foreach (var e in clip.events.OrderBy(e => e.time).ToList())
                if (e.time >= from && (e.time < to || (includeEnd && e.time <= to)) && !destroyed && current == clip)
                    gameObject.SendMessage(e.functionName, e);
        }
    }

    /// <summary>The legacy animation component: it plays its default clip or one of its clips by
    /// name, and records what it played.</summary>
    public class Animation : Behaviour
    {
        public AnimationClip clip;
        public List<AnimationClip> clips = new List<AnimationClip>();
        [NonSerialized] public string lastPlayed;
        [NonSerialized] public int playCount;

        public void AddClip(AnimationClip clip, string newName) =>
            clips.Add(clip.name == newName ? clip : new AnimationClip(newName, clip.length, clip.events.ToArray()));

        public bool Play() => Play(clip != null ? clip.name : "");

        /// <summary>
        /// Only records the name and a count: nothing animates and the clip's events never fire,
        /// unlike Unity's legacy Animation.
        /// </summary>
        public bool Play(string animation)
        {
            if (clip?.name != animation && !clips.Exists(c => c.name == animation))
            {
                Debug.Log($"The animation state {animation} could not be played because it couldn't be found!");
                return false;
            }
            lastPlayed = animation;
            playCount++;
            return true;
        }
    }
}
