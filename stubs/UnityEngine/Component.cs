// Stand-in for UnityEngine.Component (Unity 4): a part of a GameObject, with the GameObject's lookups and messages.
using System;

namespace UnityEngine
{
	public class Component : Object
	{
		internal GameObject go;
		internal bool awoken;
		internal bool enabledState;
		internal bool started;
		internal bool pendingAwake;

		public GameObject gameObject
		{
			get { return go; }
		}

		public Transform transform
		{
			get { return go.transform; }
		}

		internal override string GetObjectName()
		{
			return go.name;
		}

		internal override void SetObjectName(string value)
		{
			go.name = value;
		}

		public string tag
		{
			get { return go.tag; }
			set { go.tag = value; }
		}

		public bool CompareTag(string tag)
		{
			return go.CompareTag(tag);
		}

		public Component GetComponent(Type type)
		{
			return go.GetComponent(type);
		}

		public T GetComponent<T>()
		{
			return go.GetComponent<T>();
		}

		public Component GetComponent(string type)
		{
			return go.GetComponent(type);
		}

		public Component[] GetComponents(Type type)
		{
			return go.GetComponents(type);
		}

		public T[] GetComponents<T>()
		{
			return go.GetComponents<T>();
		}

		public Component GetComponentInChildren(Type type)
		{
			return go.GetComponentInChildren(type);
		}

		public T GetComponentInChildren<T>()
		{
			return go.GetComponentInChildren<T>();
		}

		public Component[] GetComponentsInChildren(Type type, bool includeInactive = false)
		{
			return go.GetComponentsInChildren(type, includeInactive);
		}

		public T[] GetComponentsInChildren<T>(bool includeInactive = false)
		{
			return go.GetComponentsInChildren<T>(includeInactive);
		}

		public AudioSource audio
		{
			get { return go.audio; }
		}

		public Renderer renderer
		{
			get { return go.renderer; }
		}

		public Rigidbody rigidbody
		{
			get { return go.rigidbody; }
		}

		public Animation animation
		{
			get { return go.animation; }
		}

		public Collider collider
		{
			get { return go.collider; }
		}

		public Camera camera
		{
			get { return go.camera; }
		}

		public void SendMessage(string methodName)
		{
			go.SendMessage(methodName);
		}

		public void SendMessage(string methodName, object value)
		{
			go.SendMessage(methodName, value);
		}

		public void SendMessage(string methodName, SendMessageOptions options)
		{
			go.SendMessage(methodName, options);
		}

		public void SendMessage(string methodName, object value, SendMessageOptions options)
		{
			go.SendMessage(methodName, value, options);
		}

		public void BroadcastMessage(string methodName)
		{
			go.BroadcastMessage(methodName);
		}

		public void BroadcastMessage(string methodName, object value)
		{
			go.BroadcastMessage(methodName, value);
		}

		public void BroadcastMessage(string methodName, SendMessageOptions options)
		{
			go.BroadcastMessage(methodName, options);
		}

		public void BroadcastMessage(string methodName, object value, SendMessageOptions options)
		{
			go.BroadcastMessage(methodName, value, options);
		}

		public void SendMessageUpwards(string methodName)
		{
			go.SendMessageUpwards(methodName);
		}

		public void SendMessageUpwards(string methodName, object value)
		{
			go.SendMessageUpwards(methodName, value);
		}

		public void SendMessageUpwards(string methodName, SendMessageOptions options)
		{
			go.SendMessageUpwards(methodName, options);
		}

		public void SendMessageUpwards(string methodName, object value, SendMessageOptions options)
		{
			go.SendMessageUpwards(methodName, value, options);
		}
	}
}
