/*
 * Drives a countdown label. Each CountDown call advances a counter, changes the Text shown and
 * plays a grow-and-fade tween with HOTween. Start must have cached the Text before the first call.
 */
using UnityEngine;
using UnityEngine.UI;
using Holoville.HOTween;

public class CountBase : MonoBehaviour {

	private int count = 0;
	private Text text;

	// Use this for initialization
	void Start () {
		this.text = this.gameObject.GetComponent<Text>();
	}
	
	public void CountDown () {
		// The counter is incremented before the switch, so the first call shows "3" and the fourth
		// shows "GO". Later calls keep the last text but still replay the animation.
		this.count++;
		switch (this.count) {
			case 0:
				this.text.text = "Ready";
				break;
			case 1:
				this.text.text = "3";
				break;
			case 2:
				this.text.text = "2";
				break;
			case 3:
				this.text.text = "1";
				break;
			case 4:
				this.text.text = "GO";
				break;
		}
		this.ShowAnimation();
	}

	private void ShowAnimation () {
		this.text.color = new Color(255,255,255,1);
		// Both tweens last 1.2 seconds. The scale grows to 3.5 and snaps back to 1 on completion,
		// while the text alpha fades to 0.
		HOTween.To(transform, 1.2f, new TweenParms()
			.Prop("localScale", new Vector3(3.5f,3.5f,3.5f))
			.OnComplete(delegate { transform.localScale = new Vector3(1,1,1); })
		);
		HOTween.To(this.text, 1.2f, new TweenParms()
			.Prop("color", new Color(255,255,255,0))
		);
	}

}
