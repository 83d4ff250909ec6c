// Stand-in for the Unity engine: time, input, the application, saved prefs, resources and downloads.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine {
	public static class Time {
		public static float time { get { return (float)Host.now; } }
		public static float deltaTime { get; internal set; }
		// 0 stops scaled time: WaitForSeconds, Invoke and tweens.
		public static float timeScale { get; set; } = 1;
	}

	// What the host holds down this frame; Down and Up compare it with the frame before.
	public static class Input {
		public static Vector3 mousePosition { get; set; }
		public static bool mouseHeld { get; set; }
		public static HashSet<KeyCode> keysHeld { get; } = new HashSet<KeyCode>();
		static bool mouseBefore;
		static HashSet<KeyCode> keysBefore = new HashSet<KeyCode>();

		public static bool GetMouseButtonDown(int button) { return mouseHeld && !mouseBefore; }
		public static bool GetMouseButtonUp(int button) { return !mouseHeld && mouseBefore; }
		public static bool GetKey(KeyCode key) { return keysHeld.Contains(key); }
		public static bool GetKeyDown(KeyCode key) { return keysHeld.Contains(key) && !keysBefore.Contains(key); }

		internal static void EndFrame() {
			mouseBefore = mouseHeld;
			keysBefore = new HashSet<KeyCode>(keysHeld);
		}

		internal static void Clear() {
			mouseHeld = false;
			keysHeld.Clear();
			EndFrame();
		}
	}

	public class YieldInstruction { }

	public class WaitForSeconds : YieldInstruction {
		internal float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public class Coroutine : YieldInstruction { }

	public class AsyncOperation : YieldInstruction {
		internal string scene;
		public float progress { get; internal set; }
		public bool isDone { get; internal set; }
		public bool allowSceneActivation { get; set; } = true;
	}

	public static class Application {
		internal static AsyncOperation loading;

		public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }

		// The scene is built at the end of the frame.
		public static void LoadLevel(string name) { Host.pendingLevel = name; }

		// Loaded at once but held at 0.9 until allowSceneActivation is set.
		public static AsyncOperation LoadLevelAsync(string name) {
			loading = new AsyncOperation { scene = name, progress = 0.9f };
			return loading;
		}

		public static void OpenURL(string url) { Console.WriteLine("open " + url); }
	}

	public static class Screen {
		public static int width { get; set; } = 720;
		public static int height { get; set; } = 1280;
		public static ScreenOrientation orientation { get; set; }
	}

	public static class PlayerPrefs {
		internal static Dictionary<string, int> prefs = new Dictionary<string, int>();

		public static int GetInt(string key) { return prefs.TryGetValue(key, out int value) ? value : 0; }
		public static void SetInt(string key, int value) { prefs[key] = value; }
	}

	public static class Random {
		static System.Random random = new System.Random();

		// max excluded
		public static int Range(int min, int max) { return random.Next(min, max); }
	}

	public static class Debug {
		public static bool isDebugBuild { get; set; } = true;

		public static void Log(object message) { Console.WriteLine(message); }
		public static void Log(object message, Object context) { Console.WriteLine(message); }
		// An error line says so, as Unity's console marks it.
		public static void LogError(object message) { Console.WriteLine("error " + message); }
		public static void LogError(object message, Object context) { LogError(message); }
		public static void Break() { Console.WriteLine("Debug.Break"); }
	}

	// Assets by path, registered by the scene builders.
	public static class Resources {
		internal static Dictionary<string, Object[]> assets = new Dictionary<string, Object[]>();

		public static void Register(string path, params Object[] found) { assets[path] = found; }

		public static Object Load(string path) { return LoadAll<Object>(path).FirstOrDefault(); }
		public static T[] LoadAll<T>(string path) where T : Object {
			return assets.TryGetValue(path, out Object[] found) ? found.OfType<T>().ToArray() : new T[0];
		}
		public static Object GetBuiltinResource(Type type, string path) { return new Font { name = path }; }
		public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation { progress = 1, isDone = true }; }
	}

	// Reads a local path or file:// address; a PNG file gives a texture named after it.
	public class WWW {
		public string error { get; private set; }
		public Texture2D texture { get; private set; }
		public bool isDone { get { return true; } }

		public WWW(string url) {
			string path = url.StartsWith("file://") ? url.Substring(7) : url;
			try {
				byte[] data = File.ReadAllBytes(path);
				if (data.Length > 3 && data[1] == 'P' && data[2] == 'N' && data[3] == 'G') {
					texture = new Texture2D(0, 0, TextureFormat.RGB24, false) { name = Path.GetFileName(path) };
				}
			} catch (Exception e) {
				error = e.Message;
			}
		}
	}
}
