// Stand-in for DOTween (DG.Tweening): the DO... shortcuts on Transform and the UI (ShortcutExtensions, DOTweenModuleUI).
using System;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public static class ShortcutExtensions
    {
        /// <summary>
        /// The snapping argument is ignored here and in every shortcut of this stub that takes it.
        /// In DOTween, snapping set to true rounds the tweened values to whole numbers.
        /// </summary>
        public static Tweener DOMoveX(this Transform target, float endValue, float duration, bool snapping = false)
        {
            return Float(target, () => target.position.x, x => target.position = new Vector3(x, target.position.y, target.position.z), endValue, duration);
        }

        public static Tweener DOMoveY(this Transform target, float endValue, float duration, bool snapping = false)
        {
            return Float(target, () => target.position.y, y => target.position = new Vector3(target.position.x, y, target.position.z), endValue, duration);
        }

        public static Tweener DOLocalMoveX(this Transform target, float endValue, float duration, bool snapping = false)
        {
            return Float(target, () => target.localPosition.x, x => target.localPosition = new Vector3(x, target.localPosition.y, target.localPosition.z), endValue, duration);
        }

        public static Tweener DOLocalMoveY(this Transform target, float endValue, float duration, bool snapping = false)
        {
            return Float(target, () => target.localPosition.y, y => target.localPosition = new Vector3(target.localPosition.x, y, target.localPosition.z), endValue, duration);
        }

        public static Tweener DORotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
        {
            return Rotate(target, () => target.rotation, q => target.rotation = q, endValue, duration);
        }

        public static Tweener DOLocalRotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
        {
            return Rotate(target, () => target.localRotation, q => target.localRotation = q, endValue, duration);
        }

        public static Tweener DOScale(this Transform target, float endValue, float duration)
        {
            return DOScale(target, new Vector3(endValue, endValue, endValue), duration);
        }

        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
        {
            return Vector(target, () => target.localScale, v => target.localScale = v, endValue, duration);
        }

        // Punch: swings to and fro around the start, dying out, and ends on it.
        public static Tweener DOPunchPosition(this Transform target, Vector3 punch, float duration, int vibrato = 10, float elasticity = 1, bool snapping = false)
        {
            return Around(target, () => target.localPosition, v => target.localPosition = v, t => punch * Punch(t, vibrato, elasticity), duration);
        }

        public static Tweener DOPunchScale(this Transform target, Vector3 punch, float duration, int vibrato = 10, float elasticity = 1)
        {
            return Around(target, () => target.localScale, v => target.localScale = v, t => punch * Punch(t, vibrato, elasticity), duration);
        }

        // Shake: a fixed wobble (no random numbers drawn, so the game's seeded Random is left alone), ends on the start.
        public static Tweener DOShakePosition(this Transform target, float duration, Vector3 strength, int vibrato = 10, float randomness = 90, bool snapping = false, bool fadeOut = true)
        {
            // This stub moves the world position, while DOTween's DOShakePosition shakes
            // localPosition. The randomness argument is also ignored here.
            return Around(target, () => target.position, v => target.position = v, t =>
            {
                float a = t * vibrato * MathF.PI, f = fadeOut ? 1 - t : 1;
                return new Vector3(strength.x * MathF.Sin(a) * f, strength.y * MathF.Sin(a * 1.3f + 1) * f, strength.z * MathF.Sin(a * 0.7f + 2) * f);
            }, duration);
        }

        public static Tweener DOTime(this TrailRenderer target, float endValue, float duration)
        {
            return Float(target, () => target.time, v => target.time = v, endValue, duration);
        }

        public static int DOComplete(this Component target, bool withCallbacks = false)
        {
            // withCallbacks is ignored here. In DOTween, for Sequences, it decides whether
            // internal Sequence callbacks fire on completion.
            return DOTween.Complete(target);
        }

        public static int DOKill(this Component target, bool complete = false)
        {
            return DOTween.Kill(target, complete);
        }

        internal static Tweener Float(object target, Func<float> get, Action<float> set, float endValue, float duration)
        {
            float start = 0;
            return DOTween.Play(new Tweener { target = target, duration = duration, startup = () => start = get(), apply = t => set(start + (endValue - start) * t) });
        }

        internal static Tweener Vector(object target, Func<Vector3> get, Action<Vector3> set, Vector3 endValue, float duration)
        {
            Vector3 start = Vector3.zero;
            return DOTween.Play(new Tweener { target = target, duration = duration, startup = () => start = get(), apply = t => set(start + (endValue - start) * t) });
        }

        // Euler angles, each turning the short way (RotateMode.Fast).
        static Tweener Rotate(Transform target, Func<Quaternion> get, Action<Quaternion> set, Vector3 endValue, float duration)
        {
            Vector3 start = Vector3.zero, change = Vector3.zero;
            return DOTween.Play(new Tweener
            {
                target = target,
                duration = duration,
                startup = () =>
                {
                    start = get().eulerAngles;
                    change = new Vector3(Short(endValue.x - start.x), Short(endValue.y - start.y), Short(endValue.z - start.z));
                },
                apply = t => set(Quaternion.Euler(start + change * t))
            });
        }

        static float Short(float angle)
        {
            angle %= 360;
            return angle > 180 ? angle - 360 : angle < -180 ? angle + 360 : angle;
        }

        static Tweener Around(Transform target, Func<Vector3> get, Action<Vector3> set, Func<float, Vector3> offset, float duration)
        {
            Vector3 start = Vector3.zero;
            return DOTween.Play(new Tweener { target = target, duration = duration, startup = () => start = get(), apply = t => set(t <= 0 || t >= 1 ? start : start + offset(t)) });
        }

        static float Punch(float t, int vibrato, float elasticity)
        {
            float s = MathF.Sin(t * vibrato * MathF.PI) * (1 - t);
            return s < 0 ? s * elasticity : s;
        }
    }

    public static class DOTweenModuleUI
    {
        public static Tweener DOAnchorPos(this RectTransform target, Vector2 endValue, float duration, bool snapping = false)
        {
            return ShortcutExtensions.Vector(target, () => target.anchoredPosition, v => target.anchoredPosition = v, endValue, duration);
        }

        public static Tweener DOAnchorPosX(this RectTransform target, float endValue, float duration, bool snapping = false)
        {
            return ShortcutExtensions.Float(target, () => target.anchoredPosition.x, x => target.anchoredPosition = new Vector2(x, target.anchoredPosition.y), endValue, duration);
        }

        public static Tweener DOAnchorPosY(this RectTransform target, float endValue, float duration, bool snapping = false)
        {
            return ShortcutExtensions.Float(target, () => target.anchoredPosition.y, y => target.anchoredPosition = new Vector2(target.anchoredPosition.x, y), endValue, duration);
        }

        public static Tweener DOSizeDelta(this RectTransform target, Vector2 endValue, float duration, bool snapping = false)
        {
            return ShortcutExtensions.Vector(target, () => target.sizeDelta, v => target.sizeDelta = v, endValue, duration);
        }

        public static Tweener DOFade(this CanvasGroup target, float endValue, float duration)
        {
            return ShortcutExtensions.Float(target, () => target.alpha, a => target.alpha = a, endValue, duration);
        }

        // On Image and on TextMeshProUGUI: the alpha of the colour.
        public static Tweener DOFade(this Graphic target, float endValue, float duration)
        {
            return ShortcutExtensions.Float(target, () => target.color.a, a =>
            {
                Color c = target.color;
                c.a = a;
                target.color = c;
            }, endValue, duration);
        }

        public static Tweener DOFillAmount(this Image target, float endValue, float duration)
        {
            return ShortcutExtensions.Float(target, () => target.fillAmount, v => target.fillAmount = v, endValue, duration);
        }
    }
}
