// Stand-in for NGUI's tweens (UITweener, TweenScale, TweenColor): they play over their duration, then tell their receiver (outside code, not rebuilt).
using UnityEngine;

public abstract class UITweener : MonoBehaviour
{
    public float duration = 1f;
    // As in NGUI, tweens run on real time by default, so they also play while the game is paused.
    public bool ignoreTimeScale = true;
    public GameObject eventReceiver;
    public string callWhenFinished;

    float factor;
    float amountPerDelta = 1f;
    float lastRealTime = -1f;

    float AmountPerDelta { get { return Mathf.Sign(amountPerDelta) * (duration > 0f ? 1f / duration : 1000f); } }

    void OnEnable() { lastRealTime = Time.realtimeSinceStartup; }

    void Update()
    {
        float now = Time.realtimeSinceStartup;
        float delta = ignoreTimeScale ? Mathf.Max(0f, now - (lastRealTime < 0f ? now : lastRealTime)) : Time.deltaTime;
        lastRealTime = now;
        factor += AmountPerDelta * delta;
        // Unlike NGUI's UITweener, which can loop or ping-pong by its style, this stub only plays
        // once and stops at whichever end it is heading for.
        if (factor > 1f || factor < 0f)
        {
            factor = Mathf.Clamp01(factor);
            OnUpdate(factor);
            if (eventReceiver != null && !string.IsNullOrEmpty(callWhenFinished))
                eventReceiver.SendMessage(callWhenFinished, this, SendMessageOptions.DontRequireReceiver);
            if ((factor == 1f && amountPerDelta > 0f) || (factor == 0f && amountPerDelta < 0f)) enabled = false;
        }
        else OnUpdate(factor);
    }

    public void Play(bool forward)
    {
        amountPerDelta = forward ? 1f : -1f;
        lastRealTime = Time.realtimeSinceStartup;
        enabled = true;
        Update();
    }

    public void Reset()
    {
        factor = amountPerDelta < 0f ? 1f : 0f;
        OnUpdate(factor);
    }

    protected abstract void OnUpdate(float factor);
}

public class TweenScale : UITweener
{
    public Vector3 from = Vector3.one;
    public Vector3 to = Vector3.one;

    protected override void OnUpdate(float factor) { transform.localScale = from * (1f - factor) + to * factor; }
}

public class TweenColor : UITweener
{
    public Color from = Color.white;
    public Color to = Color.white;

    protected override void OnUpdate(float factor)
    {
        UIWidget widget = GetComponentInChildren<UIWidget>();
        if (widget != null) widget.color = Color.Lerp(from, to, factor);
    }
}
