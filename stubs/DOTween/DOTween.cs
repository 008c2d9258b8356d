// Stand-in for DOTween (DG.Tweening): tweens run on the game clock from a hidden runner object.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public enum Ease { Linear, OutQuad, OutElastic, OutBounce }
    public delegate void DOSetter<T>(T value);

    public class Tweener
    {
        internal Func<Vector4> get;
        internal Action<Vector4> set;
        internal Vector4 start, end;
        internal float duration, elapsed;
        internal bool started;
        Ease ease = Ease.OutQuad;

        public Tweener SetEase(Ease e) { ease = e; return this; }

        public Tweener From()
        {
            Vector4 current = get();
            start = end; end = current; started = true;
            set(start);
            return this;
        }

        internal bool Step(float dt)
        {
            if (!started) { start = get(); started = true; }
            elapsed += dt;
            float t = duration <= 0f ? 1f : Math.Min(1f, elapsed / duration), e = Evaluate(t);
            set(new Vector4(start.x + (end.x - start.x) * e, start.y + (end.y - start.y) * e, start.z + (end.z - start.z) * e, start.w + (end.w - start.w) * e));
            return t >= 1f;
        }

        float Evaluate(float t)
        {
            switch (ease)
            {
                case Ease.Linear: return t;
                case Ease.OutElastic: return t <= 0f || t >= 1f ? t : (float)(Math.Pow(2, -10 * t) * Math.Sin((t * 10 - 0.75) * (2 * Math.PI / 3)) + 1);
                case Ease.OutBounce:
                    if (t < 1 / 2.75f) return 7.5625f * t * t;
                    if (t < 2 / 2.75f) { t -= 1.5f / 2.75f; return 7.5625f * t * t + 0.75f; }
                    if (t < 2.5 / 2.75f) { t -= 2.25f / 2.75f; return 7.5625f * t * t + 0.9375f; }
                    t -= 2.625f / 2.75f; return 7.5625f * t * t + 0.984375f;
                default: return -t * (t - 2f);
            }
        }
    }

    public static class DOTween
    {
        public static void Init() { }

        public static Tweener To(DOSetter<float> setter, float startValue, float endValue, float duration)
        {
            Tweener t = new Tweener { get = () => new Vector4(startValue, 0f, 0f, 0f), set = v => setter(v.x), end = new Vector4(endValue, 0f, 0f, 0f) };
            return Run(t, duration);
        }

        internal static Tweener Run(Tweener t, float duration)
        {
            t.duration = duration;
            DOTweenRunner.Add(t);
            return t;
        }
    }

    public static class ShortcutExtensions
    {
        public static Tweener DOVector(this Material target, Vector4 endValue, string property, float duration)
        {
            return DOTween.Run(new Tweener { get = () => target.GetVector(property), set = v => target.SetVector(property, v), end = endValue }, duration);
        }
    }

    class DOTweenRunner : MonoBehaviour
    {
        static DOTweenRunner runner;
        static readonly List<Tweener> tweens = new List<Tweener>();

        internal static void Add(Tweener t)
        {
            if (runner == null)
            {
                GameObject go = new GameObject("[DOTween]");
                DontDestroyOnLoad(go);
                runner = go.AddComponent<DOTweenRunner>();
            }
            tweens.Add(t);
        }

        void Update()
        {
            foreach (Tweener t in tweens.ToArray())
                if (t.Step(Time.deltaTime)) tweens.Remove(t);
        }
    }
}
