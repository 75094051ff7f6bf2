// Stand-in for NGUI 2.x's tweens: UITweener with TweenColor and TweenScale, and
// AnimationOrTween.Direction. A tween runs in Update while enabled, from its current point towards
// the end its direction names, then disables itself and reports that it finished.
using UnityEngine;

namespace AnimationOrTween
{
    public enum Direction { Reverse = -1, Toggle = 0, Forward = 1 }
}

public abstract class UITweener : MonoBehaviour
{
    public delegate void OnFinished(UITweener tween);

    public OnFinished onFinished;
    public float duration = 1f;
    public GameObject eventReceiver;
    public string callWhenFinished;

    float m_fSign = 1f;
    float m_fFactor;

    public AnimationOrTween.Direction direction
    {
        get { return m_fSign < 0 ? AnimationOrTween.Direction.Reverse : AnimationOrTween.Direction.Forward; }
    }

    public void Play(bool forward)
    {
        m_fSign = forward ? 1f : -1f;
        enabled = true;
    }

    void Update()
    {
        // Steps the factor linearly by Time.deltaTime and stops at either end. NGUI's tweener also
        // offers easing methods and loop and ping-pong styles, which this stub lacks.
        m_fFactor += m_fSign * (duration > 0 ? Time.deltaTime / duration : 1f);
        if (m_fFactor > 0f && m_fFactor < 1f)
        {
            OnUpdate(m_fFactor);
            return;
        }
        m_fFactor = Mathf.Clamp01(m_fFactor);
        OnUpdate(m_fFactor);
        enabled = false;
        if (onFinished != null) onFinished(this);
        if (eventReceiver != null && !string.IsNullOrEmpty(callWhenFinished))
        {
            eventReceiver.SendMessage(callWhenFinished, this, SendMessageOptions.DontRequireReceiver);
        }
    }

    protected abstract void OnUpdate(float factor);
}

public class TweenColor : UITweener
{
    public Color from = Color.white;
    public Color to = Color.white;

    protected override void OnUpdate(float factor)
    {
        UIWidget widget = GetComponent<UIWidget>();
        if (widget != null) widget.color = Color.Lerp(from, to, factor);
    }
}

public class TweenScale : UITweener
{
    public Vector3 from = Vector3.one;
    public Vector3 to = Vector3.one;

    protected override void OnUpdate(float factor)
    {
        transform.localScale = Vector3.Lerp(from, to, factor);
    }
}
