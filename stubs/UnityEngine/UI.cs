// Stand-in for the Unity engine's UI (UnityEngine.UI) and events (UnityEngine.Events). Nothing is drawn.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events {
	public delegate void UnityAction();

	[Serializable]
	public class UnityEvent {
		List<UnityAction> listeners = new List<UnityAction>();

		public void AddListener(UnityAction call) { listeners.Add(call); }
		public void Invoke() {
			foreach (UnityAction call in listeners.ToArray()) call();
		}
	}
}

namespace UnityEngine.UI {
	using UnityEngine.Events;

	// Graphics live on a RectTransform.
	public class Graphic : MonoBehaviour {
		public Color color = Color.white;
		public RectTransform rectTransform { get { return (RectTransform)transform; } }
	}

	public class Image : Graphic {
		public Sprite sprite;
	}

	public class Text : Graphic {
		public string text;
		public Font font;
		public int fontSize;
		public TextAnchor alignment;
	}

	public class Outline : MonoBehaviour {
		public Vector2 effectDistance;
	}

	public class Button : MonoBehaviour {
		[Serializable]
		public class ButtonClickedEvent : UnityEvent { }

		/// <summary>
		/// onClick starts null in this stub until something assigns it, unlike Unity, whose Button
		/// always begins with an empty event.
		/// </summary>
		public ButtonClickedEvent onClick;
		public Graphic targetGraphic;
	}
}
