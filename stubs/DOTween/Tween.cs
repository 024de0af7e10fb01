// Stand-in for the DOTween tweening library: tweens, sequences and the runner that advances them
// with the engine's frames. Written from what the game's scripts call.
using System;
using System.Collections.Generic;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    // Only the eases the scripts name; every ease moves linearly here.
    public enum Ease
    {
        Linear,
        InExpo,
        OutExpo,
        InOutExpo
    }

    public enum LoopType
    {
        Restart,
        Yoyo
    }

    public abstract class Tween
    {
        internal UnityEngine.Object target;
        internal TweenCallback onComplete;
        internal bool paused;

        // True once the tween's target object has been destroyed.
        internal bool Gone
        {
            get { return (object)target != null && target == null; }
        }

        // Advances by dt seconds; once finished, calls OnComplete and returns the time left over,
        // else returns -1.
        internal double Advance(double dt)
        {
            double left = Run(dt);
            if (left >= 0 && onComplete != null)
            {
                onComplete();
            }
            return left;
        }

        internal abstract double Run(double dt);
    }

    public class Tweener : Tween
    {
        readonly float duration;
        readonly Func<Action<float>> begin;
        Action<float> set;
        double elapsed;
        int cyclesDone;
        internal int loops = 1;
        internal LoopType loopType;
        internal TweenCallback onStepComplete;

        // begin reads the start value when the tween first runs and gives the setter for a progress
        // from 0 to 1. Without begin the tween only takes time (an interval or a callback).
        internal Tweener(UnityEngine.Object target, float duration, Func<Action<float>> begin)
        {
            this.target = target;
            this.duration = duration;
            this.begin = begin;
        }

        internal override double Run(double dt)
        {
            if (set == null && begin != null && !Gone)
            {
                set = begin();
            }
            elapsed += dt;
            int count = Math.Max(loops, 1);
            if (duration <= 0 || (loops >= 0 && elapsed + 1e-6 >= (double)duration * count))
            {
                Apply(loopType == LoopType.Yoyo && count % 2 == 0 ? 0f : 1f);
                CyclesDone(count);
                return Math.Max(0, elapsed - (double)duration * count);
            }
            int cycle = (int)Math.Min(elapsed / duration, int.MaxValue);
            float p = (float)(elapsed / duration - cycle);
            Apply(loopType == LoopType.Yoyo && cycle % 2 == 1 ? 1 - p : p);
            CyclesDone(cycle);
            return -1;
        }

        void Apply(float p)
        {
            if (set != null && !Gone)
            {
                set(p);
            }
        }

        void CyclesDone(int cycles)
        {
            while (cyclesDone < cycles)
            {
                cyclesDone++;
                if (onStepComplete != null)
                {
                    onStepComplete();
                }
            }
        }
    }

    public class Sequence : Tween
    {
        readonly List<Tween> items = new List<Tween>();
        int index;

        public Sequence Append(Tween t)
        {
            TweenRunner.tweens.Remove(t);
            items.Add(t);
            return this;
        }

        public Sequence AppendInterval(float interval)
        {
            items.Add(new Tweener(null, interval, null));
            return this;
        }

        public Sequence AppendCallback(TweenCallback callback)
        {
            items.Add(new Tweener(null, 0, null) { onComplete = callback });
            return this;
        }

        internal override double Run(double dt)
        {
            for (; index < items.Count; index++)
            {
                dt = items[index].Advance(dt);
                if (dt < 0)
                {
                    return -1;
                }
            }
            return dt;
        }
    }

    public static class DOTween
    {
        public static Sequence Sequence()
        {
            return TweenRunner.Add(new Sequence());
        }
    }
}
