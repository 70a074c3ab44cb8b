// Stand-in for the DOTween plug-in (not the real library): linear tweens driven by the engine's frames.
using System;
using System.Collections.Generic;
using DG.Tweening.Core;
using UnityEngine;

namespace DG.Tweening.Core
{
    public delegate T DOGetter<out T>();
    public delegate void DOSetter<in T>(T pNewValue);
}

namespace DG.Tweening
{
    public delegate void TweenCallback();

    public abstract class Tween
    {
        internal TweenCallback onComplete;
        internal Transform target;
        internal Func<float, bool> step; // sets the value for the elapsed time; true once finished
        internal float elapsed;
    }

    /// <summary>Goes linearly from the value read at its first advance to the end value.</summary>
    public class Tweener : Tween
    {
        internal Tweener() { }
    }

    public static class TweenSettingsExtensions
    {
        /// <summary>Calls the action once, after the end value is set.</summary>
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            t.onComplete = action;
            return t;
        }
    }

    public static class ShortcutExtensions
    {
        public static Tweener DOLocalMoveX(this Transform target, float endValue, float duration, bool snapping = false)
        {
            return Move(target, 0, endValue, duration);
        }

        public static Tweener DOLocalMoveY(this Transform target, float endValue, float duration, bool snapping = false)
        {
            return Move(target, 1, endValue, duration);
        }

        private static Tweener Move(Transform target, int axis, float endValue, float duration)
        {
            var tween = DOTween.To(() => axis == 0 ? target.localPosition.x : target.localPosition.y, v =>
            {
                var p = target.localPosition;
                target.localPosition = axis == 0 ? new Vector3(v, p.y, p.z) : new Vector3(p.x, v, p.z);
            }, endValue, duration);
            tween.target = target;
            return tween;
        }
    }

    public static class DOTween
    {
        private static readonly List<Tween> tweens = new List<Tween>();
        // Like the real plug-in's "[DOTween]" object: when it is gone, its scene has ended, and the
        // tweens made in that scene are dropped.
        private static GameObject sceneMarker;
        private static bool hooked;

        /// <summary>Tweens the value from getter() (read at the first advance) to endValue over duration
        /// seconds of frames. Supports float and Color.</summary>
        public static Tweener To<T>(DOGetter<T> getter, DOSetter<T> setter, T endValue, float duration)
        {
            var lerp = Lerp<T>();
            bool started = false;
            T start = default(T);
            var tween = new Tweener();
            tween.step = elapsed =>
            {
                if (!started) { start = getter(); started = true; }
                float t = duration <= 0f ? 1f : Math.Min(elapsed / duration, 1f);
                setter(t >= 1f ? endValue : lerp(start, endValue, t));
                return t >= 1f;
            };
            if (!hooked) Engine.Tick += Update;
            hooked = true;
            if (sceneMarker == null)
            {
                tweens.Clear();
                sceneMarker = new GameObject("[DOTween]");
            }
            tweens.Add(tween);
            return tween;
        }

        private static void Update()
        {
            if (sceneMarker == null) tweens.Clear();
            // Tweens made by callbacks during this pass start on the next frame.
            foreach (var tween in tweens.ToArray())
            {
                bool done = true;
                if ((object)tween.target == null || tween.target != null)
                {
                    try
                    {
                        tween.elapsed += Time.deltaTime;
                        done = tween.step(tween.elapsed);
                    }
                    catch (Exception e)
                    {
                        // Like the plug-in's safe mode: a tween whose getter or setter fails is dropped.
                        Debug.LogWarning("DOTween: a tween's target failed and the tween was killed: " + e.Message);
                        tween.onComplete = null;
                    }
                }
                else tween.onComplete = null; // its target was destroyed
                if (!done) continue;
                tweens.Remove(tween);
                if (tween.onComplete == null) continue;
                try { tween.onComplete(); }
                catch (Exception e) { Debug.LogException(e); }
            }
        }

        private static Func<T, T, float, T> Lerp<T>()
        {
            if (typeof(T) == typeof(float))
                return (Func<T, T, float, T>)(object)(Func<float, float, float, float>)((a, b, t) => a + (b - a) * t);
            if (typeof(T) == typeof(Color))
                return (Func<T, T, float, T>)(object)(Func<Color, Color, float, Color>)((a, b, t) => new Color(
                    a.r + (b.r - a.r) * t, a.g + (b.g - a.g) * t, a.b + (b.b - a.b) * t, a.a + (b.a - a.a) * t));
            throw new NotSupportedException("DOTween stand-in: no tween for " + typeof(T));
        }
    }
}
