// Stand-in for UnityEngine.WWW: only EscapeURL (no network).
using System.Net;

namespace UnityEngine
{
	public sealed class WWW
	{
		public static string EscapeURL(string s)
		{
			return WebUtility.UrlEncode(s);
		}
	}
}
