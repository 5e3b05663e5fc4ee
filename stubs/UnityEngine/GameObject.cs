// Stand-in for UnityEngine.GameObject (Unity 4): name, tag, layer, active flags, components, messages, Find.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool activeFlag = true;
		internal bool isAsset;
		internal bool keepOnLoad;
		internal bool destroying;
		Transform tr;

		public string tag = "Untagged";
		/// <summary>
		/// Any int is stored here, whereas Unity accepts only layers 0 to 31 and reports an error
		/// otherwise.
		/// </summary>
		public int layer;

		public GameObject() : this("New Game Object")
		{
		}

		public GameObject(string name)
		{
			objectName = name;
			isAsset = EngineCore.assetDepth > 0;
			tr = new Transform();
			tr.go = this;
			components.Add(tr);
			EngineCore.RegisterObject(this);
		}

		public Transform transform
		{
			get { return tr; }
		}

		public GameObject gameObject
		{
			get { return this; }
		}

		// Activity

		public bool activeSelf
		{
			get { return activeFlag; }
		}

		public bool activeInHierarchy
		{
			get
			{
				Transform p = tr.parentTransform;
				return activeFlag && (ReferenceEquals(p, null) || p.go.activeInHierarchy);
			}
		}

		// Unity 4 old API: setting it sets the whole hierarchy active or inactive.
		public bool active
		{
			get { return activeFlag; }
			set
			{
				SetFlagRecursively(this, value);
				EngineCore.RefreshTree(this);
			}
		}

		static void SetFlagRecursively(GameObject go, bool value)
		{
			go.activeFlag = value;
			foreach (Transform child in go.tr.children)
			{
				SetFlagRecursively(child.go, value);
			}
		}

		public void SetActive(bool value)
		{
			if (activeFlag == value)
			{
				return;
			}
			activeFlag = value;
			EngineCore.RefreshTree(this);
		}

		/// <summary>
		/// This is a plain string comparison in this stub, so a tag that is not defined just gives
		/// false. Unity reports an error for a tag missing from the project's tag list.
		/// </summary>
		public bool CompareTag(string tag)
		{
			return this.tag == tag;
		}

		// Components

		public Component AddComponent(Type componentType)
		{
			foreach (RequireComponent req in componentType.GetCustomAttributes(typeof(RequireComponent), true))
			{
				foreach (Type needed in new Type[] { req.m_Type0, req.m_Type1, req.m_Type2 })
				{
					if (needed != null && GetComponent(needed) == null)
					{
						AddComponent(needed);
					}
				}
			}
			Component c = (Component)Activator.CreateInstance(componentType, true);
			AttachComponent(c);
			return c;
		}

		public T AddComponent<T>() where T : Component
		{
			return (T)AddComponent(typeof(T));
		}

		internal void AttachComponent(Component c)
		{
			c.go = this;
			components.Add(c);
			EngineCore.RegisterComponent(c);
			EngineCore.Refresh(c);
		}

		public Component GetComponent(Type type)
		{
			foreach (Component c in components)
			{
				if (type.IsInstanceOfType(c))
				{
					return c;
				}
			}
			return null;
		}

		public T GetComponent<T>()
		{
			return (T)(object)GetComponent(typeof(T));
		}

		public Component GetComponent(string type)
		{
			foreach (Component c in components)
			{
				if (c.GetType().Name == type || c.GetType().FullName == type)
				{
					return c;
				}
			}
			return null;
		}

		public Component[] GetComponents(Type type)
		{
			List<Component> result = new List<Component>();
			CollectComponents(type, false, true, result);
			return result.ToArray();
		}

		public T[] GetComponents<T>()
		{
			return ToTypedArray<T>(GetComponents(typeof(T)));
		}

		// As Unity 4: only components on active objects are found in children.
		public Component GetComponentInChildren(Type type)
		{
			if (!activeInHierarchy)
			{
				return null;
			}
			Component c = GetComponent(type);
			if (c != null)
			{
				return c;
			}
			foreach (Transform child in tr.children)
			{
				c = child.go.GetComponentInChildren(type);
				if (c != null)
				{
					return c;
				}
			}
			return null;
		}

		public T GetComponentInChildren<T>()
		{
			return (T)(object)GetComponentInChildren(typeof(T));
		}

		public Component[] GetComponentsInChildren(Type type, bool includeInactive = false)
		{
			List<Component> result = new List<Component>();
			CollectComponents(type, includeInactive, false, result);
			return result.ToArray();
		}

		public T[] GetComponentsInChildren<T>(bool includeInactive = false)
		{
			return ToTypedArray<T>(GetComponentsInChildren(typeof(T), includeInactive));
		}

		void CollectComponents(Type type, bool includeInactive, bool selfOnly, List<Component> result)
		{
			if (!selfOnly && !includeInactive && !activeInHierarchy)
			{
				return;
			}
			foreach (Component c in components)
			{
				if (type.IsInstanceOfType(c))
				{
					result.Add(c);
				}
			}
			if (selfOnly)
			{
				return;
			}
			foreach (Transform child in tr.children)
			{
				child.go.CollectComponents(type, includeInactive, false, result);
			}
		}

		internal static T[] ToTypedArray<T>(Component[] found)
		{
			T[] result = new T[found.Length];
			for (int i = 0; i < found.Length; i++)
			{
				result[i] = (T)(object)found[i];
			}
			return result;
		}

		// Unity 4 shortcut properties

		public AudioSource audio
		{
			get { return GetComponent<AudioSource>(); }
		}

		public Renderer renderer
		{
			get { return GetComponent<Renderer>(); }
		}

		public Rigidbody rigidbody
		{
			get { return GetComponent<Rigidbody>(); }
		}

		public Animation animation
		{
			get { return GetComponent<Animation>(); }
		}

		public Collider collider
		{
			get { return GetComponent<Collider>(); }
		}

		public Camera camera
		{
			get { return GetComponent<Camera>(); }
		}

		// Messages

		public void SendMessage(string methodName)
		{
			SendMessage(methodName, null, SendMessageOptions.RequireReceiver);
		}

		public void SendMessage(string methodName, object value)
		{
			SendMessage(methodName, value, SendMessageOptions.RequireReceiver);
		}

		public void SendMessage(string methodName, SendMessageOptions options)
		{
			SendMessage(methodName, null, options);
		}

		public void SendMessage(string methodName, object value, SendMessageOptions options)
		{
			bool received = activeInHierarchy && EngineCore.SendToObject(this, methodName, value);
			EngineCore.CheckReceiver(received, methodName, this, options);
		}

		public void BroadcastMessage(string methodName)
		{
			BroadcastMessage(methodName, null, SendMessageOptions.RequireReceiver);
		}

		public void BroadcastMessage(string methodName, object value)
		{
			BroadcastMessage(methodName, value, SendMessageOptions.RequireReceiver);
		}

		public void BroadcastMessage(string methodName, SendMessageOptions options)
		{
			BroadcastMessage(methodName, null, options);
		}

		public void BroadcastMessage(string methodName, object value, SendMessageOptions options)
		{
			bool received = Broadcast(this, methodName, value);
			EngineCore.CheckReceiver(received, methodName, this, options);
		}

		static bool Broadcast(GameObject go, string methodName, object value)
		{
			if (!go.activeInHierarchy)
			{
				return false;
			}
			bool received = EngineCore.SendToObject(go, methodName, value);
			foreach (Transform child in go.tr.children.ToArray())
			{
				received |= Broadcast(child.go, methodName, value);
			}
			return received;
		}

		public void SendMessageUpwards(string methodName)
		{
			SendMessageUpwards(methodName, null, SendMessageOptions.RequireReceiver);
		}

		public void SendMessageUpwards(string methodName, object value)
		{
			SendMessageUpwards(methodName, value, SendMessageOptions.RequireReceiver);
		}

		public void SendMessageUpwards(string methodName, SendMessageOptions options)
		{
			SendMessageUpwards(methodName, null, options);
		}

		public void SendMessageUpwards(string methodName, object value, SendMessageOptions options)
		{
			bool received = false;
			for (Transform t = tr; !ReferenceEquals(t, null); t = t.parentTransform)
			{
				if (t.go.activeInHierarchy)
				{
					received |= EngineCore.SendToObject(t.go, methodName, value);
				}
			}
			EngineCore.CheckReceiver(received, methodName, this, options);
		}

		// Finding

		public static GameObject Find(string name)
		{
			if (name.Contains("/"))
			{
				string path = name.TrimStart('/');
				int slash = path.IndexOf('/');
				string rootName = slash < 0 ? path : path.Substring(0, slash);
				foreach (GameObject go in EngineCore.LiveObjects())
				{
					if (!ReferenceEquals(go.tr.parentTransform, null) || go.name != rootName || !go.activeInHierarchy)
					{
						continue;
					}
					Transform found = slash < 0 ? go.tr : go.tr.Find(path.Substring(slash + 1));
					if (!ReferenceEquals(found, null) && found.go.activeInHierarchy)
					{
						return found.go;
					}
				}
				return null;
			}
			foreach (GameObject go in EngineCore.LiveObjects())
			{
				if (go.name == name && go.activeInHierarchy)
				{
					return go;
				}
			}
			return null;
		}
	}
}
