/*
 * Base behaviour for number-tracing pieces. Subclasses hide a node's key-point children, reveal
 * them later one after another with a growing scale tween, and report a finished trace through
 * onTraceEnd. SetBear is an empty hook for subclasses.
 */
using UnityEngine;
using DG.Tweening;

public class Number : MonoBehaviour
{
    public UnityEngine.Events.UnityAction<Transform> onTraceEnd;

    // Update is called once per frame
    void Update()
    {

    }

    protected void HideKeyPoints(Transform keyPointNode)
    {
        foreach (Transform keyPoint in keyPointNode)
        {
            keyPoint.gameObject.SetActive(false);
            keyPoint.localScale = Vector3.zero;
        }
    }

    protected void ShowKeyPoints(Transform keyPointNode, UnityEngine.Events.UnityAction onShowEnd)
    {
        float delay = 0f;
        float intervalTime = 0.2f;
        float showTime = 0.2f;
        foreach (Transform keyPoint in keyPointNode)
        {
            keyPoint.gameObject.SetActive(true);
            keyPoint.localScale = Vector3.zero;
            ScheduleManager.Schedule(() =>
            {
                keyPoint.DOScale(1f, showTime);
            }, delay);
            // Each point starts 0.2 s after the previous one. With three points the scales start
            // at 0, 0.2 and 0.4 s, and onShowEnd is scheduled for 0.6 + 0.5 = 1.1 s.
            delay += intervalTime;
        }
        ScheduleManager.Schedule(() =>
        {
            if (onShowEnd != null)
                onShowEnd.Invoke();

        }, delay + 0.5f);
    }

    public virtual void SetBear(Transform bear)
    {
    }
}
