// Stand-in for UnityEngine.Application (Unity 4): level loading through EngineLoop.sceneBuilder, URLs and quit
// recorded for the host, an Android device without network.
namespace UnityEngine
{
	public static class Application
	{
		public static string loadedLevelName { get; internal set; }

		public static RuntimePlatform platform
		{
			get { return RuntimePlatform.Android; }
		}

		public static bool isEditor
		{
			get { return false; }
		}

		public static NetworkReachability internetReachability
		{
			get { return NetworkReachability.NotReachable; }
		}

		/// <summary>
		/// Always English in this stub, whatever the device is set to, whereas Unity reports the
		/// system's own language.
		/// </summary>
		public static SystemLanguage systemLanguage
		{
			get { return SystemLanguage.English; }
		}

		public static void LoadLevel(string name)
		{
			EngineLoop.RequestLoad(name, null);
		}

		public static AsyncOperation LoadLevelAsync(string name)
		{
			AsyncOperation op = new AsyncOperation();
			EngineLoop.RequestLoad(name, op);
			return op;
		}

		public static void OpenURL(string url)
		{
			EngineLoop.openedUrls.Add(url);
			Debug.Log("open url: " + url);
		}

		public static void Quit()
		{
			EngineLoop.quitRequested = true;
		}
	}
}
