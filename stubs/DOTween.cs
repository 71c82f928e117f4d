// Stand-in for DOTween (DG.Tweening): alpha fades on Text and Image, run by the engine's frame loop
// on scaled time, or on unscaled time after SetUpdate(true), with OnComplete callbacks.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    public class Tween
    {
        internal Graphic target;
        internal float from, to, duration, elapsed;
        internal TweenCallback onComplete;
        internal bool independent;
    }

    public static class TweenSettingsExtensions
    {
        public static T OnComplete<T>(this T tween, TweenCallback action) where T : Tween
        {
            tween.onComplete = action;
            return tween;
        }

        public static T SetUpdate<T>(this T tween, bool isIndependentUpdate) where T : Tween
        {
            tween.independent = isIndependentUpdate;
            return tween;
        }
    }

    public static class ShortcutExtensions
    {
        public static Tween DOFade(this Image target, float endValue, float duration) => Tweens.Fade(target, endValue, duration);
        public static Tween DOFade(this Text target, float endValue, float duration) => Tweens.Fade(target, endValue, duration);
    }

    internal static class Tweens
    {
        static readonly List<Tween> running = new List<Tween>();

        internal static Tween Fade(Graphic target, float to, float duration)
        {
            var tween = new Tween { target = target, from = target.color.a, to = to, duration = duration };
            running.Add(tween);
            // A zero-length fade takes effect at once.
            if (duration <= 0f) SetAlpha(target, to);
            return tween;
        }

        static void SetAlpha(Graphic g, float alpha)
        {
            Color c = g.color;
            c.a = alpha;
            g.color = c;
        }

        internal static void Update(float unscaledDelta)
        {
            foreach (Tween t in running.ToList())
            {
                if (t.target == null) { running.Remove(t); continue; }
                t.elapsed += t.independent ? unscaledDelta : Time.deltaTime;
                float k = t.duration <= 0f ? 1f : Mathf.Clamp01(t.elapsed / t.duration);
                // The fade here is linear, while DOTween eases by default (OutQuad). Start and end
                // alpha match the library, but the values in between differ.
                SetAlpha(t.target, t.from + (t.to - t.from) * k);
                if (k >= 1f)
                {
                    running.Remove(t);
                    if (t.onComplete != null) Engine.Guard(() => t.onComplete());
                }
            }
        }

        internal static void Clear() => running.Clear();
    }
}
