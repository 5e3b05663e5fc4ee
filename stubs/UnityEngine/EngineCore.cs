// Stand-in for the native side of Unity's player (internal): the live objects, the script lifecycle (Awake, OnEnable,
// Start, Update, LateUpdate, FixedUpdate, OnDisable, OnDestroy), message calls by reflection, coroutines, Invoke,
// destruction at the end of the frame and the deferral of Awake while a scene, prefab or clone is being built.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	internal static class EngineCore
	{
		internal sealed class InvokeEntry
		{
			internal readonly MonoBehaviour owner;
			internal readonly string methodName;
			internal float time;
			internal readonly float repeatRate;

			internal InvokeEntry(MonoBehaviour owner, string methodName, float time, float repeatRate)
			{
				this.owner = owner;
				this.methodName = methodName;
				this.time = time;
				this.repeatRate = repeatRate;
			}
		}

		struct PendingDestroy
		{
			internal Object target;
			internal float time;
		}

		static readonly List<GameObject> liveObjects = new List<GameObject>();
		static readonly List<GameObject> assetObjects = new List<GameObject>();
		static readonly List<Component> liveComponents = new List<Component>();
		static List<Component> pendingAwake = new List<Component>();
		static readonly List<PendingDestroy> destroyQueue = new List<PendingDestroy>();
		internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
		internal static readonly List<InvokeEntry> invokes = new List<InvokeEntry>();
		internal static int assetDepth;
		internal static int deferDepth;

		// Registry

		internal static void RegisterObject(GameObject go)
		{
			(go.isAsset ? assetObjects : liveObjects).Add(go);
		}

		internal static void RegisterComponent(Component c)
		{
			if (!c.go.isAsset)
			{
				liveComponents.Add(c);
			}
		}

		internal static List<GameObject> LiveObjects()
		{
			return new List<GameObject>(liveObjects);
		}

		internal static List<Object> FindLive(Type type, bool firstOnly)
		{
			List<Object> result = new List<Object>();
			foreach (GameObject go in liveObjects)
			{
				if (go.isDestroyed || !go.activeInHierarchy)
				{
					continue;
				}
				if (type.IsInstanceOfType(go))
				{
					result.Add(go);
				}
				foreach (Component c in go.components)
				{
					if (type.IsInstanceOfType(c))
					{
						result.Add(c);
					}
				}
				if (firstOnly && result.Count > 0)
				{
					break;
				}
			}
			return result;
		}

		// Message methods, found by reflection on the script's own classes (cached per type and name)

		static readonly Dictionary<Type, Dictionary<string, MethodInfo[]>> methodCache = new Dictionary<Type, Dictionary<string, MethodInfo[]>>();

		static bool IsEngineBase(Type t)
		{
			return t == typeof(MonoBehaviour) || t == typeof(Behaviour) || t == typeof(Component) || t == typeof(Object)
				|| t == typeof(ScriptableObject) || t == typeof(object);
		}

		static MethodInfo[] FindMethods(Type type, string name)
		{
			Dictionary<string, MethodInfo[]> byName;
			if (!methodCache.TryGetValue(type, out byName))
			{
				byName = new Dictionary<string, MethodInfo[]>();
				methodCache[type] = byName;
			}
			MethodInfo[] found;
			if (byName.TryGetValue(name, out found))
			{
				return found;
			}
			found = new MethodInfo[0];
			for (Type t = type; t != null && !IsEngineBase(t); t = t.BaseType)
			{
				List<MethodInfo> level = new List<MethodInfo>();
				foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (m.Name == name && m.GetParameters().Length <= 1 && !m.IsGenericMethodDefinition)
					{
						level.Add(m);
					}
				}
				if (level.Count > 0)
				{
					found = level.ToArray();
					break;
				}
			}
			byName[name] = found;
			return found;
		}

		// The method that a message with this value calls: one taking the value if it fits, else one without parameter.
		internal static MethodInfo FindMessage(Type type, string name, object value)
		{
			MethodInfo noArg = null;
			MethodInfo oneArg = null;
			foreach (MethodInfo m in FindMethods(type, name))
			{
				ParameterInfo[] ps = m.GetParameters();
				if (ps.Length == 0)
				{
					noArg = m;
				}
				else if (value == null ? !ps[0].ParameterType.IsValueType : ps[0].ParameterType.IsInstanceOfType(value))
				{
					oneArg = m;
				}
			}
			if (value != null || noArg == null)
			{
				return oneArg ?? noArg;
			}
			return noArg;
		}

		static MethodInfo FindLifecycle(Type type, string name)
		{
			foreach (MethodInfo m in FindMethods(type, name))
			{
				if (m.GetParameters().Length == 0)
				{
					return m;
				}
			}
			return null;
		}

		// Calls a method; an exception is logged and the caller goes on. An IEnumerator result starts a coroutine.
		static void Call(object target, MethodInfo m, object[] args)
		{
			object result;
			try
			{
				result = m.Invoke(target, args);
			}
			catch (TargetInvocationException e)
			{
				Debug.LogException(e.InnerException ?? e);
				return;
			}
			IEnumerator routine = result as IEnumerator;
			MonoBehaviour mb = target as MonoBehaviour;
			if (routine != null && mb != null)
			{
				mb.StartCoroutine(routine);
			}
		}

		internal static bool CallMessage(object target, string name)
		{
			MethodInfo m = FindLifecycle(target.GetType(), name);
			if (m == null)
			{
				return false;
			}
			Call(target, m, null);
			return true;
		}

		internal static bool SendToObject(GameObject go, string methodName, object value)
		{
			bool received = false;
			foreach (Component c in go.components.ToArray())
			{
				if (c.isDestroyed)
				{
					continue;
				}
				MethodInfo m = FindMessage(c.GetType(), methodName, value);
				if (m != null)
				{
					received = true;
					Call(c, m, m.GetParameters().Length == 1 ? new object[] { value } : null);
				}
			}
			return received;
		}

		internal static void CheckReceiver(bool received, string methodName, GameObject go, SendMessageOptions options)
		{
			if (!received && options == SendMessageOptions.RequireReceiver)
			{
				Debug.LogError("SendMessage " + methodName + " has no receiver! (" + go.name + ")");
			}
		}

		// Lifecycle

		static void BeginDefer()
		{
			deferDepth++;
		}

		static void EndDefer()
		{
			deferDepth--;
			if (deferDepth > 0)
			{
				return;
			}
			while (pendingAwake.Count > 0)
			{
				List<Component> batch = pendingAwake;
				pendingAwake = new List<Component>();
				foreach (Component c in batch)
				{
					c.pendingAwake = false;
					Refresh(c);
				}
			}
		}

		// Runs a build (scene, prefab, clone, inspector fill): Awake and OnEnable wait until the whole build is done.
		internal static void Deferred(Action build)
		{
			BeginDefer();
			try
			{
				build();
			}
			finally
			{
				EndDefer();
			}
		}

		static bool IsEnabled(Component c)
		{
			Behaviour b = c as Behaviour;
			return b == null || b.enabledFlag;
		}

		// Brings a component's state in line with its object: Awake once active, OnEnable/OnDisable as it changes.
		internal static void Refresh(Component c)
		{
			GameObject go = c.go;
			if (c.isDestroyed || go.isAsset || go.isDestroyed || go.destroying)
			{
				return;
			}
			bool active = go.activeInHierarchy;
			if (!c.awoken)
			{
				if (!active)
				{
					return;
				}
				if (deferDepth > 0)
				{
					if (!c.pendingAwake)
					{
						c.pendingAwake = true;
						pendingAwake.Add(c);
					}
					return;
				}
				c.awoken = true;
				CallMessage(c, "Awake");
				if (c.isDestroyed || go.destroying)
				{
					return;
				}
				active = go.activeInHierarchy;
			}
			bool wanted = active && IsEnabled(c);
			if (wanted && !c.enabledState)
			{
				c.enabledState = true;
				CallMessage(c, "OnEnable");
			}
			else if (!wanted && c.enabledState)
			{
				c.enabledState = false;
				CallMessage(c, "OnDisable");
			}
			if (!active)
			{
				StopCoroutines(c);
			}
		}

		internal static void RefreshTree(GameObject go)
		{
			if (go.isAsset || go.isDestroyed)
			{
				return;
			}
			foreach (Component c in go.components.ToArray())
			{
				Refresh(c);
			}
			foreach (Transform child in go.transform.children.ToArray())
			{
				RefreshTree(child.go);
			}
		}

		internal static void StopCoroutines(Component owner)
		{
			foreach (Coroutine co in coroutines)
			{
				if (ReferenceEquals(co.owner, owner))
				{
					co.done = true;
				}
			}
		}

		// Frame phases

		internal static void RunStarts()
		{
			bool again = true;
			while (again)
			{
				again = false;
				foreach (Component c in liveComponents.ToArray())
				{
					if (!c.started && c.awoken && c.enabledState && !c.isDestroyed)
					{
						c.started = true;
						again = true;
						CallMessage(c, "Start");
					}
				}
			}
		}

		internal static void RunPhase(string methodName)
		{
			foreach (Component c in liveComponents.ToArray())
			{
				if (c.started && c.enabledState && !c.isDestroyed)
				{
					CallMessage(c, methodName);
				}
			}
		}

		internal static void RunInvokes()
		{
			foreach (InvokeEntry e in invokes.ToArray())
			{
				if (!invokes.Contains(e) || Time.time < e.time)
				{
					continue;
				}
				if (e.repeatRate >= 0f)
				{
					e.time += e.repeatRate > 0f ? e.repeatRate : Time.deltaTime;
				}
				else
				{
					invokes.Remove(e);
				}
				if (e.owner.isDestroyed)
				{
					invokes.Remove(e);
					continue;
				}
				MethodInfo m = FindLifecycle(e.owner.GetType(), e.methodName);
				if (m == null)
				{
					Debug.LogError("Trying to Invoke method: " + e.owner.GetType().Name + "." + e.methodName + " couldn't be called.");
					continue;
				}
				Call(e.owner, m, null);
			}
		}

		internal static void RunCoroutines()
		{
			foreach (Coroutine co in coroutines.ToArray())
			{
				if (co.done)
				{
					continue;
				}
				if (co.owner.isDestroyed || !co.owner.go.activeInHierarchy)
				{
					co.done = true;
					continue;
				}
				if (co.IsReady())
				{
					co.Step();
				}
			}
			coroutines.RemoveAll(co => co.done);
		}

		// Destruction

		internal static void QueueDestroy(Object target, float time)
		{
			destroyQueue.Add(new PendingDestroy { target = target, time = time });
		}

		internal static void RunDestroys()
		{
			List<PendingDestroy> due = destroyQueue.FindAll(d => d.time <= Time.time);
			destroyQueue.RemoveAll(d => d.time <= Time.time);
			foreach (PendingDestroy d in due)
			{
				DestroyNow(d.target);
			}
		}

		internal static void DestroyNow(Object target)
		{
			GameObject go = target as GameObject;
			Component c = target as Component;
			if (go != null)
			{
				DestroyGameObject(go);
			}
			else if (c != null)
			{
				if (c is Transform)
				{
					Debug.LogError("Destroying the transform component is not allowed.");
					return;
				}
				DestroyComponent(c);
				c.go.components.RemoveAll(x => ReferenceEquals(x, c));
				liveComponents.RemoveAll(x => x.isDestroyed);
			}
			else if (!ReferenceEquals(target, null))
			{
				target.isDestroyed = true;
			}
		}

		static void DestroyComponent(Component c)
		{
			if (c.isDestroyed)
			{
				return;
			}
			if (c.enabledState)
			{
				c.enabledState = false;
				CallMessage(c, "OnDisable");
			}
			StopCoroutines(c);
			invokes.RemoveAll(e => ReferenceEquals(e.owner, c));
			if (c.awoken)
			{
				CallMessage(c, "OnDestroy");
			}
			c.isDestroyed = true;
		}

		static void CollectTree(GameObject go, List<GameObject> into)
		{
			into.Add(go);
			foreach (Transform child in go.transform.children)
			{
				CollectTree(child.go, into);
			}
		}

		static void DestroyGameObject(GameObject root)
		{
			if (root.isDestroyed || root.destroying)
			{
				return;
			}
			List<GameObject> tree = new List<GameObject>();
			CollectTree(root, tree);
			foreach (GameObject go in tree)
			{
				go.destroying = true;
			}
			foreach (GameObject go in tree)
			{
				foreach (Component c in go.components.ToArray())
				{
					if (c.enabledState)
					{
						c.enabledState = false;
						CallMessage(c, "OnDisable");
					}
				}
			}
			foreach (GameObject go in tree)
			{
				foreach (Component c in go.components.ToArray())
				{
					DestroyComponent(c);
				}
			}
			root.transform.AttachTo(null);
			foreach (GameObject go in tree)
			{
				go.isDestroyed = true;
			}
			liveObjects.RemoveAll(go => go.isDestroyed);
			liveComponents.RemoveAll(x => x.isDestroyed);
			assetObjects.RemoveAll(go => go.isDestroyed);
		}

		// Scene changes

		internal static void DestroyScene(bool keptToo)
		{
			foreach (GameObject go in liveObjects.ToArray())
			{
				if (ReferenceEquals(go.transform.parentTransform, null) && (keptToo || !go.keepOnLoad))
				{
					DestroyGameObject(go);
				}
			}
		}

		internal static List<GameObject> LiveRoots()
		{
			return liveObjects.FindAll(go => ReferenceEquals(go.transform.parentTransform, null));
		}

		internal static void SendToAll(string methodName, object value)
		{
			foreach (GameObject go in liveObjects.ToArray())
			{
				if (!go.isDestroyed && go.activeInHierarchy)
				{
					SendToObject(go, methodName, value);
				}
			}
		}

		internal static void Clear()
		{
			// OnDestroy handlers may make new objects (singletons): sweep a few times, then drop what is left.
			for (int pass = 0; pass < 4 && liveObjects.Count > 0; pass++)
			{
				DestroyScene(true);
			}
			foreach (GameObject go in assetObjects.ToArray())
			{
				DestroyGameObject(go);
			}
			foreach (GameObject go in liveObjects)
			{
				go.isDestroyed = true;
				foreach (Component c in go.components)
				{
					c.isDestroyed = true;
				}
			}
			liveObjects.Clear();
			assetObjects.Clear();
			liveComponents.Clear();
			pendingAwake.Clear();
			destroyQueue.Clear();
			coroutines.Clear();
			invokes.Clear();
			assetDepth = 0;
			deferDepth = 0;
		}
	}
}
