using System;
using System.IO;
using System.Linq;
using UnityEngine;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

// Each test starts a new world at the title, as the example does, and reads what the game prints.
public abstract class Play {
	readonly StringWriter output = new StringWriter();

	protected Play() {
		Host.Reset();
		Console.SetOut(output);
		Scenes.Register();
		Application.LoadLevel("HomeScene");
		Host.Step();
	}

	protected string Log { get { return output.ToString(); } }

	protected static void Run(params string[] commands) {
		foreach (string command in commands) Program.Run(command);
	}

	// From the title into GameScene's first frames, or on to the stage.
	protected static void Enter() { Run("wait 0.1", "click StartButton", "wait 1.15"); }
	protected static void Stage() { Enter(); Run("wait 3.6"); }
	protected static void GameOver() { Run("move Player(Clone) 0 -1000", "wait 0.05"); }

	protected static GameObject Find(string name) { return GameObject.Find(name); }
	protected static T Get<T>(string name) where T : Component { return Find(name).GetComponent<T>(); }
	protected static T Child<T>(string parent, string path) where T : Component { return Find(parent).transform.FindChild(path).GetComponent<T>(); }
	protected static string Text(string name) { return Get<UnityEngine.UI.Text>(name).text; }
	protected static int Count(string parent, string name) { return Find(parent).GetChildren().Count(g => g.name == name); }
	protected static Vector2 CatVelocity { get { return Get<Rigidbody2D>("Player(Clone)").velocity; } }
	protected static Animator Cat { get { return Get<Animator>("CatHead"); } }
}
