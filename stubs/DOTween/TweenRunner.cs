// Stand-in for the DOTween tweening library: the runner that advances the live tweens with the
// engine's frames.
using System.Collections.Generic;

namespace DG.Tweening
{
    // The engine's host calls Step each frame (after Update and coroutines) and Clear on Reset.
    internal static class TweenRunner
    {
        internal static readonly List<Tween> tweens = new List<Tween>();

        internal static T Add<T>(T t) where T : Tween
        {
            tweens.Add(t);
            return t;
        }

        internal static void Step(float dt)
        {
            foreach (Tween t in tweens.ToArray())
            {
                if (!tweens.Contains(t))
                {
                    continue;
                }
                if (t.Gone)
                {
                    tweens.Remove(t);
                }
                else if (!t.paused && t.Advance(dt) >= 0)
                {
                    tweens.Remove(t);
                }
            }
        }

        internal static void Clear()
        {
            tweens.Clear();
        }
    }
}
