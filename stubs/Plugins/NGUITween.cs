// Stand-in for NGUI's tweens: UITweener, TweenAlpha, TweenPosition, UIPlayTween. A tween runs in
// Update over its duration by Time.deltaTime (0 is at once), then disables itself.
using UnityEngine;

public abstract class UITweener : MonoBehaviour
{
	public float duration = 1f;
	[SerializeField] protected bool mForward = true;
	[SerializeField] protected float mFactor;
	public System.Action onFinished;   // called when the tween reaches its end (set in the scene)

	protected void Update()
	{
		float step = duration > 0 ? Time.deltaTime / duration : 1f;
		mFactor = Mathf.Clamp01(mFactor + (mForward ? step : -step));
		Sample(mFactor);
		if (mFactor == (mForward ? 1f : 0f)) { enabled = false; onFinished?.Invoke(); }
	}

	public void Play(bool forward)
	{
		mForward = forward;
		enabled = true;
		Update();
	}

	public void ResetToBeginning()
	{
		mFactor = mForward ? 0f : 1f;
		Sample(mFactor);
	}

	public void Sample(float factor) => OnUpdate(factor);
	protected abstract void OnUpdate(float factor);

	// The object's tween of type T (added when missing), reset to play forward over duration.
	public static T Begin<T>(GameObject go, float duration) where T : UITweener
	{
		var comp = go.GetComponent<T>() ?? go.AddComponent<T>();
		comp.mForward = true;
		comp.mFactor = 0;
		comp.duration = duration;
		comp.enabled = true;
		return comp;
	}
}

public class TweenAlpha : UITweener
{
	public float from = 1f, to = 1f;

	// The alpha of the object's widget or panel.
	public float value
	{
		get { var r = GetComponent<UIRect>(); return r ? r.alpha : 1f; }
		set { var r = GetComponent<UIRect>(); if (r) r.alpha = value; }
	}

	protected override void OnUpdate(float f) => value = f >= 1 ? to : Mathf.Lerp(from, to, f);

	public static TweenAlpha Begin(GameObject go, float duration, float alpha)
	{
		var comp = Begin<TweenAlpha>(go, duration);
		comp.from = comp.value;
		comp.to = alpha;
		if (duration <= 0) { comp.Sample(1f); comp.enabled = false; }
		return comp;
	}
}

public class TweenPosition : UITweener
{
	public Vector3 from, to;

	protected override void OnUpdate(float f) => transform.localPosition = f >= 1 ? to : Vector3.Lerp(from, to, f);

	public static TweenPosition Begin(GameObject go, float duration, Vector3 pos)
	{
		var comp = Begin<TweenPosition>(go, duration);
		comp.from = go.transform.localPosition;
		comp.to = pos;
		if (duration <= 0) { comp.Sample(1f); comp.enabled = false; }
		return comp;
	}
}

public class UIPlayTween : MonoBehaviour
{
	// Plays the object's tweens forward or backward.
	public void Play(bool forward)
	{
		foreach (var tw in GetComponents<UITweener>()) tw.Play(forward);
	}
}
