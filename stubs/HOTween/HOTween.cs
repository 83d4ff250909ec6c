// Stand-in for the HOTween tweening library (Holoville.HOTween), which no registry serves: a small
// working replacement. A tween moves a Vector3 or Color field or property of its target from its value
// when the tween starts to the end value, linearly over the duration in scaled time, then calls OnComplete.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

namespace Holoville.HOTween {
	public class TweenParms {
		internal string property;
		internal object end;
		internal Action onComplete;

		public TweenParms Prop(string propertyName, object endValue) {
			property = propertyName;
			end = endValue;
			return this;
		}

		public TweenParms OnComplete(Action callback) {
			onComplete = callback;
			return this;
		}
	}

	public abstract class Tween {
		// Advances by deltaTime; true once finished.
		internal abstract bool Advance(float deltaTime);
	}

	public class Tweener : Tween {
		internal object target;
		internal float duration;
		internal TweenParms parms;
		float elapsed;
		object start;
		FieldInfo field;
		PropertyInfo property;

		internal override bool Advance(float deltaTime) {
			if (target is UnityEngine.Object o && !o) return true;
			if (start == null) {
				field = target.GetType().GetField(parms.property);
				property = target.GetType().GetProperty(parms.property);
				start = field != null ? field.GetValue(target) : property.GetValue(target);
			}
			elapsed += deltaTime;
			float t = duration > 0 ? Math.Min(elapsed / duration, 1) : 1;
			object value = Lerp(start, parms.end, t);
			if (field != null) field.SetValue(target, value); else property.SetValue(target, value);
			if (t < 1) return false;
			if (parms.onComplete != null) parms.onComplete();
			return true;
		}

		static object Lerp(object from, object to, float t) {
			if (from is Color a) {
				Color b = (Color)to;
				return new Color(a.r + (b.r - a.r) * t, a.g + (b.g - a.g) * t, a.b + (b.b - a.b) * t, a.a + (b.a - a.a) * t);
			}
			Vector3 p = (Vector3)from;
			return p + ((Vector3)to - p) * t;
		}
	}

	// Runs the tweens appended to it one after another.
	public class Sequence : Tween {
		List<Tween> tweens = new List<Tween>();

		public void Append(Tween tween) {
			HOTween.running.Remove(tween);
			tweens.Add(tween);
		}

		public void Play() { HOTween.Play(this); }

		internal override bool Advance(float deltaTime) {
			if (tweens.Count > 0 && tweens[0].Advance(deltaTime)) tweens.RemoveAt(0);
			return tweens.Count == 0;
		}
	}

	public static class HOTween {
		internal static List<Tween> running = new List<Tween>();
		static Runner runner;

		public static Tweener To(object target, float duration, TweenParms parms) {
			Tweener tweener = new Tweener { target = target, duration = duration, parms = parms };
			Play(tweener);
			return tweener;
		}

		internal static void Play(Tween tween) {
			if (runner == null) {
				GameObject g = new GameObject("HOTween");
				UnityEngine.Object.DontDestroyOnLoad(g);
				runner = g.AddComponent<Runner>();
			}
			running.Add(tween);
		}

		class Runner : MonoBehaviour {
			void Update() {
				foreach (Tween tween in running.ToArray()) {
					bool done = true;
					try {
						done = tween.Advance(Time.deltaTime);
					} catch (Exception e) {
						Host.Log(e);
					}
					if (done) running.Remove(tween);
				}
			}
		}
	}
}
