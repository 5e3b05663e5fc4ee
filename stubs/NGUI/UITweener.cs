// Stand-in for NGUI's UITweener: the base of the tweens; advances a 0..1 factor over frames
// (after a delay, on real or scaled time), eases it, and on the end calls onFinished and eventReceiver.
using UnityEngine;

public abstract class UITweener : MonoBehaviour
{
	public enum Method
	{
		Linear,
		EaseIn,
		EaseOut,
		EaseInOut,
		BounceIn,
		BounceOut,
	}

	public enum Style
	{
		Once,
		Loop,
		PingPong,
	}

	public delegate void OnFinished(UITweener tween);

	public Method method = Method.Linear;
	public Style style = Style.Once;
	public float delay = 0f;
	public float duration = 1f;
	public bool ignoreTimeScale = true;
	public string callWhenFinished;
	public OnFinished onFinished;

	// Object that gets callWhenFinished (with this tween) when the tween ends; none by default.
	public GameObject eventReceiver { get; set; }

	float mFactor = 0f;
	float mDirection = 1f;
	bool mStarted = false;
	float mStartTime = 0f;
	float mLastRealTime = 0f;

	public float tweenFactor
	{
		get { return mFactor; }
	}

	float amountPerDelta
	{
		get { return (duration > 0f) ? mDirection / duration : mDirection * 1000f; }
	}

	float Now
	{
		get { return ignoreTimeScale ? Time.realtimeSinceStartup : Time.time; }
	}

	void Update()
	{
		if (!mStarted)
		{
			mStarted = true;
			mStartTime = Now + delay;
			mLastRealTime = Time.realtimeSinceStartup;
		}
		float delta = Time.deltaTime;
		if (ignoreTimeScale)
		{
			delta = Time.realtimeSinceStartup - mLastRealTime;
			mLastRealTime = Time.realtimeSinceStartup;
		}
		if (Now < mStartTime)
		{
			return;
		}

		mFactor += amountPerDelta * delta;

		if (style == Style.Loop)
		{
			if (mFactor > 1f) mFactor -= Mathf.Floor(mFactor);
			else if (mFactor < 0f) mFactor += Mathf.Ceil(-mFactor);
		}
		else if (style == Style.PingPong)
		{
			if (mFactor > 1f)
			{
				mFactor = 1f - (mFactor - Mathf.Floor(mFactor));
				mDirection = -mDirection;
			}
			else if (mFactor < 0f)
			{
				mFactor = -mFactor;
				mFactor -= Mathf.Floor(mFactor);
				mDirection = -mDirection;
			}
		}

		if (style == Style.Once && ((mDirection > 0f && mFactor >= 1f) || (mDirection < 0f && mFactor <= 0f)))
		{
			mFactor = Mathf.Clamp01(mFactor);
			Sample(mFactor, true);
			// Disabled before the callbacks, so that a callback may start this tween again.
			enabled = false;
			if (onFinished != null)
			{
				onFinished(this);
			}
			if (eventReceiver != null && !string.IsNullOrEmpty(callWhenFinished))
			{
				eventReceiver.SendMessage(callWhenFinished, this, SendMessageOptions.DontRequireReceiver);
			}
		}
		else
		{
			Sample(mFactor, false);
		}
	}

	public void Sample(float factor, bool isFinished)
	{
		float val = Mathf.Clamp01(factor);
		switch (method)
		{
			case Method.EaseIn:
				val = 1f - Mathf.Sin(0.5f * Mathf.PI * (1f - val));
				break;
			case Method.EaseOut:
				val = Mathf.Sin(0.5f * Mathf.PI * val);
				break;
			case Method.EaseInOut:
				val = 0.5f - 0.5f * Mathf.Cos(Mathf.PI * val);
				break;
			case Method.BounceIn:
				val = 1f - Bounce(1f - val);
				break;
			case Method.BounceOut:
				val = Bounce(val);
				break;
		}
		OnUpdate(val, isFinished);
	}

	static float Bounce(float val)
	{
		if (val < 1f / 2.75f)
		{
			return 7.5625f * val * val;
		}
		if (val < 2f / 2.75f)
		{
			val -= 1.5f / 2.75f;
			return 7.5625f * val * val + 0.75f;
		}
		if (val < 2.5f / 2.75f)
		{
			val -= 2.25f / 2.75f;
			return 7.5625f * val * val + 0.9375f;
		}
		val -= 2.625f / 2.75f;
		return 7.5625f * val * val + 0.984375f;
	}

	// Plays the tween forward (from -> to) or in reverse (to -> from), from where it is.
	public void Play(bool forward)
	{
		mDirection = forward ? 1f : -1f;
		if (style == Style.Once && ((forward && mFactor >= 1f) || (!forward && mFactor <= 0f)))
		{
			mFactor = forward ? 0f : 1f;
		}
		enabled = true;
	}

	// Puts the tween back at its start (the "from" end for the current direction) and re-arms its delay.
	public void Reset()
	{
		mStarted = false;
		mFactor = (mDirection < 0f) ? 1f : 0f;
		Sample(mFactor, false);
	}

	protected abstract void OnUpdate(float factor, bool isFinished);

	// Gets (or adds) the tween of type T on go and restarts it forward over duration seconds.
	public static T Begin<T>(GameObject go, float duration) where T : UITweener
	{
		T comp = go.GetComponent<T>();
		if (comp == null)
		{
			comp = go.AddComponent<T>();
		}
		comp.mStarted = false;
		comp.duration = duration;
		comp.mFactor = 0f;
		comp.mDirection = 1f;
		comp.style = Style.Once;
		comp.enabled = true;
		return comp;
	}
}
