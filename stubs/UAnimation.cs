// Stand-in for the UAnimation tween library (outside code): a Tween is a component that animates its
// object over the frames after an optional delay, then calls back and destroys itself.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace UAnimation
{
    public class Tween : MonoBehaviour
    {
        float _duration = 0.3f, _delay, _elapsed;
        bool _going, _started;
        Func<float, float> _ease = t => t;
        Action _onStart, _onDone;
        readonly List<Func<Action<float>>> _tracks = new List<Func<Action<float>>>();
        readonly List<Action<float>> _running = new List<Action<float>>();

        public static Tween Make(GameObject go) { return go.AddComponent<Tween>(); }

        /// <summary>With stopOthers, the tweens already on the object are stopped first.</summary>
        public static Tween Make(GameObject go, bool stopOthers)
        {
            if (stopOthers) foreach (var t in go.GetComponents<Tween>()) { t._going = false; Destroy(t); }
            return Make(go);
        }

        public Tween Duration(float seconds) { _duration = seconds; return this; }
        public Tween Delay(float seconds) { _delay = seconds; return this; }
        public Tween Ease(Func<float, float> ease) { _ease = ease ?? _ease; return this; }
        public Tween OnStart(Action onStart) { _onStart = onStart; return this; }
        public Tween Go() { return Go(null); }
        public Tween Go(Action onDone) { _onDone = onDone; _going = true; return this; }

        /// <summary>A track reads its start value when the tween starts and returns the setter for a progress.</summary>
        internal Tween Track(Func<Action<float>> begin) { _tracks.Add(begin); return this; }

        void Update()
        {
            if (!_going) return;
            _elapsed += Time.deltaTime;
            if (_elapsed < _delay) return;
            if (!_started)
            {
                _started = true;
                foreach (var t in _tracks) _running.Add(t());
                if (_onStart != null) _onStart();
            }
            float p = _duration <= 0 ? 1 : Mathf.Clamp01((_elapsed - _delay) / _duration);
            foreach (var set in _running) set(_ease(p));
            if (p < 1) return;
            _going = false;
            Destroy(this);
            if (_onDone != null) _onDone();
        }
    }

    public static class TweenExt
    {
        public static Tween ValueTo(Tween t, float from, float to, Action<float> set)
        {
            return t.Track(() => p => set(from + (to - from) * p));
        }

        public static Tween AnchorTo(this Tween t, Vector3 to)
        {
            var rt = (RectTransform)t.transform;
            return t.Track(() => { Vector3 from = rt.anchoredPosition; return p => rt.anchoredPosition = Vector3.Lerp(from, to, p); });
        }

        public static Tween ScaleTo(this Tween t, Vector3 to)
        {
            return t.Track(() => { var from = t.transform.localScale; return p => t.transform.localScale = Vector3.Lerp(from, to, p); });
        }

        public static Tween RotateTo(this Tween t, Vector3 euler)
        {
            return t.Track(() =>
            {
                var from = t.transform.localRotation.eulerAngles;
                return p => { var e = Vector3.Lerp(from, euler, p); t.transform.localRotation = Quaternion.Euler(e.x, e.y, e.z); };
            });
        }

        public static Tween GraphicColorTo(this Tween t, Color to)
        {
            var g = t.GetComponent<Graphic>();
            return t.Track(() => { var from = g.color; return p => g.color = Color.Lerp(from, to, p); });
        }
    }

    /// <summary>Named easing curves: "curve_scale" overshoots; a name it does not know eases in and out.</summary>
    public static class CustomEase
    {
        public static Func<float, float> GetEaseFunc(string name)
        {
            if (name == "curve_scale") return p => 1 + 2.70158f * (p - 1) * (p - 1) * (p - 1) + 1.70158f * (p - 1) * (p - 1);
            return p => p * p * (3 - 2 * p);
        }
    }

    /// <summary>Plays the scale animation set on it, from the current scale.</summary>
    public class TweenAnimationPlayer : MonoBehaviour
    {
        public Vector3 scale = Vector3.one;
        public float duration = 0.3f;

        public void Play() { Tween.Make(gameObject).ScaleTo(scale).Duration(duration).Go(); }
    }
}
