// Stand-in for the LeanTween library: tweens that take a value from where it stands to a target over a time,
// eased, stepped once a frame by the Unity stand-in's frame loop.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Each tween records its start value when created and joins a shared list; every Step advances
/// each tween by the frame time, applies the eased fraction, and removes it once finished (then
/// runs its completion action) or once its object is destroyed.
/// </summary>
public enum LeanTweenType { linear, easeInOutCubic }

public class LTDescr
{
    internal GameObject owner;
    internal float duration, elapsed;
    internal Action<float> apply;
    internal LeanTweenType ease;
    internal Action onComplete;

    public LTDescr setEase(LeanTweenType type)
    {
        ease = type;
        return this;
    }

    public LTDescr setOnComplete(Action action)
    {
        onComplete = action;
        return this;
    }
}

public static class LeanTween
{
    internal static readonly List<LTDescr> tweens = new List<LTDescr>();

    public static LTDescr move(GameObject obj, Vector3 to, float time)
    {
        Vector3 from = obj.transform.position;
        return Add(obj, time, f => obj.transform.position = Vector3.Lerp(from, to, f));
    }

    public static LTDescr moveX(GameObject obj, float to, float time)
    {
        Vector3 from = obj.transform.position;
        return Add(obj, time, f => obj.transform.position = new Vector3(from.x + (to - from.x) * f, from.y, from.z));
    }

    public static LTDescr moveLocalY(GameObject obj, float to, float time)
    {
        Vector3 from = obj.transform.localPosition;
        return Add(obj, time, f => obj.transform.localPosition = new Vector3(from.x, from.y + (to - from.y) * f, from.z));
    }

    public static LTDescr scale(GameObject obj, Vector3 to, float time)
    {
        Vector3 from = obj.transform.localScale;
        return Add(obj, time, f => obj.transform.localScale = Vector3.Lerp(from, to, f));
    }

    /// <summary>to is in degrees about z.</summary>
    public static LTDescr rotateZ(GameObject obj, float to, float time)
    {
        float from = obj.transform.rotation.angleZ;
        return Add(obj, time, f => obj.transform.rotation = Quaternion.Euler(0, 0, from + (to - from) * f));
    }

    public static LTDescr alphaCanvas(CanvasGroup group, float to, float time)
    {
        float from = group.alpha;
        return Add(group.gameObject, time, f => group.alpha = from + (to - from) * f);
    }

    public static float easeInOutCubic(float start, float end, float t) => start + (end - start) * Ease(LeanTweenType.easeInOutCubic, t);

    private static float Ease(LeanTweenType type, float t) => type switch
    {
        LeanTweenType.easeInOutCubic => t < 0.5f ? 4 * t * t * t : 1 - MathF.Pow(2 - 2 * t, 3) / 2,
        _ => t,
    };

    private static LTDescr Add(GameObject owner, float time, Action<float> apply)
    {
        var tween = new LTDescr { owner = owner, duration = time, apply = apply };
        tweens.Add(tween);
        return tween;
    }

    /// <summary>One frame of every tween; one whose object is destroyed ends silently.</summary>
    internal static void Step()
    {
        foreach (LTDescr tween in tweens.ToList())
        {
            if (tween.owner.destroyed)
            {
                tweens.Remove(tween);
                continue;
            }
            tween.elapsed += Time.deltaTime;
            float f = tween.duration > 0 ? Math.Min(1, tween.elapsed / tween.duration) : 1;
            tween.apply(Ease(tween.ease, f));
            if (f >= 1)
            {
                tweens.Remove(tween);
                tween.onComplete?.Invoke();
            }
        }
    }
}
