// Stand-in for the DOTween tweening library: the shortcut methods that start tweens on engine
// objects, and the settings the scripts chain onto them.
using System;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public static class ShortcutExtensions
    {
        /// <summary>
        /// Every tween built here moves linearly from its start value, while DOTween eases shortcut
        /// tweens with its default ease, OutQuad, unless SetEase or the global default changes it.
        /// </summary>
        internal static Tweener Make(UnityEngine.Object target, float duration, Func<Action<float>> begin)
        {
            return TweenRunner.Add(new Tweener(target, duration, begin));
        }

        static float Lerp(float a, float b, float p)
        {
            return a + (b - a) * p;
        }

        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
        {
            return Make(target, duration, () =>
            {
                Vector3 from = target.position;
                return p =>
                {
                    Vector3 v = from + (endValue - from) * p;
                    target.position = snapping ? new Vector3(MathF.Round(v.x), MathF.Round(v.y), MathF.Round(v.z)) : v;
                };
            });
        }

        public static Tweener DOScale(this Transform target, float endValue, float duration)
        {
            return Make(target, duration, () =>
            {
                Vector3 from = target.localScale;
                Vector3 to = new Vector3(endValue, endValue, endValue);
                return p => target.localScale = from + (to - from) * p;
            });
        }

        public static Tweener DOAnchorPos(this RectTransform target, Vector2 endValue, float duration)
        {
            return Make(target, duration, () =>
            {
                Vector2 from = target.anchoredPosition;
                return p => target.anchoredPosition = from + (endValue - from) * p;
            });
        }

        // The X and Y shortcuts leave the other axis to whatever else moves it.
        public static Tweener DOAnchorPosX(this RectTransform target, float endValue, float duration)
        {
            return Make(target, duration, () =>
            {
                float from = target.anchoredPosition.x;
                return p => target.anchoredPosition = new Vector2(Lerp(from, endValue, p), target.anchoredPosition.y);
            });
        }

        public static Tweener DOAnchorPosY(this RectTransform target, float endValue, float duration)
        {
            return Make(target, duration, () =>
            {
                float from = target.anchoredPosition.y;
                return p => target.anchoredPosition = new Vector2(target.anchoredPosition.x, Lerp(from, endValue, p));
            });
        }

        static Tweener Fade(UnityEngine.Object target, Func<Color> get, Action<Color> set, float endValue, float duration)
        {
            return Make(target, duration, () =>
            {
                float from = get().a;
                return p =>
                {
                    Color c = get();
                    c.a = Lerp(from, endValue, p);
                    set(c);
                };
            });
        }

        // Image and Text are both Graphics.
        public static Tweener DOFade(this Graphic target, float endValue, float duration)
        {
            return Fade(target, () => target.color, c => target.color = c, endValue, duration);
        }

        public static Tweener DOFade(this SpriteRenderer target, float endValue, float duration)
        {
            return Fade(target, () => target.color, c => target.color = c, endValue, duration);
        }

        public static Tweener DOFillAmount(this Image target, float endValue, float duration)
        {
            return Make(target, duration, () =>
            {
                float from = target.fillAmount;
                return p => target.fillAmount = Lerp(from, endValue, p);
            });
        }

        // Removes the tweens started on target, where they stand. The scripts only kill without
        // completing, so complete is accepted and not acted on.
        public static void DOKill(this Component target, bool complete = false)
        {
            TweenRunner.tweens.RemoveAll(t => (object)t.target == target);
        }
    }

    public static class TweenSettingsExtensions
    {
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            t.onComplete = action;
            return t;
        }

        // Accepted; values still move linearly.
        public static T SetEase<T>(this T t, Ease ease) where T : Tween
        {
            return t;
        }

        // loops -1 repeats forever.
        public static Tweener SetLoops(this Tweener t, int loops, LoopType loopType)
        {
            t.loops = loops;
            t.loopType = loopType;
            return t;
        }
    }
}
