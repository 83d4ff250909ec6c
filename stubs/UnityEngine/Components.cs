// Stand-in for the Unity engine: its built-in components and assets. Nothing is drawn or simulated.
using System;
using System.Collections.Generic;

namespace UnityEngine {
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public class RequireComponent : Attribute {
		public Type m_Type0;
		public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
	}

	// An orthographic camera: orthographicSize is half the view's height in world units.
	public class Camera : Behaviour {
		public float orthographicSize = 640;

		public Vector3 WorldToViewportPoint(Vector3 p) {
			Vector3 c = transform.position;
			return new Vector3((p.x - c.x) / (2 * orthographicSize * Aspect) + 0.5f, (p.y - c.y) / (2 * orthographicSize) + 0.5f, p.z - c.z);
		}

		public Vector3 ViewportToWorldPoint(Vector3 p) {
			Vector3 c = transform.position;
			return new Vector3((p.x - 0.5f) * 2 * orthographicSize * Aspect + c.x, (p.y - 0.5f) * 2 * orthographicSize + c.y, p.z + c.z);
		}

		static float Aspect { get { return (float)Screen.width / Screen.height; } }
	}

	// Keeps its values; AddForce changes the velocity as one physics step (0.02 s) would.
	public class Rigidbody2D : Component {
		public float gravityScale = 1;
		public float mass = 1;
		public Vector2 velocity;

		public void AddForce(Vector2 force) { velocity = velocity + force * (0.02f / mass); }
	}

	public class Collider2D : Behaviour { }

	public class BoxCollider2D : Collider2D {
		public Vector2 size;
	}

	public class Collision2D {
		public Collision2D(GameObject other) { gameObject = other; }
		public GameObject gameObject { get; private set; }
	}

	public class Animator : Behaviour {
		Dictionary<string, bool> bools = new Dictionary<string, bool>();

		public void SetBool(string name, bool value) { bools[name] = value; }
		public bool GetBool(string name) { return bools.TryGetValue(name, out bool value) && value; }
	}

	// Prints the name of each clip it plays.
	public class AudioSource : Behaviour {
		public AudioClip clip;
		public bool isPlaying { get; private set; }

		public void PlayOneShot(AudioClip clip) { Console.WriteLine("sound " + clip.name); }
		public void Play() {
			isPlaying = true;
			if (clip != null) Console.WriteLine("sound " + clip.name);
		}
		public void Pause() { isPlaying = false; }
	}

	public class AudioClip : Object { }
	public class Font : Object { }

	public class SpriteRenderer : Component {
		public Sprite sprite;
		public Color color = Color.white;
	}

	// A sprite is named after its texture.
	public class Sprite : Object {
		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit) {
			return new Sprite { name = texture == null ? "" : texture.name };
		}
	}

	public class Texture2D : Object {
		public Texture2D(int width, int height, TextureFormat format, bool mipmap) { }

		public void SetPixel(int x, int y, Color color) { }
		public void Apply() { }
	}
}
