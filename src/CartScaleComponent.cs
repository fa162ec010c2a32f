/*
 * Gives a card hover, press and drag-out scale tweens, and lifts all its child widgets' depths
 * while hovered. `Start` records each widget's original depth and the base scale `mScale`. The
 * handlers tween relative to `mScale` and restore or raise depths from the recorded values. Every
 * handler except `OnSelect` does nothing while `InfoComponent.ComponentInfo.isActive` is true.
 * `OnPress` and `OnHover` call `Start` themselves if it hasn't run yet.
 */
using UnityEngine;
using System.Collections;

public class CartScaleComponent : MonoBehaviour
{
    public float duration = 0.2f;

    /// <summary>
    /// Target that will be tweened. Can be UI widgets, or transforms.
    /// </summary>

    public Transform tweenTarget;

    /// <summary>
    /// Scale to set when a mouse hovers over the button.
    /// </summary>

    private Vector3 hover = new Vector3(1.15f, 1.15f, 1.15f);
    
    private Vector3 pressed = new Vector3(1.05f, 1.05f, 1.05f);
    
    /// <summary>
    /// Amount added to each widget's recorded depth while raised, for example 10 becomes 16.
    /// </summary>
    private int depthRaise = 6;
    
    private UIWidget[] widgets;
    
    private int[] depths;

    private bool recalculateDepth = true;
    
    private Vector3 mScale;

    private bool mStarted = false;

    private bool isCoroutine = false;
    
    public bool RecalculateDepth 
    { 
        set 
        {
            recalculateDepth = value;
        } 
    }

    private void Start()
    {
        widgets = GetComponentsInChildren<UIWidget>();
        depths = new int[widgets.Length];
        for (int i = 0; i < depths.Length; i++) 
        {
            depths[i] = widgets[i].depth;
        }
        if (!mStarted)
        {
            mStarted = true;
            if (tweenTarget == null) tweenTarget = transform;
            mScale = tweenTarget.localScale;
        }
        // These replace the field initializers, so the tweens use 1.5 for hover and 1.4 for press.
        hover = Vector3.one * 1.5F;
        pressed = Vector3.one * 1.4F;
    }

    private void OnEnable ()
    {
        if (mStarted) OnHover(UICamera.IsHighlighted(gameObject));
    }

    private void OnDisable ()
    {
        // A disabled object's coroutines stop, so no delayed reset is pending any more.
        isCoroutine = false;
        if (mStarted && tweenTarget != null)
        {
            TweenScale ts = tweenTarget.GetComponent<TweenScale>();
            if (ts != null)
            {
                ts.value = mScale;
                ts.enabled = false;
            }
        }
    }

    private void OnPress (bool isPressed)
    {
        if(InfoComponent.ComponentInfo.isActive) return;
        if(recalculateDepth)
        {
            for(int i = 0; i < depths.Length; i++)
            {
                // Flips between raised and original: a widget at 16 with a recorded 10 drops back
                // to 10, and any other depth is set to 16.
                widgets[i].depth = widgets[i].depth == depths[i] + depthRaise ?depths[i]: depths[i] + depthRaise;
            }
        }
        
        if (enabled)
        {
            if (!mStarted) Start();
            // A press scales to 1.4 × `mScale`; a release goes to 1.5 × `mScale` if still
            // highlighted, otherwise back to `mScale`.
            TweenScale.Begin(tweenTarget.gameObject, duration, isPressed ? Vector3.Scale(mScale, pressed) : (UICamera.IsHighlighted(gameObject) ? Vector3.Scale(mScale, hover) : mScale)).method = UITweener.Method.EaseInOut;
        }
    }

    private void OnHover (bool isOver)
    {
        if (InfoComponent.ComponentInfo.isActive) return;
        if (recalculateDepth)
        {
            for (int i = 0; i < depths.Length; i++)
            {
                widgets[i].depth = isOver ? depths[i] + depthRaise : depths[i];
            }
        }
        if (enabled)
        {
            if (!mStarted) Start();
            TweenScale.Begin(tweenTarget.gameObject, duration, isOver ? Vector3.Scale(mScale, hover) : mScale).method = UITweener.Method.EaseInOut;
        }
    }

    /// <summary>
    /// Tween the scale.
    /// </summary>
    public void OnDragOut ()
    {
        if(InfoComponent.ComponentInfo.isActive)return;
        if (recalculateDepth)
        {
            for (int i = 0; i < depths.Length; i++)
            {
                widgets[i].depth = depths[i];
            }
        }
        TweenScale.Begin(tweenTarget.gameObject, duration, mScale).method = UITweener.Method.EaseInOut;
        // A second reset to `mScale` follows 0.15 s later; `isCoroutine` keeps repeated drag-outs
        // from stacking timers.
        if(!isCoroutine)StartCoroutine(ToStartScale());
        isCoroutine = true;
    }

    private IEnumerator ToStartScale()
    {
        yield return new WaitForSeconds(0.15f);
        TweenScale.Begin(tweenTarget.gameObject, duration, mScale).method = UITweener.Method.EaseInOut;
        isCoroutine = false;
    }

    private void OnSelect(bool isSelected )
    { 
        if(enabled)
        {
            // Deselection always removes the hover state, but selection adds it only under the
            // controller scheme.
            if(!isSelected || UICamera.currentScheme == UICamera.ControlScheme.Controller)
            {
                OnHover(isSelected);
            }
        }
    }
}
