// Stand-in for the Appirater "rate this app" plugin: records each call (no store page is opened).
using System.Collections.Generic;

public static class Appirater
{
	public static readonly List<string> calls = new List<string>();

	public static void Ask()
	{
		calls.Add("Ask");
	}

	public static void RateApp()
	{
		calls.Add("RateApp");
	}

	public static void DontAskAgain()
	{
		calls.Add("DontAskAgain");
	}
}
