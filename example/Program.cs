/*
 * Runs the game without an engine: Main registers the scene builders, loads HomeScene, steps once,
 * then passes each line of standard input to Run until input ends. Run strips '#' comments and
 * skips blank lines. Command dispatches on the first word to fake input, collisions, moves,
 * messages and app pauses, or to advance time. Show prints the active hierarchy. Every target is
 * looked up by name among the objects that are active at that moment.
 */
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The game's start: loads HomeScene and plays the engine's part, reading one command a line.
/// </summary>
public static class Program {

	public static void Main () {
		Scenes.Register();
		Application.LoadLevel("HomeScene");
		// The scene is stepped once before any input is read, so even an empty input still runs a
		// first frame.
		Host.Step();
		string line;
		while ((line = Console.ReadLine()) != null) {
			Run(line);
		}
	}

	public static void Run (string line) {
		// Example: "click StartButton # go" becomes ["click", "StartButton"]. A line holding only
		// a comment yields no words and is ignored.
		string[] words = line.Split('#')[0].Split(' ', StringSplitOptions.RemoveEmptyEntries);
		if (words.Length == 0)
			return;
		try {
			Command(words);
		} catch (Exception e) when (e is FormatException || e is IndexOutOfRangeException || e is ArgumentException) {
			Console.WriteLine("cannot read: " + line);
		}
	}

	static void Command (string[] words) {
		switch (words[0]) {
		case "wait":
			Host.Run(Number(words[1]));
			break;
		case "click":
			Button button = Find(words[1])?.GetComponent<Button>();
			// A disabled button is skipped silently, so clicking a button the game has switched
			// off does nothing.
			if (button != null && button.enabled) button.onClick.Invoke();
			break;
		case "flick":
			// Names match the enum case-insensitively. Anything that parses but is not Up, Down or
			// Left falls through to right.
			Vector3 direction = Enum.Parse<Flick>(words[1], true) switch {
				Flick.Up => Vector3.up, Flick.Down => Vector3.down, Flick.Left => Vector3.left, _ => Vector3.right
			};
			// A flick takes two frames: press at the screen centre and step, then move 100 units
			// along the direction, release and step again.
			Input.mousePosition = new Vector3(Screen.width / 2, Screen.height / 2, 0);
			Input.mouseHeld = true;
			Host.Step();
			Input.mousePosition = Input.mousePosition + direction * 100;
			Input.mouseHeld = false;
			Host.Step();
			break;
		case "key":
			KeyCode key = Enum.Parse<KeyCode>(words[1], true);
			Input.keysHeld.Add(key);
			Host.Step();
			Input.keysHeld.Remove(key);
			break;
		case "hit":
			// The player is a clone of the player prefab, hence the suffix. Each side receives
			// Enter and then Stay, with a Collision2D built around the other object.
			GameObject cat = Find("Player(Clone)");
			GameObject other = Find(words[1]);
			if (cat == null || other == null)
				break;
			foreach (string message in new[] { "OnCollisionEnter2D", "OnCollisionStay2D" }) {
				other.SendMessage(message, new Collision2D(cat));
				cat.SendMessage(message, new Collision2D(other));
			}
			break;
		case "move":
			GameObject moved = Find(words[1]);
			if (moved != null) moved.transform.position = new Vector3(Number(words[2]), Number(words[3]), moved.transform.position.z);
			break;
		case "event":
			Find(words[1])?.SendMessage(words[2]);
			break;
		case "background":
			Host.Broadcast("OnApplicationPause", true);
			Host.Broadcast("OnApplicationPause", false);
			break;
		case "show":
			foreach (GameObject g in Host.Objects.Where(g => g.transform.parent == null && g.activeInHierarchy)) {
				Show(g.transform, "");
			}
			break;
		default:
			Console.WriteLine("unknown command: " + words[0]);
			break;
		}
	}

	enum Flick { Up, Down, Left, Right }

	static float Number (string word) {
		return float.Parse(word, CultureInfo.InvariantCulture);
	}

	static GameObject Find (string name) {
		GameObject g = GameObject.Find(name);
		if (g == null) Console.WriteLine("no active object: " + name);
		return g;
	}

	// One line an active object: name, position, scale, text, sprite and fading.
	static void Show (Transform t, string indent) {
		// Scale is listed only when x or y differs from 1, and alpha only below 1 with at most two
		// decimals (0.333 prints 0.33). The sprite comes from a SpriteRenderer before an Image.
		string line = indent + t.name + " " + t.position;
		if (t.localScale.x != 1 || t.localScale.y != 1) line += " scale " + t.localScale;
		Text text = t.GetComponent<Text>();
		if (text != null) line += " \"" + text.text + "\"";
		SpriteRenderer renderer = t.GetComponent<SpriteRenderer>();
		Image image = t.GetComponent<Image>();
		Sprite sprite = renderer != null ? renderer.sprite : image != null ? image.sprite : null;
		if (sprite != null) line += " [" + sprite.name + "]";
		Color? color = renderer != null ? renderer.color : image != null ? image.color : text?.color;
		if (color.HasValue && color.Value.a < 1) line += " alpha " + color.Value.a.ToString("0.##");
		Console.WriteLine(line);
		// Only direct children recurse, because GetComponentsInChildren also returns the object
		// itself and deeper descendants. Inactive children are not returned, so they are not
		// printed.
		foreach (Transform child in t.GetComponentsInChildren<Transform>().Where(c => c.parent == t)) {
			Show(child, indent + "  ");
		}
	}
}
