// Stand-in for UnityEngine.GUILayout (Unity's immediate-mode GUI). Nothing is drawn and nothing can be clicked,
// so Button answers false.
namespace UnityEngine
{
	public static class GUILayout
	{
		public static void Label(string text)
		{
		}

		/// <summary>
		/// Callable anywhere here; Unity throws when GUI functions are called outside OnGUI.
		/// </summary>
		public static bool Button(string text)
		{
			return false;
		}

		public static void BeginHorizontal()
		{
		}

		public static void EndHorizontal()
		{
		}
	}
}
