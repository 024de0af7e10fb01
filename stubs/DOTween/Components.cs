// Stand-in for the DOTween tweening library's scene components, DOTweenAnimation and DOTweenPath:
// each runs one tween set up by the scene's data when DOPlay is called, and DOPause pauses it.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

namespace DG.Tweening
{
    public abstract class DOTweenComponent : MonoBehaviour
    {
        public float duration = 1;
        public int loops = 1;
        public LoopType loopType;
        public UnityEvent onComplete = new UnityEvent();
        Tweener tween;

        // Starts the tween the first time; later calls resume it if paused. A finished tween stays
        // finished.
        public void DOPlay()
        {
            if (tween == null)
            {
                tween = ShortcutExtensions.Make(this, duration, Begin);
                tween.loops = loops;
                tween.loopType = loopType;
                tween.onComplete = onComplete.Invoke;
                tween.onStepComplete = StepComplete;
            }
            tween.paused = false;
        }

        public void DOPause()
        {
            if (tween != null)
            {
                tween.paused = true;
            }
        }

        // Reads the start value and gives the setter for a progress from 0 to 1.
        internal abstract Action<float> Begin();

        internal virtual void StepComplete()
        {
        }
    }

    // Turns its object: local Euler angles go from the current ones to endValue in each loop.
    public class DOTweenAnimation : DOTweenComponent
    {
        public Vector3 endValue;

        internal override Action<float> Begin()
        {
            Vector3 from = transform.localRotation.eulerAngles;
            return p => transform.localRotation = Quaternion.Euler(from + (endValue - from) * p);
        }
    }

    // Moves its object at an even speed from where it stands through the way-points (world
    // positions). onStepComplete is raised at the end of each loop, onComplete after the last.
    public class DOTweenPath : DOTweenComponent
    {
        public List<Vector3> wps = new List<Vector3>();
        public UnityEvent onStepComplete = new UnityEvent();

        internal override Action<float> Begin()
        {
            List<Vector3> points = new List<Vector3> { transform.position };
            points.AddRange(wps);
            float[] at = new float[points.Count];
            for (int i = 1; i < points.Count; i++)
            {
                at[i] = at[i - 1] + Vector3.Distance(points[i - 1], points[i]);
            }
            int last = points.Count - 1;
            return p =>
            {
                float d = p * at[last];
                int i = 1;
                while (i < last && at[i] < d)
                {
                    i++;
                }
                float seg = at[i] - at[i - 1];
                transform.position = seg > 0 ? points[i - 1] + (points[i] - points[i - 1]) * ((d - at[i - 1]) / seg) : points[i];
            };
        }

        internal override void StepComplete()
        {
            onStepComplete.Invoke();
        }
    }
}
