// Stand-in for the NGUI plug-in (plain: only what the game calls), written from the game's
// calls and NGUI's documented behaviour. Global namespace, as the real plug-in is.
// Tweens: a tween moves its factor from 0 to 1 (or back) over `duration` seconds, one step each
// Update, and writes the value between `from` and `to` that the factor gives.
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Base of the tweens. An enabled tween runs while its object is active (so a tween left
/// enabled in a prefab plays when the object becomes active). A Once tween, at its end, writes
/// the end value, disables itself and runs onFinished (with UITweener.current set to it).
/// </summary>
public abstract class UITweener : MonoBehaviour
{
    public enum Style { Once, Loop, PingPong }
    public enum Method { Linear, EaseIn, EaseOut, EaseInOut, BounceIn, BounceOut }

    /// <summary>The tween whose onFinished is running.</summary>
    public static UITweener current;

    public Method method = Method.Linear;
    public Style style = Style.Once;
    /// <summary>Maps the eased factor (0..1) to the value's factor; null or keyless leaves it as it is.</summary>
    public AnimationCurve animationCurve;
    /// <summary>Use the unscaled frame time (the tween runs while the game is paused).</summary>
    public bool ignoreTimeScale = true;
    /// <summary>Seconds to wait after the tween starts playing.</summary>
    public float delay = 0f;
    /// <summary>Seconds from 0 to 1.</summary>
    public float duration = 1f;
    /// <summary>Run when a Once tween ends.</summary>
    public List<EventDelegate> onFinished = new List<EventDelegate>();

    [SerializeField] private float mFactor = 0f;
    [SerializeField] private int mDirection = 1;
    private bool mStarted = false;
    private float mDelayLeft = 0f;

    /// <summary>Factor change per second (negative when playing in reverse).</summary>
    public float amountPerDelta
    {
        get { return (mDirection < 0 ? -1f : 1f) * (duration > 0f ? 1f / duration : 1000f); }
    }

    void Update()
    {
        float delta = ignoreTimeScale ? Time.unscaledDeltaTime : Time.deltaTime;
        if (!mStarted)
        {
            mStarted = true;
            mDelayLeft = delay;
        }
        if (mDelayLeft > 0f)
        {
            mDelayLeft -= delta;
            return;
        }

        mFactor += amountPerDelta * delta;

        if (style == Style.Loop)
        {
            if (mFactor > 1f || mFactor < 0f) mFactor -= (float)System.Math.Floor(mFactor);
        }
        else if (style == Style.PingPong)
        {
            if (mFactor > 1f)
            {
                mFactor = Clamp01(2f - mFactor);
                mDirection = -mDirection;
            }
            else if (mFactor < 0f)
            {
                mFactor = Clamp01(-mFactor);
                mDirection = -mDirection;
            }
        }

        if (style == Style.Once && (mDirection >= 0 ? mFactor >= 1f : mFactor <= 0f))
        {
            mFactor = Clamp01(mFactor);
            Sample(mFactor, true);
            enabled = false;
            UITweener before = current;
            current = this;
            try
            {
                EventDelegate.Execute(onFinished);
            }
            finally
            {
                current = before;
            }
        }
        else
        {
            Sample(mFactor, false);
        }
    }

    /// <summary>Plays toward `to` from where the tween is.</summary>
    public void PlayForward() { Play(true); }

    /// <summary>Plays toward `from` from where the tween is.</summary>
    public void PlayReverse() { Play(false); }

    /// <summary>Sets the direction and enables the tween (its delay starts again if it was stopped).</summary>
    public void Play(bool forward)
    {
        mDirection = forward ? 1 : -1;
        if (!enabled)
        {
            mStarted = false;
            enabled = true;
        }
    }

    /// <summary>
    /// Goes back to the start of the current direction (from when playing forward, to when in
    /// reverse) and writes that value; the delay starts again.
    /// </summary>
    public void ResetToBeginning()
    {
        mStarted = false;
        mFactor = mDirection < 0 ? 1f : 0f;
        Sample(mFactor, false);
    }

    /// <summary>Writes the value for the factor (after the method's easing and the curve).</summary>
    public void Sample(float factor, bool isFinished)
    {
        float val = Clamp01(factor);
        const float halfPi = (float)(System.Math.PI * 0.5);
        switch (method)
        {
            case Method.EaseIn: val = 1f - (float)System.Math.Cos(val * halfPi); break;
            case Method.EaseOut: val = (float)System.Math.Sin(val * halfPi); break;
            case Method.EaseInOut: val = 0.5f - 0.5f * (float)System.Math.Cos(val * System.Math.PI); break;
            case Method.BounceIn: val = 1f - BounceOut(1f - val); break;
            case Method.BounceOut: val = BounceOut(val); break;
        }
        if (animationCurve != null && animationCurve.length > 0) val = animationCurve.Evaluate(val);
        OnUpdate(val, isFinished);
    }

    /// <summary>Writes the value for the (eased) factor.</summary>
    protected abstract void OnUpdate(float factor, bool isFinished);

    /// <summary>Adds the callback to onFinished (unless an equal one is there).</summary>
    public void AddOnFinished(EventDelegate.Callback del) { EventDelegate.Add(onFinished, del); }

    /// <summary>Adds the delegate to onFinished (unless an equal one is there).</summary>
    public void AddOnFinished(EventDelegate del) { EventDelegate.Add(onFinished, del); }

    internal static float Clamp01(float v)
    {
        return v < 0f ? 0f : (v > 1f ? 1f : v);
    }

    internal static float Lerp(float a, float b, float t)
    {
        return a + (b - a) * t;
    }

    internal static Vector3 Lerp(Vector3 a, Vector3 b, float t)
    {
        return new Vector3(a.x + (b.x - a.x) * t, a.y + (b.y - a.y) * t, a.z + (b.z - a.z) * t);
    }

    private static float BounceOut(float v)
    {
        const float k = 7.5625f;
        if (v < 1f / 2.75f) return k * v * v;
        if (v < 2f / 2.75f) { v -= 1.5f / 2.75f; return k * v * v + 0.75f; }
        if (v < 2.5f / 2.75f) { v -= 2.25f / 2.75f; return k * v * v + 0.9375f; }
        v -= 2.625f / 2.75f;
        return k * v * v + 0.984375f;
    }
}

/// <summary>Tweens the local position (the world position when worldSpace).</summary>
public class TweenPosition : UITweener
{
    public Vector3 from;
    public Vector3 to;
    public bool worldSpace = false;

    protected override void OnUpdate(float factor, bool isFinished)
    {
        Vector3 v = Lerp(from, to, factor);
        if (worldSpace) transform.position = v;
        else transform.localPosition = v;
    }
}

/// <summary>Tweens the local scale.</summary>
public class TweenScale : UITweener
{
    public Vector3 from = new Vector3(1f, 1f, 1f);
    public Vector3 to = new Vector3(1f, 1f, 1f);

    protected override void OnUpdate(float factor, bool isFinished)
    {
        transform.localScale = Lerp(from, to, factor);
    }
}

/// <summary>Tweens the colour of the widget on the same object.</summary>
public class TweenColor : UITweener
{
    public Color from = new Color(1f, 1f, 1f, 1f);
    public Color to = new Color(1f, 1f, 1f, 1f);

    protected override void OnUpdate(float factor, bool isFinished)
    {
        Color c = new Color(Lerp(from.r, to.r, factor), Lerp(from.g, to.g, factor),
            Lerp(from.b, to.b, factor), Lerp(from.a, to.a, factor));
        UIWidget w = GetComponent<UIWidget>();
        if (w != null) w.color = c;
    }
}

/// <summary>Tweens the alpha of the widget or panel on the same object.</summary>
public class TweenAlpha : UITweener
{
    public float from = 1f;
    public float to = 1f;

    protected override void OnUpdate(float factor, bool isFinished)
    {
        UIRect r = GetComponent<UIRect>();
        if (r != null) r.alpha = Lerp(from, to, factor);
    }
}

/// <summary>Tweens the local rotation, between two sets of Euler angles.</summary>
public class TweenRotation : UITweener
{
    public Vector3 from;
    public Vector3 to;

    protected override void OnUpdate(float factor, bool isFinished)
    {
        transform.localRotation = Quaternion.Euler(Lerp(from, to, factor));
    }
}
