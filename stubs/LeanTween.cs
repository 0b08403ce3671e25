// Stand-in for the LeanTween tweening library: each tween moves its value over its time on the
// frames, sets the end value at its end and then calls its OnComplete. There is no time scale here,
// so estimated time changes nothing.
using System;
using System.Collections.Generic;
using UnityEngine;

public enum LeanTweenType
{
    linear,
    easeInQuad,
    easeInBack
}

public class LTDescr
{
    internal GameObject target;
    internal float time;
    internal float elapsed;
    internal Action<float> apply;
    internal LeanTweenType ease;
    internal Action onComplete;

    public LTDescr setEase(LeanTweenType easeType)
    {
        ease = easeType;
        return this;
    }

    public LTDescr setOnComplete(Action onComplete)
    {
        this.onComplete = onComplete;
        return this;
    }

    public LTDescr setUseEstimatedTime(bool useEstimatedTime)
    {
        // The flag is ignored here; in LeanTween it makes the tween run on real time rather than
        // time scaled by Time.timeScale.
        return this;
    }

    internal float Eased(float fraction)
    {
        switch (ease)
        {
            case LeanTweenType.easeInQuad:
                return fraction * fraction;
            case LeanTweenType.easeInBack:
                return fraction * fraction * (2.70158f * fraction - 1.70158f);
        }
        return fraction;
    }
}

public static class LeanTween
{
    private static readonly List<LTDescr> tweens = new List<LTDescr>();

    public static LTDescr moveLocalX(GameObject gameObject, float to, float time)
    {
        Transform transform = gameObject.transform;
        float from = transform.localPosition.x;
        return Add(gameObject, time, fraction => transform.localPosition = new Vector3(from + (to - from) * fraction, transform.localPosition.y, transform.localPosition.z));
    }

    public static LTDescr scale(GameObject gameObject, Vector3 to, float time)
    {
        Transform transform = gameObject.transform;
        Vector3 from = transform.localScale;
        return Add(gameObject, time, fraction => transform.localScale = new Vector3(from.x + (to.x - from.x) * fraction, from.y + (to.y - from.y) * fraction, from.z + (to.z - from.z) * fraction));
    }

    private static LTDescr Add(GameObject target, float time, Action<float> apply)
    {
        LTDescr tween = new LTDescr { target = target, time = time, apply = apply };
        tweens.Add(tween);
        return tween;
    }

    // Advances every tween by one frame; those of destroyed objects are dropped.
    internal static void Tick(float step)
    {
        foreach (LTDescr tween in tweens.ToArray())
        {
            if (!tween.target)
            {
                tweens.Remove(tween);
                continue;
            }
            tween.elapsed += step;
            float fraction = Math.Min(1, tween.elapsed / tween.time);
            tween.apply(tween.Eased(fraction));
            if (fraction >= 1)
            {
                tweens.Remove(tween);
                tween.onComplete?.Invoke();
            }
        }
    }
}
