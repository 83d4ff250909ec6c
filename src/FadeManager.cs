using UnityEngine;
using UnityEngine.UI;
using System;
using Holoville.HOTween;

/// <summary>
/// Covers the screen with the full-screen Image on its object, clear at rest. Lives in HomeScene and
/// survives scene loads.
/// </summary>
public class FadeManager : SingletonMonoBehaviour<FadeManager> {

	private const float GLANCE_TIME = 0.1f;
	private Image cover;

	void Awake () {
		cover = GetComponent<Image>();
	}

	void Start () {
		DontDestroyOnLoad(gameObject);
	}

	/// <summary>
	/// Covers the screen over interval, calls action, then uncovers it over interval.
	/// </summary>
	public void FadeOutIn (float interval, Action action) {
		HOTween.To(cover, interval, new TweenParms()
			.Prop("color", new Color(0, 0, 0, 1))
			.OnComplete(() => {
				action();
				HOTween.To(cover, interval, new TweenParms().Prop("color", new Color(0, 0, 0, 0)));
			}));
	}

	public void LoadLevel (string scene, float interval) {
		FadeOutIn(interval, () => Application.LoadLevel(scene));
	}

	/// <summary>
	/// A short white flash.
	/// </summary>
	public void Glance () {
		cover.color = new Color(1, 1, 1, 0);
		Sequence glance = new Sequence();
		glance.Append(HOTween.To(cover, GLANCE_TIME, new TweenParms().Prop("color", new Color(1, 1, 1, 1))));
		glance.Append(HOTween.To(cover, GLANCE_TIME, new TweenParms().Prop("color", new Color(1, 1, 1, 0))));
		glance.Play();
	}
}
