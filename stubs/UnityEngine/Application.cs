// Stand-in for the Unity engine (UnityEngine): Application, Time, Debug, PlayerPrefs, Resources and TextAsset.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace UnityEngine
{
	public enum RuntimePlatform
	{
		OSXEditor = 0,
		OSXPlayer = 1,
		WindowsPlayer = 2,
		OSXWebPlayer = 3,
		OSXDashboardPlayer = 4,
		WindowsWebPlayer = 5,
		WindowsEditor = 7,
		IPhonePlayer = 8,
		XBOX360 = 10,
		PS3 = 9,
		Android = 11,
		LinuxPlayer = 13,
		FlashPlayer = 15
	}

	public enum SystemLanguage
	{
		Afrikaans, Arabic, Basque, Belarusian, Bulgarian, Catalan, Chinese, Czech, Danish, Dutch, English, Estonian,
		Faroese, Finnish, French, German, Greek, Hebrew, Hugarian, Icelandic, Indonesian, Italian, Japanese, Korean,
		Latvian, Lithuanian, Norwegian, Polish, Portuguese, Romanian, Russian, SerboCroatian, Slovak, Slovenian,
		Spanish, Swedish, Thai, Turkish, Ukrainian, Vietnamese, Unknown = 40, Hungarian = 18
	}

	public static class Application
	{
		static string s_dataPath = Path.Combine(Directory.GetCurrentDirectory(), "Assets");
		static string s_persistentDataPath;
		static int s_loadedLevel;
		static string s_loadedLevelName = "";

		/// <summary>The game's Assets folder; the host sets it.</summary>
		public static string dataPath
		{
			get { return s_dataPath; }
			set { s_dataPath = value; Resources.ClearCache(); Input.ReloadSettings(); }
		}

		/// <summary>Where the player keeps its files; the host sets it (by default a folder under the user's local data).</summary>
		public static string persistentDataPath
		{
			get
			{
				if (s_persistentDataPath == null)
					s_persistentDataPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "UnityPlayer");
				Directory.CreateDirectory(s_persistentDataPath);
				return s_persistentDataPath;
			}
			set { s_persistentDataPath = value; }
		}

		public static string streamingAssetsPath { get { return Path.Combine(s_dataPath, "StreamingAssets"); } }
		public static RuntimePlatform platform { get; set; }
		public static SystemLanguage systemLanguage { get; set; }
		public static bool isEditor { get { return false; } }
		public static bool isPlaying { get { return true; } }
		public static int targetFrameRate { get; set; }
		public static int loadedLevel { get { return s_loadedLevel; } }
		public static string loadedLevelName { get { return s_loadedLevelName; } }

		internal static void SetLoadedLevel(int index, string name)
		{
			s_loadedLevel = index;
			s_loadedLevelName = name;
		}

		internal static void ResetState()
		{
			s_loadedLevel = 0;
			s_loadedLevelName = "";
			platform = RuntimePlatform.WindowsPlayer;
			systemLanguage = SystemLanguage.English;
			targetFrameRate = -1;
		}

		static Application()
		{
			platform = RuntimePlatform.WindowsPlayer;
			systemLanguage = SystemLanguage.English;
			targetFrameRate = -1;
		}

		public static void LoadLevel(int index)
		{
			// LevelName fills the build list with generated names up to this index, so an index
			// outside the build still loads. Unity does not load a level that is not in the build.
			EngineHost.LevelName(index);
			EngineHost.QueueLevel(index);
		}

		public static void LoadLevel(string name)
		{
			// LevelIndex adds an unknown name as a new level, and that level then loads. Unity
			// does not load a scene that is not in the build.
			EngineHost.QueueLevel(EngineHost.LevelIndex(name));
		}

		public static AsyncOperation LoadLevelAdditiveAsync(int index)
		{
			EngineHost.LevelName(index);
			return EngineHost.QueueAdditive(index);
		}

		public static AsyncOperation LoadLevelAdditiveAsync(string levelName)
		{
			return EngineHost.QueueAdditive(EngineHost.LevelIndex(levelName));
		}

		public static void Quit()
		{
			// The process keeps running. QuitRequested is set and OnApplicationQuit is sent, and
			// Run stops at that flag, whereas Unity closes the player.
			EngineHost.RequestQuit();
		}
	}

	public static class Time
	{
		static float s_timeScale = 1f;
		static float s_deltaTime;
		static float s_frameDeltaTime;
		static bool s_inFixedStep;

		public static float time { get; private set; }
		public static float unscaledTime { get; private set; }
		public static float unscaledDeltaTime { get; private set; }
		/// <summary>
		/// Only the frame deltas that the host passes to BeginFrame advance this value, so it
		/// counts simulated seconds; Unity measures real time since the player started.
		/// </summary>
		public static float realtimeSinceStartup { get; private set; }
		/// <summary>
		/// Always equal to time here, so it does not restart when a level loads, unlike Unity.
		/// </summary>
		public static float timeSinceLevelLoad { get { return time; } }
		public static int frameCount { get; private set; }
		public static float fixedTime { get; private set; }
		public static float fixedDeltaTime { get; set; }
		public static float maximumDeltaTime { get; set; }

		public static float deltaTime { get { return s_inFixedStep ? fixedDeltaTime : s_deltaTime; } }

		public static float timeScale
		{
			get { return s_timeScale; }
			set { s_timeScale = Math.Max(0f, value); }
		}

		static Time()
		{
			ResetState();
		}

		internal static void ResetState()
		{
			s_timeScale = 1f;
			s_deltaTime = 0f;
			s_frameDeltaTime = 0f;
			s_inFixedStep = false;
			time = 0f;
			unscaledTime = 0f;
			unscaledDeltaTime = 0f;
			realtimeSinceStartup = 0f;
			frameCount = 0;
			fixedTime = 0f;
			fixedDeltaTime = 0.02f;
			maximumDeltaTime = 0.3333333f;
		}

		internal static void BeginFrame(float unscaledDelta)
		{
			frameCount++;
			unscaledDeltaTime = unscaledDelta;
			unscaledTime += unscaledDelta;
			realtimeSinceStartup += unscaledDelta;
			s_frameDeltaTime = Math.Min(unscaledDelta, maximumDeltaTime) * s_timeScale;
			s_deltaTime = s_frameDeltaTime;
			time += s_deltaTime;
		}

		internal static void BeginFixedStep()
		{
			s_inFixedStep = true;
			fixedTime += fixedDeltaTime;
		}

		internal static void EndFixedStep()
		{
			s_inFixedStep = false;
		}
	}

	public static class Debug
	{
		/// <summary>
		/// Always false here. Unity reports true in the editor and in development builds.
		/// </summary>
		public static bool isDebugBuild { get { return false; } }
		public static bool developerConsoleVisible { get; set; }

		static void Write(string prefix, object message)
		{
			// Messages go to standard output with a severity prefix, not to Unity's log.
			Console.Out.WriteLine(prefix + (message == null ? "Null" : message.ToString()));
		}

		public static void Log(object message) { Write("", message); }
		public static void LogWarning(object message) { Write("Warning: ", message); }
		public static void LogError(object message) { Write("Error: ", message); }
		public static void LogException(Exception exception) { Write("Exception: ", exception); }
		public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
		public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }

		public static void Break() { }
	}

	// The player's prefs file under persistentDataPath. The game only calls Save: its settings go through
	// its own serializer, so the file holds nothing the game set.
	public static class PlayerPrefs
	{
		public static void Save()
		{
			string path = Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt");
			if (!File.Exists(path))
				File.WriteAllText(path, "");
		}
	}

	public class TextAsset : Object
	{
		readonly byte[] m_bytes;

		public TextAsset() : this(new byte[0])
		{
		}

		internal TextAsset(byte[] bytes)
		{
			m_bytes = bytes;
		}

		public string text { get { return Encoding.UTF8.GetString(m_bytes).TrimStart('\uFEFF'); } }

		public override string ToString()
		{
			return text;
		}
	}

	// Loads from every folder named Resources under Application.dataPath. Text and data files load as
	// TextAsset; art and sound that is not there loads as a blank placeholder of the type asked for.
	public static class Resources
	{
		static List<string> s_folders;
		static readonly Dictionary<string, Object> s_loaded = new Dictionary<string, Object>();
		static readonly string[] TextExtensions = { ".txt", ".json", ".xml", ".bytes", ".csv", ".html", ".htm", ".yaml", ".fnt", ".cfg", ".ini" };

		internal static void ClearCache()
		{
			s_folders = null;
			s_loaded.Clear();
		}

		static List<string> Folders
		{
			get
			{
				if (s_folders == null)
				{
					s_folders = new List<string>();
					if (Directory.Exists(Application.dataPath))
						foreach (string dir in Directory.GetDirectories(Application.dataPath, "Resources", SearchOption.AllDirectories))
							s_folders.Add(dir);
					s_folders.Sort(StringComparer.Ordinal);
				}
				return s_folders;
			}
		}

		static string FindFile(string path)
		{
			string relative = path.Replace('\\', '/').Replace('/', Path.DirectorySeparatorChar);
			foreach (string folder in Folders)
			{
				string dir = Path.GetDirectoryName(Path.Combine(folder, relative));
				string stem = Path.GetFileName(relative);
				if (!Directory.Exists(dir))
					continue;
				foreach (string file in Directory.GetFiles(dir))
					if (Path.GetFileNameWithoutExtension(file) == stem)
						return file;
			}
			return null;
		}

		public static Object Load(string path)
		{
			return Load(path, typeof(Object));
		}

		public static T Load<T>(string path) where T : Object
		{
			return Load(path, typeof(T)) as T;
		}

		public static Object Load(string path, Type systemTypeInstance)
		{
			string key = systemTypeInstance.FullName + ":" + path;
			Object cached;
			if (s_loaded.TryGetValue(key, out cached) && cached)
				return cached;
			Object result = null;
			string file = FindFile(path);
			if (file != null && Array.IndexOf(TextExtensions, Path.GetExtension(file).ToLowerInvariant()) >= 0)
			{
				if (systemTypeInstance.IsAssignableFrom(typeof(TextAsset)))
					result = new TextAsset(File.ReadAllBytes(file));
			}
			else if (systemTypeInstance == typeof(Object))
			{
				// the untyped loads of the game all ask for textures
				result = new Texture2D(1, 1);
			}
			else if (systemTypeInstance != typeof(TextAsset))
			{
				result = Placeholder(systemTypeInstance);
			}
			if (result == null)
				return null;
			result.name = Path.GetFileName(path);
			s_loaded[key] = result;
			return result;
		}

		static Object Placeholder(Type type)
		{
			if (type == typeof(GameObject))
				return EngineHost.CreatePrefab("");
			if (typeof(Component).IsAssignableFrom(type))
				return EngineHost.CreatePrefab("").AddComponent(type);
			if (type == typeof(Texture))
				return new Texture2D(1, 1);
			if (typeof(ScriptableObject).IsAssignableFrom(type))
				return ScriptableObject.CreateInstance(type);
			if (type.IsAbstract)
				return null;
			return (Object)Activator.CreateInstance(type, true);
		}

		public static AsyncOperation UnloadUnusedAssets()
		{
			// Frees nothing and comes back already done. In Unity the operation finishes later,
			// once unused assets have been unloaded.
			AsyncOperation op = new AsyncOperation();
			op.m_progress = 1f;
			op.m_isDone = true;
			return op;
		}
	}
}
