using UnityEngine;

public class SmokeAnimatedSprite : SfxAnimatedSprite
{
	public static string sfxTriggerName = "Smoke";

	public enum AnimType
	{
		Smoke,
		None
	}

	private static string[] animNames = new string[]
	{
		"smoke",
		""
	};

	public SmokeAnimatedSprite.AnimType currentAnim
	{
		get;
		set;
	}

	public override void Start()
	{
		base.Start();
		transform.localPosition = Vector3.zero;

		StopAnim();
		GameEventManager.OnAnimSfxEvent += OnAnimSfxEvent;
	}

	private void OnDestroy()
	{
		GameEventManager.OnAnimSfxEvent -= OnAnimSfxEvent;
	}

	private void OnAnimSfxEvent(GameObject gameObject, AnimationEventInfo aei)
	{
		if(gameObject == transform.parent.gameObject)
		{
			if(aei.triggerName.Equals(sfxTriggerName))
			{
				transform.position = Helper.FindPawnSfxPosition(pawn, aei.locatorName);
				mirrorOrientation = pawn.shouldFlipFacingDirection;
				PlayAnim(SmokeAnimatedSprite.AnimType.Smoke);
			}
		}
	}

	public void PlayAnim(SmokeAnimatedSprite.AnimType animType)
	{
		PlayAnim(animNames[(int)animType]);
		currentAnim = animType;
	}

	public override void StopAnim()
	{
		base.StopAnim();
		currentAnim = SmokeAnimatedSprite.AnimType.None;
	}
}
