// Stand-in for the Unity engine's player loop: game time runs in fixed frames of 1/30 s, driven by the host and the tests.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public static class PlayerLoop
    {
        public const float frameTime = 1f / 30f;
        public static float time { get; private set; }
        public static int frameCount { get; private set; }
        public static int exceptions { get; private set; }
        internal static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<Timer> timers = new List<Timer>();
        static bool building;
        static int seq;

        sealed class Timer
        {
            public float due;
            public int frame, order;
            public Object owner;
            public Action action;
        }

        public static void Reset()
        {
            foreach (var go in objects.ToArray()) if (go.transform.parent is null) Object.Destroy(go);
            timers.Clear();
            DG.Tweening.DOTween.tweens.Clear();
            GoogleMobileAds.Api.RewardBasedVideoAd.Instance = new GoogleMobileAds.Api.RewardBasedVideoAd();
            Purchasing.UnityPurchasing.Reset();
            time = 0;
            frameCount = 0;
            exceptions = 0;
            Input.clickFrame = -1;
            Social.scores.Clear();
        }

        // Builds a scene: every Awake of it runs after all its objects and fields are set.
        public static void Build(Action build)
        {
            building = true;
            try { build(); }
            finally { building = false; }
            foreach (var go in objects.ToArray()) if (go.transform.parent is null) Wake(go);
        }

        internal static void Schedule(float delay, Object owner, Action action)
        {
            timers.Add(new Timer { due = time + delay, frame = frameCount, order = seq++, owner = owner, action = action });
        }

        internal static void Wake(GameObject go)
        {
            if (building || !go.activeInHierarchy) return;
            foreach (var c in go.components.ToArray())
                if (c is MonoBehaviour m && !m.awoken && !m.destroyed)
                {
                    m.awoken = true;
                    Call(m, "Awake");
                }
            foreach (var child in go.transform.children.ToArray()) Wake(child.gameObject);
        }

        public static void Run(float seconds)
        {
            int frames = (int)Math.Round(seconds / frameTime);
            for (int i = 0; i < frames; i++) Frame();
        }

        /// <summary>
        /// Unlike Unity, each frame here calls only Start and Update, then due timers and tweens,
        /// with no FixedUpdate, LateUpdate or OnEnable, and time always advances by exactly 1/30 s.
        /// </summary>
        public static void Frame()
        {
            frameCount++;
            time = frameCount * frameTime;
            var live = new List<MonoBehaviour>();
            foreach (var go in objects.ToArray())
                if (go.activeInHierarchy)
                    foreach (var c in go.components.ToArray())
                        if (c is MonoBehaviour m && m.awoken && m.enabled) live.Add(m);
            foreach (var m in live)
                if (!m.started && m)
                {
                    m.started = true;
                    Call(m, "Start");
                }
            foreach (var m in live) if (m && m.enabled) Call(m, "Update");
            while (true)
            {
                Timer next = null;
                foreach (var t in timers)
                    if (t.due <= time + 1e-4f && t.frame < frameCount && (next == null || t.due < next.due || (t.due == next.due && t.order < next.order)))
                        next = t;
                if (next == null) break;
                timers.Remove(next);
                if (next.owner is null || next.owner) Guard(next.action);
            }
            DG.Tweening.DOTween.Update(frameTime);
        }

        internal static void Call(MonoBehaviour m, string method)
        {
            // A Start that returns IEnumerator is only invoked here and its enumerator is dropped,
            // unlike Unity, which runs such a Start as a coroutine.
            MethodInfo mi = m.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
            if (mi != null) Guard(() => mi.Invoke(m, null));
        }

        // An exception from a script is printed, as Unity's console does, and play goes on.
        internal static void Guard(Action action)
        {
            try { action(); }
            catch (Exception e)
            {
                if (e is TargetInvocationException && e.InnerException != null) e = e.InnerException;
                exceptions++;
                Console.WriteLine("Exception: " + e);
            }
        }

        // A tap or click as the EventSystem passes it on: only to an active, enabled Button.
        public static bool Click(UI.Button button)
        {
            // Unity's Button also ignores a click when it is not interactable, but only its
            // enabled and active state are checked here.
            if (!button || !button.enabled || !button.gameObject.activeInHierarchy) return false;
            Input.clickFrame = frameCount + 1;
            Guard(button.onClick.Invoke);
            return true;
        }

        public static IEnumerable<GameObject> All() { return objects.ToArray(); }
    }
}
