/*
 * Reuses the ShoryukenSfx particle behaviour and changes only the start and stop trigger names it
 * listens for.
 */
using UnityEngine;

public class LightningKickSfx : ShoryukenSfx
{
	public static string sfxTriggerName = "LightningKickStart";
	public static string sfxTriggerNameStop = "LightningKickStop";

	protected override string GetTriggerNameStart()
	{
		return sfxTriggerName;
	}

	protected override string GetTriggerNameStop()
	{
		return sfxTriggerNameStop;
	}
}
