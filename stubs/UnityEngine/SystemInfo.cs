// Stand-in for UnityEngine.SystemInfo: describes the stand-in device.
using System;

namespace UnityEngine
{
	public static class SystemInfo
	{
		public static string operatingSystem
		{
			get { return "Android OS (stand-in host on " + Environment.OSVersion.VersionString + ")"; }
		}
	}
}
