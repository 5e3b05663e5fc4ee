// Stand-in for UnityEngine.Resources: text files under EngineLoop.resourcesPath are TextAssets, prefab paths come
// from EngineLoop.prefabBuilder (once per path, as assets, until a scene load finds them unused), art asked for by
// type is a blank placeholder.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace UnityEngine
{
	public static class Resources
	{
		static readonly string[] textExtensions = { ".json", ".txt", ".bytes" };
		static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();

		internal static void ClearCache()
		{
			cache.Clear();
		}

		// A scene load that isn't additive unloads the assets that no object left (kept with DontDestroyOnLoad) refers to
		// by a field, or by an array or list field: the next Load gives them afresh, without what was changed at run time
		// (the events added to a model's clips).
		internal static void UnloadUnused()
		{
			HashSet<object> used = new HashSet<object>(ReferenceEqualityComparer.Instance);
			foreach (GameObject go in EngineCore.LiveObjects())
			{
				foreach (Component c in go.components)
				{
					for (Type t = c.GetType(); t != null; t = t.BaseType)
					{
						foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
						{
							object value = f.GetValue(c);
							IEnumerable many = value is Object || value is string ? null : value as IEnumerable;
							foreach (object o in many ?? new[] { value })
							{
								used.Add(AssetOf(o as Object));
							}
						}
					}
				}
			}
			foreach (string key in new List<string>(cache.Keys))
			{
				if (!used.Contains(AssetOf(cache[key])))
				{
					cache.Remove(key);
				}
			}
		}

		// The loaded object that a reference belongs to: a prefab for its objects and components, else itself.
		static object AssetOf(Object o)
		{
			Component c = o as Component;
			GameObject go = c != null ? c.go : o as GameObject;
			return ReferenceEquals(go, null) ? o : go.transform.root.go;
		}

		public static Object Load(string path)
		{
			return Load(path, null);
		}

		public static T Load<T>(string path) where T : Object
		{
			return Load(path, typeof(T)) as T;
		}

		public static Object Load(string path, Type type)
		{
			bool wantsAny = type == null || type == typeof(Object);
			if (wantsAny || type == typeof(TextAsset))
			{
				TextAsset text = LoadText(path);
				if (text != null || type == typeof(TextAsset))
				{
					return text;
				}
			}
			if (wantsAny || type == typeof(GameObject))
			{
				return LoadPrefab(path);
			}
			return LoadPlaceholder(path, type);
		}

		public static Object[] LoadAll(string path)
		{
			return LoadAll(path, null);
		}

		// Only the text files of a folder are found (there is no art).
		public static Object[] LoadAll(string path, Type type)
		{
			List<Object> result = new List<Object>();
			if (type != null && type != typeof(Object) && type != typeof(TextAsset))
			{
				return result.ToArray();
			}
			string dir = FindPath(path.Trim('/'), true);
			if (dir == null)
			{
				return result.ToArray();
			}
			List<string> files = new List<string>(Directory.GetFiles(dir));
			files.Sort(StringComparer.Ordinal);
			foreach (string file in files)
			{
				string ext = Path.GetExtension(file).ToLowerInvariant();
				if (Array.IndexOf(textExtensions, ext) >= 0)
				{
					string relative = (path.Trim('/') + "/" + Path.GetFileNameWithoutExtension(file)).TrimStart('/');
					TextAsset text = LoadText(relative);
					if (text != null)
					{
						result.Add(text);
					}
				}
			}
			return result.ToArray();
		}

		public static AsyncOperation UnloadUnusedAssets()
		{
			AsyncOperation op = new AsyncOperation();
			op.done = true;
			return op;
		}

		static string LastPart(string path)
		{
			int slash = path.LastIndexOf('/');
			return slash < 0 ? path : path.Substring(slash + 1);
		}

		static TextAsset LoadText(string path)
		{
			Object cached;
			string key = "text:" + path;
			if (cache.TryGetValue(key, out cached))
			{
				return (TextAsset)cached;
			}
			foreach (string ext in textExtensions)
			{
				string file = FindPath(path + ext, false);
				if (file != null)
				{
					TextAsset asset = new TextAsset();
					asset.data = File.ReadAllBytes(file);
					asset.name = LastPart(path);
					cache[key] = asset;
					return asset;
				}
			}
			return null;
		}

		// Finds a file or folder below the Resources folder; names match without regard to case, as in Unity.
		static string FindPath(string relative, bool directory)
		{
			string current = EngineLoop.resourcesPath;
			if (current == null || !Directory.Exists(current))
			{
				return null;
			}
			string[] parts = relative.Split('/');
			for (int i = 0; i < parts.Length; i++)
			{
				bool last = i == parts.Length - 1;
				string exact = Path.Combine(current, parts[i]);
				bool wantDir = !last || directory;
				if (wantDir ? Directory.Exists(exact) : File.Exists(exact))
				{
					current = exact;
					continue;
				}
				string match = null;
				string[] entries = wantDir ? Directory.GetDirectories(current) : Directory.GetFiles(current);
				foreach (string entry in entries)
				{
					if (string.Equals(Path.GetFileName(entry), parts[i], StringComparison.OrdinalIgnoreCase))
					{
						match = entry;
						break;
					}
				}
				if (match == null)
				{
					return null;
				}
				current = match;
			}
			return current;
		}

		static Object LoadPrefab(string path)
		{
			Object cached;
			string key = "prefab:" + path;
			if (cache.TryGetValue(key, out cached))
			{
				return cached;
			}
			GameObject prefab = null;
			if (EngineLoop.prefabBuilder != null)
			{
				EngineCore.assetDepth++;
				try
				{
					prefab = EngineLoop.prefabBuilder(path);
					if (prefab != null)
					{
						prefab.name = LastPart(path);
						EngineLoop.FillInspectorReferences(prefab);
					}
				}
				finally
				{
					EngineCore.assetDepth--;
				}
			}
			cache[key] = prefab;
			return prefab;
		}

		// A blank asset of the asked type: a plain engine object, or a component on a blank asset GameObject.
		static Object LoadPlaceholder(string path, Type type)
		{
			Object cached;
			string key = type.FullName + ":" + path;
			if (cache.TryGetValue(key, out cached))
			{
				return cached;
			}
			Object asset = null;
			if (type.IsAbstract || !typeof(Object).IsAssignableFrom(type))
			{
				asset = null;
			}
			else if (typeof(Component).IsAssignableFrom(type))
			{
				EngineCore.assetDepth++;
				try
				{
					asset = new GameObject(LastPart(path)).AddComponent(type);
				}
				finally
				{
					EngineCore.assetDepth--;
				}
			}
			else if (typeof(ScriptableObject).IsAssignableFrom(type))
			{
				asset = ScriptableObject.CreateInstance(type);
				asset.name = LastPart(path);
			}
			else
			{
				try
				{
					asset = (Object)Activator.CreateInstance(type, true);
				}
				catch (MissingMethodException)
				{
					asset = (Object)System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(type);
				}
				asset.name = LastPart(path);
			}
			cache[key] = asset;
			return asset;
		}
	}
}
