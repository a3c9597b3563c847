// Stand-in for the Unity engine: UI components and events. Nothing is drawn; each keeps the
// state that the host prints.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

    public abstract class UnityEventBase
    {
        internal List<Delegate> listeners = new List<Delegate>();

        /// <summary>A copy whose listeners on copied objects call the copies.</summary>
        internal UnityEventBase Copy(Dictionary<Object, Object> map)
        {
            var copy = (UnityEventBase)MemberwiseClone();
            copy.listeners = listeners.Select(d => d.Target is Object o && map.TryGetValue(o, out var target)
                ? Delegate.CreateDelegate(d.GetType(), target, d.Method) : d).ToList();
            return copy;
        }

        protected void InvokeAll(params object[] args)
        {
            foreach (var d in listeners.ToList()) d.DynamicInvoke(args);
        }
    }

    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) => listeners.Add(call);
        public void Invoke() => InvokeAll();
    }

    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) => listeners.Add(call);
        public void Invoke(T0 arg0) => InvokeAll(arg0);
    }
}

namespace UnityEngine.UI
{
    public class CanvasRenderer
    {
        float alpha = 1;
        public float GetAlpha() => alpha;
        public void SetAlpha(float alpha) => this.alpha = alpha;
    }

    public class Image : Behaviour
    {
        float fill = 1;
        [NonSerialized] CanvasRenderer renderer;
        [NonSerialized] float fadeFrom, fadeTo, fadeDuration;
        [NonSerialized] double fadeStart = double.NaN;
        [NonSerialized] bool fadeRealtime;

        public float fillAmount
        {
            get => fill;
            set => fill = Mathf.Clamp01(value);
        }

        public CanvasRenderer canvasRenderer => renderer ??= new CanvasRenderer();

        /// <summary>
        /// Only records the fade, and the alpha changes when Tick runs; Unity's Graphic animates
        /// CrossFadeAlpha by itself over the following frames.
        /// </summary>
        public void CrossFadeAlpha(float alpha, float duration, bool ignoreTimeScale)
        {
            fadeFrom = canvasRenderer.GetAlpha();
            fadeTo = alpha;
            fadeDuration = duration;
            fadeRealtime = ignoreTimeScale;
            fadeStart = ignoreTimeScale ? Engine.realtime : Engine.time;
        }

        internal void Tick()
        {
            if (double.IsNaN(fadeStart)) return;
            double elapsed = (fadeRealtime ? Engine.realtime : Engine.time) - fadeStart;
            float t = fadeDuration <= 0 ? 1 : (float)Math.Min(1, elapsed / fadeDuration);
            canvasRenderer.SetAlpha(fadeFrom + (fadeTo - fadeFrom) * t);
            if (t >= 1) fadeStart = double.NaN;
        }
    }

    public class Text : Behaviour
    {
        public string text = "";
    }

    public class Button : Behaviour
    {
        public bool interactable = true;
        public UnityEvent onClick = new UnityEvent();
    }

    public class Slider : Behaviour
    {
        float current;
        public float minValue = 0, maxValue = 1;
        public UnityEvent<float> onValueChanged = new UnityEvent<float>();

        public float value
        {
            get => current;
            set
            {
                float v = Math.Clamp(value, minValue, maxValue);
                if (v == current) return;
                current = v;
                onValueChanged.Invoke(v);
            }
        }
    }

    public class Dropdown : Behaviour
    {
        int current;
        public List<string> options = new List<string>();
        public UnityEvent<int> onValueChanged = new UnityEvent<int>();

        public int value
        {
            get => current;
            set
            {
                int v = options.Count > 0 ? Math.Clamp(value, 0, options.Count - 1) : value;
                if (v == current) return;
                current = v;
                onValueChanged.Invoke(v);
            }
        }
    }
}
