// Stand-in for UnityEngine.PlayerPrefs: typed keys kept as JSON in EngineLoop.prefsPath (read lazily, written on
// each change); with no path they live in memory only.
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
	public static class PlayerPrefs
	{
		sealed class Store
		{
			public Dictionary<string, int> ints { get; set; } = new Dictionary<string, int>();
			public Dictionary<string, float> floats { get; set; } = new Dictionary<string, float>();
			public Dictionary<string, string> strings { get; set; } = new Dictionary<string, string>();
		}

		static Store store;
		static string loadedPath;

		static Store Data
		{
			get
			{
				if (store == null || loadedPath != EngineLoop.prefsPath)
				{
					loadedPath = EngineLoop.prefsPath;
					store = null;
					if (loadedPath != null && File.Exists(loadedPath))
					{
						store = JsonSerializer.Deserialize<Store>(File.ReadAllText(loadedPath));
					}
					if (store == null)
					{
						store = new Store();
					}
				}
				return store;
			}
		}

		internal static void Unload()
		{
			store = null;
		}

		static void Remove(string key)
		{
			Data.ints.Remove(key);
			Data.floats.Remove(key);
			Data.strings.Remove(key);
		}

		public static void SetInt(string key, int value)
		{
			Remove(key);
			Data.ints[key] = value;
			// Unity keeps changes in memory until Save or application quit, while this stub writes
			// the file on every change.
			Save();
		}

		public static int GetInt(string key)
		{
			return GetInt(key, 0);
		}

		public static int GetInt(string key, int defaultValue)
		{
			int value;
			return Data.ints.TryGetValue(key, out value) ? value : defaultValue;
		}

		public static void SetFloat(string key, float value)
		{
			Remove(key);
			Data.floats[key] = value;
			Save();
		}

		public static float GetFloat(string key)
		{
			return GetFloat(key, 0f);
		}

		public static float GetFloat(string key, float defaultValue)
		{
			float value;
			return Data.floats.TryGetValue(key, out value) ? value : defaultValue;
		}

		public static void SetString(string key, string value)
		{
			Remove(key);
			Data.strings[key] = value;
			Save();
		}

		public static string GetString(string key)
		{
			return GetString(key, "");
		}

		public static string GetString(string key, string defaultValue)
		{
			string value;
			return Data.strings.TryGetValue(key, out value) ? value : defaultValue;
		}

		public static bool HasKey(string key)
		{
			return Data.ints.ContainsKey(key) || Data.floats.ContainsKey(key) || Data.strings.ContainsKey(key);
		}

		public static void DeleteKey(string key)
		{
			Remove(key);
			Save();
		}

		public static void DeleteAll()
		{
			Data.ints.Clear();
			Data.floats.Clear();
			Data.strings.Clear();
			Save();
		}

		public static void Save()
		{
			if (loadedPath == null)
			{
				return;
			}
			string dir = Path.GetDirectoryName(Path.GetFullPath(loadedPath));
			Directory.CreateDirectory(dir);
			File.WriteAllText(loadedPath, JsonSerializer.Serialize(Data));
		}
	}
}
