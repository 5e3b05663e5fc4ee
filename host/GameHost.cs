// The start: plays Unity's part for the game's scripts. It builds the scenes and prefabs that the code loads by
// name (short tables below, type names resolved at run time), sets the PlayerPrefs file and runs the frames.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;

public static partial class GameHost
{
	// Each entry: "path/of/object:Component,Component" (path from the root, '/' for children; a leading '!' leaves
	// the object inactive); "path.field=@Resources/path", "path.field=other/object/path", "path.field='text" or
	// "path.field=1,2,3" to set an inspector field ("path.field=" leaves it empty for the code to fill); "button/path>target/path.Function" for an NGUI button message.
	public static readonly Dictionary<string, string[]> scenes = new Dictionary<string, string[]>
	{
		{ "SplashScreen", new[] {
			"SplashScreen:SplashScreen",
			"SoundManager:SoundManager,AudioSource",
			"SoundManager.audioSourceMusicMenu=@Sounds/AudioSources/Music/AudioSourceMusicMenu",
			"SoundManager.audioSourceMusicBoss=@Sounds/AudioSources/Music/AudioSourceMusicBoss",
			"SoundManager.audioSourceMusicCredits=@Sounds/AudioSources/Music/AudioSourceMusicCredits",
			"SoundManager.audioSourceMusicCinematic=@Sounds/AudioSources/Music/AudioSourceMusicCinematic",
			"TweakablesManager:TweakablesManager",
			"PopUpManager:PopUpManager",
			"PopUpManager.PopUpRoot=@PopUpRoot",
			"RewardFeedbackManager:RewardFeedbackManager",
			"RewardFeedbackManager.rewardRootPrefab=@RewardRoot",
			"GCManager:GCManager",
			"ArenaCrittercismInit:ArenaCrittercismInit",
			"JsonDownloader:JsonDownloader",
			"OnlineNotificationsManager:OnlineNotificationsManager",
		} },
		{ "CinematicIntro", new[] { "CinematicIntro:CinematicIntroManager" } },
		{ "loadingScene", new[] { "Loader:LevelLoader", "Loader.levelName='Arena" } },
		{ "LoadingSceneToFrontEnd", new[] { "Loader:LevelLoader", "Loader.levelName='FrontendScene" } },
		{ "LoadingSceneToIntro", new[] { "Loader:LevelLoader", "Loader.levelName='CinematicIntro" } },
		{ "LoadingSceneToToBeContinued", new[] { "Loader:LevelLoader", "Loader.levelName='ToBeContinued" } },
		{ "ToBeContinued", new[] {
			"Ending:CinematicEndingManager",
			"!Ending/parkerEnding", "!Ending/dolphEnding", "!Ending/ginaEnding", "!Ending/sammoEnding", "!Ending/genericEnding",
			"Ending.parkerEnding=Ending/parkerEnding", "Ending.dolphEnding=Ending/dolphEnding", "Ending.ginaEnding=Ending/ginaEnding",
			"Ending.sammoEnding=Ending/sammoEnding", "Ending.genericEnding=Ending/genericEnding",
		} },
	};

	// Resources paths of prefabs: the first entry is the root.
	public static readonly Dictionary<string, string[]> prefabs = new Dictionary<string, string[]>
	{
		{ "RewardRoot", new[] { "RewardRoot:HiddenRewardPanel" } },
		{ "Sounds/Containers/AlwaysLoadedAudioContainer", new[] { "AlwaysLoadedAudioContainer:AlwaysLoadedAudioContainer" } },
		{ "Sounds/Containers/FrontEndAudioContainer", new[] { "FrontEndAudioContainer:FrontEndAudioContainer" } },
		{ "Sounds/Containers/InGameAudioSourceContainer", new[] { "InGameAudioSourceContainer:InGameAudioSourceContainer" } },
	};

	static GameHost()
	{
		// the music prefabs: an AudioSource with the music volume and a blank looping clip
		foreach (string music in new[] { "Menu", "Boss", "Credits", "Cinematic", "Gameplay01", "Gameplay02" })
			prefabs["Sounds/AudioSources/Music/AudioSourceMusic" + music] = new[] { "AudioSourceMusic" + music + ":AudioSource,VolumeSetter,MusicClip", "AudioSourceMusic" + music + ".audioType='Music" };
		AddFightTables();
		AddFrontendTables();
	}

	static Assembly gameAssembly;

	public static Type FindType(string name)
	{
		if (gameAssembly == null)
			gameAssembly = typeof(MenuManager).Assembly;
		return gameAssembly.GetType(name) ?? typeof(GameObject).Assembly.GetType("UnityEngine." + name) ?? typeof(GameHost).Assembly.GetType(name);
	}

