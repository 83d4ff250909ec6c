/*
 * Turns flicks into pushes on the player's Rigidbody2D. Start registers the four direction
 * handlers with FlickManager. Update acts only in STAGE status: it ends the game once the player
 * falls below -960, and otherwise starts a flick on a mouse press while not paused. An up flick
 * also adds a stretch score and scrolls the sky, and Jet raises the cat's isJet flag for JET_TIME.
 */
using UnityEngine;

/// <summary>
/// The player's input: flicks push the cat, and an up flick is a stretch that scores.
/// </summary>
public class PlayerController : MonoBehaviour {

	private const int STRETCH_SCORE = 100;
	private const float OUT_OF_SCREEN_Y = -960f;
	private const float JET_TIME = 1.5f;
	public float flickForce = 10000f;

	void Start () {
		// The handlers are passed in FlickManager's order: up, down, right, left.
		FlickManager.SetAction(FlickUp, FlickDown, FlickRight, FlickLeft);
	}

	void Update () {
		GameController gameController = GameReference.GameController;
		if (gameController.GetGameStatus() != DataManager.GameStatus.STAGE)
			return;
		if (GameReference.PlayerTransform.position.y < OUT_OF_SCREEN_Y) {
			gameController.GameOver();
			return;
		}
		if (!gameController.isPaused && Input.GetMouseButtonDown(0)) {
			FlickManager.StartFlick(Input.mousePosition, Time.time);
		}
	}

	public void StartAnimation () {
		GetCatAnimator().SetBool("isStarted", true);
	}

	/// <summary>
	/// The jet lasts as long as the background's jet flash.
	/// </summary>
	public void Jet () {
		Animator catAnimator = GetCatAnimator();
		catAnimator.SetBool("isJet", true);
		Delayed.Execute(() => catAnimator.SetBool("isJet", false), JET_TIME);
	}

	private Animator GetCatAnimator () {
		return GameReference.PlayerTransform.FindChild("CatHead").GetComponent<Animator>();
	}

	private void Push (Vector3 direction) {
		GameReference.PlayerTransform.rigidbody2D.AddForce(direction * flickForce);
	}

	private void FlickUp () {
		Push(Vector3.up);
		// Example: a score of 3,000 becomes 3,100 once this is released, as the tests expect.
		GameReference.InfoController.CreateScore(STRETCH_SCORE);
		GameReference.InfoController.ReleaseScore();
		GameReference.BgController.ScrollSky();
	}

	private void FlickDown () {
		Push(Vector3.down);
	}

	private void FlickRight () {
		Push(Vector3.right);
	}

	private void FlickLeft () {
		Push(Vector3.left);
	}
}
