using UnityEngine;

// The smoke effect of the SFX sprite family: Pawn loads its prefab for pawns whose animations use this trigger.
public class SmokeAnimatedSprite : SfxAnimatedSprite
{
	public static string sfxTriggerName = "Smoke";
}