	// Starts the game from its first scene, with the profile kept in prefsPath.
	public static void Start(string prefsPath)
	{
		EngineLoop.Reset();
		ResetStatics();
		EngineLoop.prefsPath = prefsPath;
		EngineLoop.sceneBuilder = BuildScene;
		EngineLoop.prefabBuilder = BuildPrefab;
		JsonDownloader.folder = Path.Combine(EngineLoop.resourcesPath, "Downloads");
		EngineLoop.LoadScene("SplashScreen");
	}

	static Dictionary<FieldInfo, object> initialStatics;

	// Puts the game's static fields (singletons, event subscribers, flags) back as they were before the first start,
	// as a restart of the program does.
	public static void ResetStatics()
	{
		bool first = initialStatics == null;
		if (first)
			initialStatics = new Dictionary<FieldInfo, object>();
		foreach (Type type in typeof(MenuManager).Assembly.GetTypes())
		{
			if (type.IsGenericTypeDefinition)
				continue;
			foreach (FieldInfo field in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
			{
				if (field.IsLiteral || field.IsInitOnly)
					continue;
				if (first)
					initialStatics[field] = field.GetValue(null);
				else
					field.SetValue(null, initialStatics[field]);
			}
		}
	}

	static void BuildScene(string name)
	{
		string[] entries;
		if (!scenes.TryGetValue(name, out entries))
		{
			Debug.LogError("Host: no scene named " + name);
			return;
		}
		Build(entries);
	}

	static GameObject BuildPrefab(string path)
	{
		string[] entries;
		if (!prefabs.TryGetValue(path, out entries))
			return null;
		return Build(entries);
	}

	static GameObject Build(string[] entries)
	{
		Dictionary<string, GameObject> made = new Dictionary<string, GameObject>();
		GameObject first = null;
		foreach (string entry in entries.Where(e => !e.Contains("=") && !e.Contains(">")))
		{
			string[] parts = entry.Split(':');
			bool inactive = parts[0].StartsWith("!");
			GameObject go = Make(parts[0].TrimStart('!'), made);
			if (inactive)
				go.SetActive(false);
			if (first == null)
				first = go;
			if (parts.Length > 1)
			{
				foreach (string typeName in parts[1].Split(',', StringSplitOptions.RemoveEmptyEntries))
				{
					Type type = FindType(typeName);
					if (type == null)
						Debug.LogWarning("Host: no type " + typeName + " for " + parts[0]);
					else if (go.GetComponent(type) == null)
						go.AddComponent(type);
				}
			}
		}
		foreach (string entry in entries.Where(e => e.Contains(">") && !e.Contains("=")))
		{
			string[] parts = entry.Split('>');
			int dot = parts[1].LastIndexOf('.');
			GameObject buttonObject = Make(parts[0], made);
			UIButtonMessage button = buttonObject.GetComponent<UIButtonMessage>() ?? buttonObject.AddComponent<UIButtonMessage>();
			button.target = Make(parts[1].Substring(0, dot), made);
			button.functionName = parts[1].Substring(dot + 1);
		}
		foreach (string entry in entries.Where(e => e.Contains("=")))
		{
			string[] parts = entry.Split('=', 2);
			int dot = parts[0].LastIndexOf('.');
			GameObject owner = made[parts[0].Substring(0, dot)];
			string fieldName = parts[0].Substring(dot + 1);
			if (parts[1].Length == 0)
			{
				foreach (Component component in owner.GetComponents<Component>())
					EngineLoop.leftEmpty.Add(component.GetType().Name + "." + fieldName);
				continue;
			}
			object value;
			if (parts[1].StartsWith("'"))
				value = parts[1].Substring(1);
			else if (char.IsDigit(parts[1][0]) || parts[1][0] == '-')
				value = Numbers(parts[1]);
			else if (parts[1].StartsWith("@"))
				value = Resources.Load(parts[1].Substring(1));
			else
				value = made[parts[1]];
			bool set = false;
			foreach (Component component in owner.GetComponents<Component>())
				set |= SetMember(component, fieldName, value);
			if (!set && !SetMember(owner, fieldName, value) && !SetMember(owner.transform, fieldName, value))
				Debug.LogWarning("Host: no field " + parts[0]);
		}
		return first;
	}

	// Sets a field or property of that name, converting the value to its type.
	static bool SetMember(object target, string name, object value)
	{
		BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
		FieldInfo field = target.GetType().GetField(name, flags);
		PropertyInfo property = field == null ? target.GetType().GetProperty(name, flags) : null;
		Type type = field != null ? field.FieldType : property != null && property.CanWrite ? property.PropertyType : null;
		if (type == null)
			return false;
		if (value is float[])
			value = Convert((float[])value, type);
		else if (value is string && type.IsEnum)
			value = Enum.Parse(type, (string)value);
		else if (value is GameObject && type != typeof(GameObject))
			value = type == typeof(Transform) ? ((GameObject)value).transform : ((GameObject)value).GetComponent(type);
		if (field != null)
			field.SetValue(target, value);
		else
			property.SetValue(target, value);
		return true;
	}

	// "3" or "-7,-4,14,5": a number (1 or 0 for a flag), a Vector3 or a Rect for an inspector field.
	static float[] Numbers(string text)
	{
		return text.Split(',').Select(n => float.Parse(n, System.Globalization.CultureInfo.InvariantCulture)).ToArray();
	}

	static object Convert(float[] n, Type type)
	{
		if (type == typeof(Rect))
			return new Rect(n[0], n[1], n[2], n[3]);
		if (type == typeof(Vector3))
			return new Vector3(n[0], n[1], n[2]);
		if (type == typeof(int))
			return (int)n[0];
		if (type == typeof(bool))
			return n[0] != 0;
		return n[0];
	}

	static GameObject Make(string path, Dictionary<string, GameObject> made)
	{
		GameObject go;
		if (made.TryGetValue(path, out go))
			return go;
		int slash = path.LastIndexOf('/');
		go = new GameObject(slash < 0 ? path : path.Substring(slash + 1));
		if (slash >= 0)
			go.transform.parent = Make(path.Substring(0, slash), made).transform;
		made[path] = go;
		return go;
	}

	// Finds the active object at that path; "Name#n" picks the n-th active child of that name (from 1), "Name" the first.
	public static GameObject Find(string path)
	{
		Transform found = null;
		foreach (string part in path.Split('/'))
		{
			string[] nameAndIndex = part.Split('#');
			int n = nameAndIndex.Length > 1 ? int.Parse(nameAndIndex[1]) : 1;
			IEnumerable<Transform> level = found == null ? UnityEngine.Object.FindObjectsOfType<Transform>().Where(t => t.parent == null) : found.Cast<Transform>();
			found = level.Where(t => t.name == nameAndIndex[0] && t.gameObject.activeInHierarchy).Skip(n - 1).FirstOrDefault();
			if (found == null)
				return null;
		}
		return found.gameObject;
	}

	// Sends OnClick to the object at that path, as a tap on an NGUI button does.
	public static bool Click(string path)
	{
		GameObject go = Find(path);
		if (go == null)
			return false;
		Collider collider = go.GetComponent<Collider>();
		if (collider != null && !collider.enabled)
			return false;
		go.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
		return true;
	}

	// That component of the object at that path, or null.
	static T Find<T>(string path) where T : Component
	{
		GameObject go = Find(path);
		return go != null ? go.GetComponent<T>() : null;
	}

	// Puts the text into that object's UIInput as the phone keyboard does, and submits it.
	public static bool Type(string path, string text)
	{
		UIInput input = Find<UIInput>(path);
		if (input == null)
			return false;
		input.SendMessage("OnSelect", true);
		input.text = text;
		input.SendMessage("OnInput", "\n");
		input.SendMessage("OnSelect", false);
		return true;
	}

	// Sets that UISlider's value (0 to 1) as a drag does.
	public static bool Slide(string path, float value)
	{
		UISlider slider = Find<UISlider>(path);
		if (slider == null)
			return false;
		slider.sliderValue = value;
		return true;
	}

	// The texts of the active labels at and under that object, or null when there is no such object.
	public static string[] Texts(string path)
	{
		GameObject go = Find(path);
		return go == null ? null : go.GetComponentsInChildren<UILabel>().Where(label => label.enabled).Select(label => label.text).ToArray();
	}

	public const float frameTime = 1f / 30f;

	// A finger on that screen point, lifted after that many seconds (a tap when none).
	public static void Touch(Vector2 point, float seconds)
	{
		EngineLoop.Touch(point, TouchPhase.Began);
		EngineLoop.Frame(frameTime);
		for (float held = 0f; held < seconds; held += frameTime)
		{
			EngineLoop.Touch(point, TouchPhase.Stationary);
			EngineLoop.Frame(frameTime);
		}
		EngineLoop.Touch(point, TouchPhase.Ended);
		EngineLoop.Frame(frameTime);
	}

	// Each finger moves through its points, four frames a stretch, all fingers at once; each lifts at its end.
	public static void Swipe(params Vector2[][] fingers)
	{
		int steps = fingers.Max(points => points.Length - 1) * 4;
		for (int step = 0; step <= steps + 1; step++)
		{
			for (int finger = 0; finger < fingers.Length; finger++)
			{
				Vector2[] points = fingers[finger];
				int stretch = Math.Min(Math.Max(step - 1, 0) / 4, points.Length - 2);
				Vector2 at = Vector2.Lerp(points[stretch], points[stretch + 1], Math.Min((step - 4 * stretch) / 4f, 1f));
				EngineLoop.Touch(at, step == 0 ? TouchPhase.Began : step > steps ? TouchPhase.Ended : TouchPhase.Moved, finger);
			}
			EngineLoop.Frame(frameTime);
		}
	}

	public static string State()
	{
		string gui = GUIManager.GetInstance() != null ? GUIManager.GetInstance().menuState.ToString() : "-";
		return "menu " + MenuManager.getInstance().menuState + ", gui " + gui + ", scene " + EngineLoop.loadedLevelName;
	}
}
