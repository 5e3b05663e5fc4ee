// Stand-in for UnityEngine.ScriptableObject (Unity 4): data objects made with CreateInstance (Awake/OnEnable called).
using System;

namespace UnityEngine
{
	public class ScriptableObject : Object
	{
		public static ScriptableObject CreateInstance(Type type)
		{
			ScriptableObject so = (ScriptableObject)Activator.CreateInstance(type, true);
			so.objectName = "";
			EngineCore.CallMessage(so, "Awake");
			EngineCore.CallMessage(so, "OnEnable");
			return so;
		}

		public static T CreateInstance<T>() where T : ScriptableObject
		{
			return (T)CreateInstance(typeof(T));
		}
	}
}
