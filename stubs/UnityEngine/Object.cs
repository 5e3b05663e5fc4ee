// Stand-in for UnityEngine.Object (Unity 4): the base of every engine object. Destroyed objects compare equal to
// null, as in Unity; Destroy happens at the end of the frame; Instantiate clones (see ObjectCloner).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Object
	{
		static int lastInstanceId;

		int instanceId;
		internal string objectName = "";
		internal bool isDestroyed;

		public string name
		{
			get { return GetObjectName(); }
			set { SetObjectName(value); }
		}

		internal virtual string GetObjectName()
		{
			return objectName;
		}

		internal virtual void SetObjectName(string value)
		{
			objectName = value;
		}

		/// <summary>
		/// The ID is handed out on the first call, counting up from 1, so the numbers follow the
		/// order of these calls; Unity gives each object its ID when the object is created.
		/// </summary>
		public int GetInstanceID()
		{
			if (instanceId == 0)
			{
				instanceId = ++lastInstanceId;
			}
			return instanceId;
		}

		internal void ResetInstanceID()
		{
			instanceId = 0;
		}

		internal Object ShallowCopy()
		{
			Object copy = (Object)MemberwiseClone();
			copy.instanceId = 0;
			copy.isDestroyed = false;
			return copy;
		}

		public override string ToString()
		{
			return name + " (" + GetType().FullName + ")";
		}

		public override bool Equals(object other)
		{
			Object o = other as Object;
			if (other != null && o == null)
			{
				return false;
			}
			return this == o;
		}

		public override int GetHashCode()
		{
			return GetInstanceID();
		}

		static bool IsNull(Object o)
		{
			return ReferenceEquals(o, null) || o.isDestroyed;
		}

		public static bool operator ==(Object a, Object b)
		{
			bool aNull = IsNull(a);
			bool bNull = IsNull(b);
			if (aNull || bNull)
			{
				return aNull && bNull;
			}
			return ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b)
		{
			return !(a == b);
		}

		public static implicit operator bool(Object o)
		{
			return !IsNull(o);
		}

		// Destruction

		public static void Destroy(Object obj)
		{
			Destroy(obj, 0f);
		}

		public static void Destroy(Object obj, float t)
		{
			if (IsNull(obj))
			{
				return;
			}
			EngineCore.QueueDestroy(obj, Time.time + t);
		}

		public static void DestroyImmediate(Object obj)
		{
			if (IsNull(obj))
			{
				return;
			}
			EngineCore.DestroyNow(obj);
		}

		public static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target as GameObject;
			Component c = target as Component;
			if (c != null)
			{
				go = c.gameObject;
			}
			if (IsNull(go))
			{
				return;
			}
			go.transform.root.gameObject.keepOnLoad = true;
		}

		// Cloning

		public static Object Instantiate(Object original)
		{
			return ObjectCloner.Instantiate(original, false, Vector3.zero, Quaternion.identity);
		}

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			return ObjectCloner.Instantiate(original, true, position, rotation);
		}

		// Finding

		public static Object FindObjectOfType(Type type)
		{
			List<Object> found = EngineCore.FindLive(type, true);
			return found.Count > 0 ? found[0] : null;
		}

		public static Object[] FindObjectsOfType(Type type)
		{
			return EngineCore.FindLive(type, false).ToArray();
		}

		public static T FindObjectOfType<T>() where T : Object
		{
			return (T)FindObjectOfType(typeof(T));
		}

		public static T[] FindObjectsOfType<T>() where T : Object
		{
			List<Object> found = EngineCore.FindLive(typeof(T), false);
			T[] result = new T[found.Count];
			for (int i = 0; i < found.Count; i++)
			{
				result[i] = (T)found[i];
			}
			return result;
		}
	}
}
