using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The score, and its display on the Text of its object, which counts up to it.
/// </summary>
public class ScoreBase : MonoBehaviour {

	public int score { get; private set; }
	private Text text;
	private int shownScore;
	private int fromScore;
	private float countTime;
	private float countDuration;

	void Awake () {
		text = GetComponent<Text>();
	}

	void Update () {
		if (shownScore == score)
			return;
		countTime += Time.deltaTime;
		shownScore = countTime >= countDuration ? score : fromScore + (int)((score - fromScore) * countTime / countDuration);
		text.text = Format(shownScore);
	}

	/// <summary>
	/// Adds number to score at once; the display counts up to it over time seconds.
	/// </summary>
	public void RaiseScore (int number, float time) {
		score += number;
		fromScore = shownScore;
		countTime = 0;
		countDuration = time;
	}

	protected virtual string Format (int number) {
		return string.Format("{0:#,##0}m", number);
	}
}
