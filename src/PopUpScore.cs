using UnityEngine;
using Holoville.HOTween;

/// <summary>
/// The "+N" pop-up of a stretch. PlusAnimation carries it to the score display and adds it there.
/// </summary>
public class PopUpScore : ScoreBase {

	protected override string Format (int number) {
		return "+" + number;
	}

	public void PlusAnimation (int score) {
		HOTween.To(transform, 0.5f, new TweenParms()
			.Prop("position", new Vector3(transform.position.x, GameReference.InfoContainer.scoreBase.transform.position.y, 0f))
			.OnComplete(() => {
				GameReference.InfoController.RaiseScore(score);
				Destroy(gameObject);
			}));
	}
}
