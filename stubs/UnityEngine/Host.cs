// Stand-in for the Unity engine: the one static world that the engine would run. The host (the
// example, the tests) registers scene builders, sets the input and steps frames, 60 a second.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine {
	public static class Host {
		internal class Routine {
			public MonoBehaviour owner;
			public IEnumerator routine;
			public string name;
			public Func<bool> ready;
			public bool dead;
		}

		internal class Invocation {
			public MonoBehaviour owner;
			public string name;
			public double next;
			public float rate;
		}

		internal static List<GameObject> objects = new List<GameObject>();
		internal static List<Routine> routines = new List<Routine>();
		internal static List<Invocation> invokes = new List<Invocation>();
		internal static double now;
		internal static string pendingLevel;
		static int frame;
		static bool loading;
		static Dictionary<string, Action> scenes = new Dictionary<string, Action>();
		static Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();

		// The live objects of the loaded scenes, in the order they were made.
		public static IEnumerable<GameObject> Objects { get { return objects.ToArray(); } }

		public static void Register(string scene, Action builder) { scenes[scene] = builder; }

		// An object outside the scene, as a prefab asset is: found by no search, sent no message.
		public static GameObject Prefab(string name, params Type[] components) {
			GameObject g = new GameObject(name, components.Where(t => t == typeof(RectTransform)).ToArray());
			MakeAsset(g);
			foreach (Type t in components) {
				if (t != typeof(RectTransform)) g.AddComponent(t);
			}
			return g;
		}

		public static void Run(float seconds) {
			for (int n = (int)Math.Round(seconds * 60); n > 0; n--) Step();
		}

		// One frame: Starts, Updates, coroutines, invokes, then a scene load that was asked for.
		public static void Step() {
			frame++;
			Time.deltaTime = Time.timeScale / 60f;
			now += Time.deltaTime;
			foreach (MonoBehaviour b in Behaviours()) {
				if (!b.started && b.isActiveAndEnabled) {
					b.started = true;
					if (Call(b, "Start", new object[0]) is IEnumerator e) StartCoroutine(b, e, null);
				}
			}
			foreach (MonoBehaviour b in Behaviours()) {
				if (b.started && b.isActiveAndEnabled) Call(b, "Update", new object[0]);
			}
			foreach (Routine r in routines.ToArray()) {
				if (!r.dead && r.owner && r.ready()) r.dead = !Advance(r);
			}
			routines.RemoveAll(r => r.dead || !r.owner);
			foreach (Invocation i in invokes.ToArray()) {
				while (i.owner && invokes.Contains(i) && now + 1e-6 >= i.next) {
					if (i.rate > 0) i.next += i.rate; else invokes.Remove(i);
					Call(i.owner, i.name, new object[0]);
				}
			}
			invokes.RemoveAll(i => !i.owner);
			Input.EndFrame();
			AsyncOperation op = Application.loading;
			if (op != null && op.allowSceneActivation) {
				Application.loading = null;
				pendingLevel = op.scene;
				op.progress = 1;
				op.isDone = true;
			}
			if (pendingLevel != null) Load();
		}

		// Destroys every object not kept by DontDestroyOnLoad, builds the scene, then wakes it.
		static void Load() {
			string scene = pendingLevel;
			pendingLevel = null;
			foreach (GameObject g in objects.ToArray()) {
				if (g.transform.parent == null && !g.kept) Object.Destroy(g);
			}
			loading = true;
			try {
				scenes[scene]();
			} finally {
				loading = false;
			}
			foreach (GameObject g in objects.ToArray()) Wake(g);
		}

		// A new world: every object, coroutine, saved pref and setting gone.
		public static void Reset() {
			foreach (GameObject g in objects.ToArray()) Object.Destroy(g);
			routines.Clear();
			invokes.Clear();
			pendingLevel = null;
			Application.loading = null;
			now = 0;
			Time.timeScale = 1;
			Input.Clear();
			PlayerPrefs.prefs.Clear();
			Resources.assets.Clear();
			Debug.isDebugBuild = true;
			Shabi.ShabiManager.Reset();
		}

		// Sends method to every active script.
		public static void Broadcast(string method, params object[] args) {
			foreach (MonoBehaviour b in Behaviours()) {
				if (b.isActiveAndEnabled) Call(b, method, args);
			}
		}

		static MonoBehaviour[] Behaviours() {
			return objects.ToArray().SelectMany(g => g.components.OfType<MonoBehaviour>()).ToArray();
		}

		// Awake for the scripts of an active object and its children, once each.
		internal static void Wake(GameObject g) {
			if (loading || !g.activeInHierarchy) return;
			foreach (MonoBehaviour b in g.GetComponentsInChildren<MonoBehaviour>()) {
				if (!b.awoken && !b.destroyed) {
					b.awoken = true;
					Call(b, "Awake", new object[0]);
				}
			}
		}

		internal static void MakeAsset(GameObject g) {
			g.asset = true;
			objects.Remove(g);
			foreach (Transform child in g.transform.children) MakeAsset(child.gameObject);
		}

		internal static void Remove(GameObject g) {
			g.destroyed = true;
			objects.Remove(g);
			foreach (Component c in g.components) c.destroyed = true;
			foreach (Transform child in g.transform.children.ToArray()) Remove(child.gameObject);
		}

		// Calls a message whatever its access; an exception is logged and the frame goes on.
		internal static object Call(MonoBehaviour b, string name, object[] args) {
			string key = b.GetType().FullName + "." + name + "/" + args.Length;
			if (!methods.TryGetValue(key, out MethodInfo m)) {
				for (Type t = b.GetType(); m == null && t != typeof(MonoBehaviour); t = t.BaseType) {
					m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
						.FirstOrDefault(x => x.Name == name && x.GetParameters().Length == args.Length);
				}
				methods[key] = m;
			}
			try {
				return m == null ? null : m.Invoke(b, args);
			} catch (TargetInvocationException e) {
				Log(e.InnerException);
				return null;
			}
		}

		internal static void Log(Exception e) {
			Console.WriteLine(e.GetType().Name + ": " + e.Message + " " + e.StackTrace?.Split('\n')[0].Trim());
		}

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string name) {
			Routine r = new Routine { owner = owner, routine = routine, name = name };
			if (routine != null && Advance(r)) routines.Add(r);
			return new Coroutine();
		}

		// Runs a coroutine to its next yield and sets what it waits for; false once it ends.
		static bool Advance(Routine r) {
			try {
				if (!r.routine.MoveNext()) return false;
			} catch (Exception e) {
				Log(e);
				return false;
			}
			object wait = r.routine.Current;
			int from = frame;
			double until = now + (wait is WaitForSeconds w ? w.seconds : 0);
			r.ready = () => frame > from && now + 1e-6 >= until && !(wait is AsyncOperation op && !op.isDone) && !(wait is WWW www && !www.isDone);
			return true;
		}
	}
}
