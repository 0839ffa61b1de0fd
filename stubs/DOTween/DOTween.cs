// Stand-in for DOTween (DG.Tweening): DOTween, DOVirtual, TweenExtensions, and the loop that plays the tweens each frame.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public static class DOTween
    {
        // The tweens playing on their own (those inside a Sequence are played by it).
        internal static readonly List<Tween> tweens = new List<Tween>();

        static DOTween()
        {
            Host.Frame += Update;
            Host.Resetting += () => tweens.Clear();
        }

        public static Sequence Sequence()
        {
            return Play(new Sequence());
        }

        public static Tweener To(DOSetter<float> setter, float startValue, float endValue, float duration)
        {
            return Play(new Tweener { duration = duration, apply = t => setter(startValue + (endValue - startValue) * t) });
        }

        internal static T Play<T>(T tween) where T : Tween
        {
            tweens.Add(tween);
            return tween;
        }

        static void Update(float deltaTime, float unscaledDeltaTime)
        {
            foreach (Tween tween in tweens.ToArray())
                tween.Goto(tween.position + (tween.ignoreTimeScale ? unscaledDeltaTime : deltaTime));
            tweens.RemoveAll(tween => tween.done);
        }

        // DOComplete and DOKill: the number of tweens of that target affected.
        internal static int Complete(object target)
        {
            int count = 0;
            foreach (Tween tween in tweens.ToArray())
                if (!tween.done && tween.loops >= 0 && tween.target == target)
                {
                    count++;
                    tween.Finish();
                }
            return count;
        }

        internal static int Kill(object target, bool complete)
        {
            int count = 0;
            foreach (Tween tween in tweens.ToArray())
                if (!tween.done && tween.target == target)
                {
                    count++;
                    if (complete) tween.Finish();
                    tween.done = true;
                }
            return count;
        }
    }

    public static class DOVirtual
    {
        public static Tween DelayedCall(float delay, TweenCallback callback, bool ignoreTimeScale = true)
        {
            return DOTween.Play(new Tween { duration = delay, onComplete = callback, ignoreTimeScale = ignoreTimeScale });
        }
    }

    public static class TweenExtensions
    {
        public static void Complete(this Tween t)
        {
            t.Finish();
        }
    }
}
