// Stand-in for the Unity engine (Unity 4.6 API): objects, game objects, components and transforms.
// It draws nothing and simulates no physics; Host.cs runs the frames.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine {
	public class Object {
		internal bool destroyed;
		string objectName;

		public virtual string name { get { return objectName; } set { objectName = value; } }

		// A destroyed object compares equal to null, as in Unity.
		public static bool operator ==(Object a, Object b) {
			bool aNull = (object)a == null || a.destroyed;
			bool bNull = (object)b == null || b.destroyed;
			return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public static implicit operator bool(Object o) { return o != null; }

		// Copies the whole hierarchy with fresh components, then wakes it.
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) {
			GameObject source = original as GameObject ?? ((Component)original).gameObject;
			GameObject copy = Copy(source);
			copy.name = source.name + "(Clone)";
			copy.transform.position = position;
			Host.Wake(copy);
			return original is Component ? copy.GetComponent(original.GetType()) : copy;
		}

		static GameObject Copy(GameObject source) {
			GameObject copy = new GameObject(source.name, source.transform.GetType());
			copy.activeSelf = source.activeSelf;
			CopyFields(source.transform, copy.transform);
			foreach (Component c in source.components) {
				if (!(c is Transform)) CopyFields(c, copy.Attach(c.GetType()));
			}
			foreach (Transform child in source.transform.children) {
				Copy(child.gameObject).transform.SetParent(copy.transform, false);
			}
			return copy;
		}

		// Public fields are copied as Unity's serializer does: lists and arrays as new copies,
		// [Serializable] classes as new objects; private fields start fresh.
		static void CopyFields(object from, object to) {
			foreach (FieldInfo f in from.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance)) {
				if (f.IsInitOnly) continue;
				object value = f.GetValue(from);
				if (value is Array array) {
					value = array.Clone();
				} else if (value is IList && value.GetType().IsGenericType) {
					value = Activator.CreateInstance(value.GetType(), value);
				} else if (value != null && IsSerializable(value.GetType())) {
					object fresh = Activator.CreateInstance(value.GetType());
					CopyFields(value, fresh);
					value = fresh;
				}
				f.SetValue(to, value);
			}
		}

		internal static bool IsSerializable(Type t) {
			return t.IsClass && !typeof(Object).IsAssignableFrom(t) && t.Assembly != typeof(object).Assembly
				&& t.IsDefined(typeof(SerializableAttribute), false);
		}

		/// <summary>
		/// Removal happens at once in this stub. Unity defers Destroy to the end of the current
		/// frame, so in Unity code after the call still sees the object.
		/// </summary>
		public static void Destroy(Object obj) {
			if (obj == null) return;
			if (obj is GameObject g) {
				g.transform.SetParent(null);
				Host.Remove(g);
			} else if (obj is Component c) {
				c.destroyed = true;
				c.gameObject.components.Remove(c);
			}
		}

		public static void DontDestroyOnLoad(Object target) {
			(target as GameObject ?? ((Component)target).gameObject).kept = true;
		}

		public static Object FindObjectOfType(Type type) {
			return Host.objects.Where(g => g.activeInHierarchy).SelectMany(g => g.components).FirstOrDefault(type.IsInstanceOfType);
		}

		public override bool Equals(object o) { return base.Equals(o); }
		public override int GetHashCode() { return base.GetHashCode(); }
	}

	public sealed class GameObject : Object {
		internal List<Component> components = new List<Component>();
		internal bool asset;
		internal bool kept;

		public GameObject(string name, params Type[] components) {
			this.name = name;
			transform = (Transform)Attach(components.Contains(typeof(RectTransform)) ? typeof(RectTransform) : typeof(Transform));
			Host.objects.Add(this);
			foreach (Type t in components) {
				if (!typeof(Transform).IsAssignableFrom(t)) AddComponent(t);
			}
		}

		public Transform transform { get; private set; }
		public bool activeSelf { get; internal set; } = true;
		public bool activeInHierarchy {
			get { return !destroyed && !asset && activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
		}
		public Rigidbody2D rigidbody2D { get { return GetComponent<Rigidbody2D>(); } }

		public void SetActive(bool value) {
			activeSelf = value;
			Host.Wake(this);
		}

		public T GetComponent<T>() where T : Component { return GetComponent(typeof(T)) as T; }
		public Component GetComponent(Type type) { return components.FirstOrDefault(type.IsInstanceOfType); }

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
		public Component AddComponent(Type type) {
			foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true)) {
				if (GetComponent(r.m_Type0) == null) AddComponent(r.m_Type0);
			}
			Component c = Attach(type);
			foreach (FieldInfo f in type.GetFields(BindingFlags.Public | BindingFlags.Instance)) {
				if (f.GetValue(c) == null && IsSerializable(f.FieldType)) f.SetValue(c, Activator.CreateInstance(f.FieldType));
			}
			Host.Wake(this);
			return c;
		}

		internal Component Attach(Type type) {
			Component c = (Component)Activator.CreateInstance(type, true);
			c.gameObject = this;
			components.Add(c);
			return c;
		}

		// Self included; inactive objects only when includeInactive is set.
		public T[] GetComponentsInChildren<T>(bool includeInactive = false) where T : Component {
			List<T> found = new List<T>();
			Collect(this, found, includeInactive);
			return found.ToArray();
		}

		static void Collect<T>(GameObject g, List<T> found, bool includeInactive) {
			if (!includeInactive && !g.activeSelf) return;
			found.AddRange(g.components.OfType<T>());
			foreach (Transform child in g.transform.children) Collect(child.gameObject, found, includeInactive);
		}

		public void SendMessage(string methodName, object value = null) {
			foreach (MonoBehaviour b in components.OfType<MonoBehaviour>().ToArray()) {
				Host.Call(b, methodName, value == null ? new object[0] : new[] { value });
			}
		}

		// An active object by its name or by the tail of its path ("Panel/Button").
		public static GameObject Find(string name) {
			string[] path = name.Split('/');
			return Host.objects.FirstOrDefault(g => g.activeInHierarchy && Matches(g.transform, path));
		}

		static bool Matches(Transform t, string[] path) {
			for (int i = path.Length - 1; i >= 0; i--, t = t.parent) {
				if (t == null || t.name != path[i]) return false;
			}
			return true;
		}
	}

	public class Component : Object {
		public GameObject gameObject { get; internal set; }
		public Transform transform { get { return gameObject.transform; } }
		public Rigidbody2D rigidbody2D { get { return gameObject.rigidbody2D; } }
		public override string name { get { return gameObject.name; } set { gameObject.name = value; } }

		public T GetComponent<T>() where T : Component { return gameObject.GetComponent<T>(); }
		public T[] GetComponentsInChildren<T>(bool includeInactive = false) where T : Component {
			return gameObject.GetComponentsInChildren<T>(includeInactive);
		}
	}

	public class Behaviour : Component {
		public bool enabled = true;
		internal bool isActiveAndEnabled { get { return enabled && !destroyed && gameObject.activeInHierarchy; } }
	}

	public class MonoBehaviour : Behaviour {
		internal bool awoken;
		internal bool started;

		public Coroutine StartCoroutine(IEnumerator routine) { return Host.StartCoroutine(this, routine, null); }
		public Coroutine StartCoroutine(string methodName) {
			return Host.StartCoroutine(this, Host.Call(this, methodName, new object[0]) as IEnumerator, methodName);
		}
		// Stops only the coroutines that were started by this name, as in Unity.
		public void StopCoroutine(string methodName) {
			foreach (Host.Routine r in Host.routines) {
				if (r.owner == this && r.name == methodName) r.dead = true;
			}
		}
		public void Invoke(string methodName, float time) { InvokeRepeating(methodName, time, 0); }
		public void InvokeRepeating(string methodName, float time, float repeatRate) {
			Host.invokes.Add(new Host.Invocation { owner = this, name = methodName, next = Host.now + time, rate = repeatRate });
		}
	}

	// A translation-only hierarchy: position is the parents' positions plus localPosition.
	public class Transform : Component {
		public Vector3 localPosition;
		public Vector3 localScale = new Vector3(1, 1, 1);
		internal List<Transform> children = new List<Transform>();

		public Transform parent { get; private set; }
		public Vector3 position {
			get { return parent == null ? localPosition : parent.position + localPosition; }
			set { localPosition = parent == null ? value : value - parent.position; }
		}

		public void SetParent(Transform newParent, bool worldPositionStays = true) {
			Vector3 world = position;
			if (parent != null) parent.children.Remove(this);
			parent = newParent;
			if (newParent != null) {
				newParent.children.Add(this);
				if (newParent.gameObject.asset) Host.MakeAsset(gameObject);
			}
			if (worldPositionStays) position = world;
		}

		// A direct child by name, or a path of names ("A/B"); inactive children included.
		public Transform FindChild(string name) {
			Transform t = this;
			foreach (string part in name.Split('/')) {
				t = t.children.FirstOrDefault(c => c.name == part);
				if (t == null) return null;
			}
			return t;
		}
	}

	public class RectTransform : Transform {
		public Vector2 sizeDelta;
		public Vector2 anchoredPosition {
			// In this stub this is simply localPosition's x and y. In Unity it is measured from
			// the anchors, so it equals localPosition only for particular anchor and pivot
			// settings.
			get { return localPosition; }
			set { localPosition = new Vector3(value.x, value.y, localPosition.z); }
		}
	}
}
