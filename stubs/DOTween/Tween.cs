// Stand-in for DOTween (DG.Tweening): Tween, Tweener, Sequence and the delegates they take.
using System;
using System.Collections.Generic;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    public delegate void DOSetter<in T>(T pNewValue);

    public class Tween
    {
        internal const float Epsilon = 0.0001f;

        internal object target;
        internal float delay, duration;
        internal int loops = 1;
        internal LoopType loopType;
        internal Ease ease = Ease.OutQuad;
        internal float overshoot = 1.70158f, period;
        internal bool ignoreTimeScale, started, done;
        internal float position;        // time since it began playing, delay included
        internal Action startup;        // reads the start value, once the delay is over
        internal Action<float> apply;   // sets the value at a point of the way: 0 start, 1 end (2 after two incremental loops)
        internal TweenCallback onComplete;

        internal Tween()
        {
        }

        internal float Length
        {
            get { return loops < 0 ? float.PositiveInfinity : delay + duration * loops; }
        }

        // Moves the tween to the given time; runs OnComplete when the last loop ends.
        internal virtual void Goto(float time)
        {
            if (done) return;
            if (target is UnityEngine.Object o && o == null)
            {
                done = true;    // its target was destroyed: killed, as DOTween's safe mode does
                return;
            }
            position = time;
            if (time < delay - Epsilon) return;
            if (!started)
            {
                started = true;
                startup?.Invoke();
            }
            float t = time - delay;
            bool end = loops >= 0 && t >= duration * loops - Epsilon;
            int loop = 0;
            float u = 1;
            if (end) loop = loops - 1;
            else if (duration > 0)
            {
                loop = (int)(t / duration);
                u = t / duration - loop;
            }
            bool back = loopType == LoopType.Yoyo && loop % 2 == 1;
            float e = EaseCurve.Evaluate(ease, back ? 1 - u : u, overshoot, period);
            apply?.Invoke(loopType == LoopType.Incremental ? loop + e : e);
            if (end)
            {
                done = true;
                onComplete?.Invoke();
            }
        }

        // Jumps to the end (tweens that loop forever have no end).
        internal void Finish()
        {
            if (!done && loops >= 0) Goto(Length);
        }
    }

    public class Tweener : Tween
    {
        internal Tweener()
        {
        }
    }

    // Its parts are driven by it: each tween starts when the ones appended before it have ended.
    public sealed class Sequence : Tween
    {
        internal readonly List<(float at, Tween tween)> parts = new List<(float at, Tween tween)>();

        internal Sequence()
        {
            duration = 0;
        }

        internal void Add(Tween tween)
        {
            DOTween.tweens.Remove(tween);
            parts.Add((duration, tween));
            duration += tween.Length;
        }

        /// <summary>
        /// Plays its parts once: the Sequence's own loops and ease go unused here, while DOTween
        /// loops and eases Sequences too.
        /// </summary>
        internal override void Goto(float time)
        {
            if (done) return;
            if (parts.Exists(p => p.tween.target is UnityEngine.Object o && o == null))
            {
                done = true;    // a part's target was destroyed: killed, as DOTween's safe mode does
                return;
            }
            position = time;
            float t = time - delay;
            if (t < -Epsilon) return;
            for (int i = 0; i < parts.Count; i++)
                if (t >= parts[i].at - Epsilon) parts[i].tween.Goto(t - parts[i].at);
            if (t >= duration - Epsilon)
            {
                done = true;
                onComplete?.Invoke();
            }
        }
    }
}
