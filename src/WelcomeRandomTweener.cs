using UnityEngine;

public class WelcomeRandomTweener : MonoBehaviour {

	private UITweener[] tweeners;

	// Some tweeners loop on a Ping Pong. They have to be played in a certain direction
	private bool isPlayingForward = true;
	
	public bool isActive = true;

	public float randomMeanValue = 5.0f;					// Random tween frequency
	public float randomGap = 2.0f;

	private float timer;
	private bool playingTweener;
	private bool pingPong;
	private bool started;

	private bool justStarted = true;

	private void Start() {
		tweeners = this.GetComponents<UITweener>();
		if (tweeners == null || tweeners.Length < 1) {
			Debug.Log("Error: tweeners not found on " + gameObject);
		}
		// Only the first tweener's end drives the cycle for all of them.
		tweeners[0].onFinished += OnTweenEnd;
		if (tweeners[0].style == UITweener.Style.PingPong) {
			// Ping-pong is emulated: tweeners become Once, and OnTweenEnd plays them back in
			// reverse.
			pingPong = true;
			foreach (UITweener t in tweeners) {
				// as there are two tweens (forward and backward)
				t.style = UITweener.Style.Once;
			}
		}

		if (isActive) {
			Activate();
		} else {
			Deactivate();
		}
		// started lets OnDestroy remove the handler only if Start subscribed it.
		started = true;
	}

	
	private void OnDestroy() {
		if (started) {
			tweeners[0].onFinished -= OnTweenEnd;
		}
	}

	public void Switch() {
		if (isActive) {
			Deactivate();
		} else {
			Activate();
		}
	}

	// activate random tweener
	private void Activate() {
		isActive = true;
		playingTweener = false;
		// The next play falls between mean-gap and mean+gap real seconds from now: 5 ± 2 gives 3
		// to 7 s.
		timer = Time.realtimeSinceStartup + Random.Range(randomMeanValue - randomGap, randomMeanValue + randomGap);
	}
					
	private void Deactivate() {
		isActive = false;
		foreach (UITweener t in tweeners) {
			t.enabled = false;
		}
		playingTweener = false;
	}

	public void PlayTweener() {

		foreach (UITweener t in tweeners) {
			t.enabled = true;
		}

		// ping pong or 50% backward
		bool forward = pingPong || Random.Range(0.0f, 1.0f) >= 0.5f;
		if (forward == isPlayingForward && !pingPong) {
			foreach (UITweener t in tweeners) {
				t.Reset();
			}
			// when forward is in the same way as the previous one, reset so the tween plays again
		}

		// Launch tween
		foreach (UITweener t in tweeners) {
			t.Play(forward);
		}
		isPlayingForward = forward;
		playingTweener = true;
	}

	// Tween has finished vibrating
	public void OnTweenEnd(UITweener t) {
		if (pingPong && isPlayingForward) {
			// play backward
			foreach (UITweener t2 in tweeners) {
				t2.Play(false);
			}
			// After the backward leg, isPlayingForward is false, so the next end stops and
			// reschedules.
			isPlayingForward = !isPlayingForward;
		} else {
			// we are finished
			StopTweener();
			Activate();		// plan next shot of tweener
		}
	}

	private void StopTweener() {
		foreach (UITweener t in tweeners) {
			t.enabled = false;
		}
		playingTweener = false;
	}

	void Update() {

		if (justStarted) {
			// The first Update rewinds and disables every tweener, so none runs before the timer
			// fires.
			foreach (UITweener tweener in tweeners) {
				tweener.Reset();
				tweener.enabled = false;
			}
			justStarted = false;
		}

		if(isActive && !playingTweener) {
			// realtimeSinceStartup keeps the schedule independent of Time.timeScale.
			if(Time.realtimeSinceStartup > timer) {
				PlayTweener();
			}
		}
	}

}
