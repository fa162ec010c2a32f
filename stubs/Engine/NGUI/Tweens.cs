// Stand-in for NGUI's tweens (UITweener, TweenScale, TweenColor): an enabled tween jumps to its end value at its next Update.
using UnityEngine;

public abstract class UITweener : MonoBehaviour
{
	public enum Method
	{
		Linear,
		EaseInOut,
	}

	public Method method = Method.Linear;

	// Every tween here plays forward: it ends at its end value.
	protected virtual void Update()
	{
		Sample(1f, true);
		enabled = false;
	}

	/// <summary>Applies the value at the factor (0 start, 1 end).</summary>
	public void Sample(float factor, bool isFinished)
	{
		OnUpdate(Mathf.Clamp01(factor), isFinished);
	}

	/// <summary>Back to the start value.</summary>
	public void ResetToBeginning()
	{
		Sample(0f, false);
	}

	public void PlayForward() { enabled = true; }

	protected abstract void OnUpdate(float factor, bool isFinished);

	/// <summary>The tween of type T on the object (added when missing), set to play from now.</summary>
	public static T Begin<T>(GameObject go) where T : UITweener
	{
		T comp = go.GetComponent<T>();
		if (comp == null) comp = go.AddComponent<T>();
		comp.enabled = true;
		return comp;
	}

	// A finished Begin with no duration applies its end value at once, as NGUI does.
	protected static T Finish<T>(T comp, float duration) where T : UITweener
	{
		if (duration <= 0f)
		{
			comp.Sample(1f, true);
			comp.enabled = false;
		}
		return comp;
	}
}

/// <summary>Tweens the local scale.</summary>
public class TweenScale : UITweener
{
	public Vector3 from = Vector3.one;
	public Vector3 to = Vector3.one;

	public Vector3 value
	{
		get { return transform.localScale; }
		set { transform.localScale = value; }
	}

	protected override void OnUpdate(float factor, bool isFinished) { value = from + (to - from) * factor; }

	public static TweenScale Begin(GameObject go, float duration, Vector3 scale)
	{
		TweenScale comp = Begin<TweenScale>(go);
		comp.from = comp.value;
		comp.to = scale;
		return Finish(comp, duration);
	}
}

/// <summary>Tweens the colour of the widget on the object; nothing sets its colours, so it stays white (NGUI's default from and to).</summary>
public class TweenColor : UITweener
{
	protected override void OnUpdate(float factor, bool isFinished)
	{
		UIWidget w = GetComponent<UIWidget>();
		if (w != null) w.color = Color.white;
	}
}
