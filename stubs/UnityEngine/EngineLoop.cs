// Stand-in for Unity's player loop: the public handle that the host and the tests drive (frames, input, scene loads,
// reset). Not a Unity type; see common brief "The engine loop API".
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace UnityEngine
{
	public static class EngineLoop
	{
		public static string resourcesPath = Path.Combine(AppContext.BaseDirectory, "Resources");
		public static string prefsPath;
		public static Action<string> sceneBuilder;
		public static Func<string, GameObject> prefabBuilder;
		public static Action<string> logSink = Console.WriteLine;
		public static bool quitRequested;
		public static List<string> openedUrls = new List<string>();
		// Inspector fields ("Type.field") that the scenes and prefabs leave empty for the code to fill.
		public static readonly HashSet<string> leftEmpty = new HashSet<string>();

		internal static bool inFrame;
		static readonly List<KeyValuePair<string, AsyncOperation>> pendingLoads = new List<KeyValuePair<string, AsyncOperation>>();
		static readonly Dictionary<string, int> levelIndices = new Dictionary<string, int>();

		public static string loadedLevelName
		{
			get { return Application.loadedLevelName; }
		}

		public static void Frame(float deltaTime)
		{
			inFrame = true;
			try
			{
				Time.Advance(deltaTime);
				Input.BeginFrame();
				RunLoads(true);
				// what was destroyed since the last frame (a tap between frames) goes before the Starts: it never starts
				EngineCore.RunDestroys();
				EngineCore.RunStarts();
				EngineCore.RunPhase("FixedUpdate");
				EngineCore.RunPhase("Update");
				EngineCore.RunInvokes();
				EngineCore.RunCoroutines();
				EngineCore.RunPhase("LateUpdate");
				EngineCore.RunDestroys();
				RunLoads(false);
			}
			finally
			{
				inFrame = false;
			}
		}

		public static void Run(float seconds, float deltaTime = 1f / 30f)
		{
			for (float t = 0f; t < seconds - 0.0001f; t += deltaTime)
			{
				Frame(deltaTime);
			}
		}

		public static void PressKey(KeyCode key)
		{
			Input.QueueKey(key);
		}

		public static void Touch(Vector2 pos, TouchPhase phase, int fingerId = 0)
		{
			Input.QueueTouch(pos, phase, fingerId);
		}

		public static void LoadScene(string name)
		{
			Application.LoadLevel(name);
		}

		// Application.LoadLevel: at the end of the frame when called during one, else at once.
		internal static void RequestLoad(string name, AsyncOperation op)
		{
			if (op == null && !inFrame)
			{
				LoadNow(name);
				return;
			}
			pendingLoads.Add(new KeyValuePair<string, AsyncOperation>(name, op));
		}

		// Async loads wait for the start of the next frame; plain loads happen at the end of this one.
		static void RunLoads(bool async)
		{
			foreach (KeyValuePair<string, AsyncOperation> load in pendingLoads.ToArray())
			{
				if ((load.Value != null) != async || (async && load.Value.requestFrame >= Time.frameCount))
				{
					continue;
				}
				pendingLoads.Remove(load);
				LoadNow(load.Key);
				if (load.Value != null)
				{
					load.Value.done = true;
				}
			}
		}

		static void LoadNow(string name)
		{
			EngineCore.DestroyScene(false);
			Resources.UnloadUnused();
			Application.loadedLevelName = name;
			Time.timeSinceLevelLoad = 0f;
			if (!levelIndices.ContainsKey(name))
			{
				levelIndices[name] = levelIndices.Count;
			}
			List<GameObject> before = EngineCore.LiveRoots();
			EngineCore.Deferred(delegate
			{
				if (sceneBuilder != null)
				{
					sceneBuilder(name);
				}
				foreach (GameObject root in EngineCore.LiveRoots())
				{
					if (!before.Contains(root))
					{
						FillInspectorReferences(root);
					}
				}
			});
			EngineCore.SendToAll("OnLevelWasLoaded", levelIndices[name]);
		}

		public static void Reset()
		{
			EngineCore.Clear();
			pendingLoads.Clear();
			Resources.ClearCache();
			Input.Clear();
			Time.Clear();
			PlayerPrefs.Unload();
			Application.loadedLevelName = "";
			quitRequested = false;
			openedUrls.Clear();
		}

		// Gives every null inspector reference (public or [SerializeField] field of GameObject, Transform or Component
		// type) a blank child object named after the field, as an artist would have wired it in the editor.
		public static void FillInspectorReferences(GameObject go)
		{
			EngineCore.Deferred(delegate
			{
				Fill(go, 2);
			});
		}

		const BindingFlags instanceFields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

		static void Fill(GameObject go, int depth)
		{
			List<GameObject> tree = new List<GameObject>();
			Collect(go, tree);
			foreach (GameObject g in tree)
			{
				foreach (Component c in g.components.ToArray())
				{
					if (c.GetType().Assembly == typeof(Object).Assembly)
					{
						continue;
					}
					for (Type t = c.GetType(); t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
					{
						foreach (FieldInfo f in t.GetFields(instanceFields))
						{
							FillField(c, f, depth);
						}
					}
				}
			}
		}

		static void Collect(GameObject go, List<GameObject> into)
		{
			into.Add(go);
			foreach (Transform child in go.transform.children)
			{
				Collect(child.go, into);
			}
		}

		static void FillField(Component owner, FieldInfo f, int depth)
		{
			bool shown = f.IsPublic ? !f.IsDefined(typeof(NonSerializedAttribute), false) : f.IsDefined(typeof(SerializeField), false);
			if (!shown || f.IsInitOnly || f.IsDefined(typeof(HideInInspector), false) || leftEmpty.Contains(owner.GetType().Name + "." + f.Name))
			{
				return;
			}
			Type type = f.FieldType;
			if (type.IsArray && f.GetValue(owner) == null)
			{
				// an inspector array left unwired is empty, not null
				f.SetValue(owner, Array.CreateInstance(type.GetElementType(), 0));
				return;
			}
			bool isObject = type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type);
			if (!isObject || type.IsAbstract || (Object)f.GetValue(owner) != null)
			{
				return;
			}
			GameObject child = new GameObject(f.Name);
			child.transform.AttachTo(owner.transform);
			object value = child;
			if (type == typeof(Transform))
			{
				value = child.transform;
			}
			else if (type != typeof(GameObject))
			{
				value = child.AddComponent(type);
			}
			f.SetValue(owner, value);
			if (depth > 1)
			{
				Fill(child, depth - 1);
			}
		}
	}
}
