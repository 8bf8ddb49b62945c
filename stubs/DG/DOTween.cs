// Stand-in for DOTween (DG.Tweening): a small working tween engine that moves values over the player loop's game time.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public enum Ease { Linear, InBack, OutBack }
    public enum PathType { Linear, CatmullRom }
    public enum PathMode { TopDown2D }
    public delegate void TweenCallback();
    public delegate void TweenCallback<in T>(T value);

    public class Tween
    {
        internal UnityEngine.Object target;
        internal float duration, delay, elapsed;
        /// <summary>
        /// A new tween here eases linearly, because Linear is the enum's zero value; DOTween's own
        /// default ease is OutQuad.
        /// </summary>
        internal Ease ease;
        internal Func<Action<float>> begin;
        internal Action<float> apply;
        internal TweenCallback onComplete;
        internal TweenCallback<int> onWaypoint;
    }

    public sealed class Tweener : Tween { }

    public static class DOTween
    {
        internal static readonly List<Tween> tweens = new List<Tween>();

        internal static Tweener Start(UnityEngine.Object target, float duration, Func<Action<float>> begin)
        {
            var t = new Tweener { target = target, duration = duration, begin = begin };
            tweens.Add(t);
            return t;
        }

        internal static void Update(float dt)
        {
            foreach (var t in tweens.ToArray())
            {
                if (!t.target) { tweens.Remove(t); continue; }
                t.elapsed += dt;
                if (t.elapsed < t.delay) continue;
                if (t.apply == null) t.apply = t.begin();
                float p = t.duration <= 0 ? 1 : Math.Min(1, (t.elapsed - t.delay) / t.duration);
                t.apply(Eval(t.ease, p));
                if (p < 1) continue;
                tweens.Remove(t);
                if (t.onComplete != null) PlayerLoop.Guard(() => t.onComplete());
            }
        }

        static float Eval(Ease e, float p)
        {
            const float s = 1.70158f;
            switch (e)
            {
                case Ease.InBack: return p * p * ((s + 1) * p - s);
                case Ease.OutBack: p -= 1; return p * p * ((s + 1) * p + s) + 1;
                default: return p;
            }
        }
    }

    public static class TweenSettingsExtensions
    {
        public static T SetDelay<T>(this T t, float delay) where T : Tween { t.delay = delay; return t; }
        public static T SetEase<T>(this T t, Ease ease) where T : Tween { t.ease = ease; return t; }
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { t.onComplete = action; return t; }
        public static T OnWaypointChange<T>(this T t, TweenCallback<int> action) where T : Tween { t.onWaypoint = action; return t; }
    }

    public static class ShortcutExtensions
    {
        static float Lerp(float a, float b, float p) { return a + (b - a) * p; }

        public static Tweener DOFade(this Graphic g, float to, float duration)
        {
            return DOTween.Start(g, duration, () => { float a = g.color.a; return p => { Color c = g.color; c.a = Lerp(a, to, p); g.color = c; }; });
        }
        public static Tweener DOFade(this SpriteRenderer r, float to, float duration)
        {
            return DOTween.Start(r, duration, () => { float a = r.color.a; return p => { Color c = r.color; c.a = Lerp(a, to, p); r.color = c; }; });
        }
        public static Tweener DOFillAmount(this Image i, float to, float duration)
        {
            return DOTween.Start(i, duration, () => { float f = i.fillAmount; return p => i.fillAmount = Lerp(f, to, p); });
        }
        public static Tweener DOScale(this Transform t, float to, float duration)
        {
            return DOTween.Start(t, duration, () => { Vector3 s = t.localScale; return p => t.localScale = s + (new Vector3(to, to, to) - s) * p; });
        }
        public static Tweener DOMove(this Transform t, Vector3 to, float duration)
        {
            return DOTween.Start(t, duration, () => { Vector3 s = t.position; return p => t.position = s + (to - s) * p; });
        }
        public static Tweener DOMoveY(this Transform t, float to, float duration)
        {
            return DOTween.Start(t, duration, () => { float y = t.position.y; return p => { Vector3 v = t.position; v.y = Lerp(y, to, p); t.position = v; }; });
        }
        public static Tweener DOLocalMoveY(this Transform t, float to, float duration)
        {
            return DOTween.Start(t, duration, () => { float y = t.localPosition.y; return p => t.localPosition.y = Lerp(y, to, p); });
        }

        // Moves through the waypoints from the current position; the waypoint callback fires once as each is reached.
        public static Tweener DOPath(this Transform t, Vector3[] path, float duration, PathType pathType, PathMode pathMode, int resolution, Color? gizmoColor)
        {
            Tweener tw = null;
            // The resolution, path mode and gizmo colour arguments are ignored here, whereas
            // DOTween uses resolution to subdivide curved paths.
            tw = DOTween.Start(t, duration, () =>
            {
                var pts = new List<Vector3> { t.position };
                pts.AddRange(path);
                var at = new float[pts.Count];
                for (int i = 1; i < pts.Count; i++) at[i] = at[i - 1] + Vector3.Distance(pts[i - 1], pts[i]);
                float total = at[pts.Count - 1];
                int reached = -1;
                return p =>
                {
                    float d = p * total;
                    int seg = 1;
                    while (seg < pts.Count - 1 && at[seg] < d) seg++;
                    float len = at[seg] - at[seg - 1], u = len <= 0 ? 1 : (d - at[seg - 1]) / len;
                    t.position = pathType == PathType.Linear ? pts[seg - 1] + (pts[seg] - pts[seg - 1]) * u
                        : CatmullRom(pts[Math.Max(seg - 2, 0)], pts[seg - 1], pts[seg], pts[Math.Min(seg + 1, pts.Count - 1)], u);
                    while (reached + 1 < path.Length && at[reached + 2] <= d + 1e-5f)
                    {
                        reached++;
                        tw.onWaypoint?.Invoke(reached);
                    }
                };
            });
            return tw;
        }

        static Vector3 CatmullRom(Vector3 a, Vector3 b, Vector3 c, Vector3 d, float u)
        {
            float u2 = u * u, u3 = u2 * u;
            return (b * 2f + (c - a) * u + (a * 2f - b * 5f + c * 4f - d) * u2 + (b * 3f - a - c * 3f + d) * u3) * 0.5f;
        }
    }
}
