// Stand-in for the Crittercism crash-reporting SDK (Android): records each Init (nothing is sent).
using System.Collections.Generic;

public static class CrittercismAndroid
{
	public static readonly List<string> calls = new List<string>();

	public static void Init(string appId, bool shouldCollectLogcat, bool delaySendingAppLoad, string customVersionName)
	{
		calls.Add("Init " + appId + " " + customVersionName);
	}
}
