/*
 * Drives the player's reactions: the side colliders turn it to face away from the wall, obstacle
 * contact sets the collision animation and, while contact lasts, pushes the player down hard, and
 * every frame runs the dying check.
 */
using UnityEngine;

public class PlayerBase : MonoBehaviour {

	private Animator catAnim;
	private float forceAdjustValue = 2.5f;

	// Use this for initialization
	void Start () {
		catAnim = transform.FindChild("CatHead").GetComponent<Animator>();
	}

	void Update(){
		DyingMessage ();
	}

	void OnCollisionEnter2D(Collision2D col){
		GameObject col_gameObject = col.gameObject;
		if (col_gameObject.name == "RightCollider") {
			FaceToLeft();
		} else if (col_gameObject.name == "LeftCollider") {
			FaceToRight();
		} else if (col_gameObject.GetComponent<ObstacleBase> () != null) {
			catAnim.SetBool ("isCollided", true);
		}
	}

	void OnCollisionStay2D(Collision2D col){
		if (col.gameObject.GetComponent<ObstacleBase> () == null)
			return;
		catAnim.SetBool ("isCollided", true);
		rigidbody2D.AddForce(Vector3.down * 10000);
	}

	private void DyingMessage(){
		if (GameReference.PlayerTransform.position.y > 0) {
			return;
		}
		if (rigidbody2D.velocity.y >= 0) {
			return;
		}
		if (GameReference.GameController.GetGameStatus () == DataManager.GameStatus.START) {
			return;
		}
		if (GameReference.GameController.isPaused == true) {
			return;
		}
		catAnim.SetBool ("isDying", true);
		// Reached only when below y 0, falling, past START and not paused; the upward force is 2.5
		// times the fall speed, e.g. a velocity.y of -4 gives a force of 10.
		rigidbody2D.AddForce(Vector3.up * (rigidbody2D.velocity.y * forceAdjustValue * -1));
	}

	//スプライトの向きによって回転を変える
	public void FaceToRight(){
		if (GameReference.GameController.GetGameStatus () == DataManager.GameStatus.START) {
			return;
		}
		transform.localScale = new Vector3 (- 0.1f, 0.1f, 0.1f);
	}

	public void FaceToLeft(){
		if (GameReference.GameController.GetGameStatus () == DataManager.GameStatus.START) {
			return;
		}
		transform.localScale = new Vector3 (0.1f, 0.1f, 0.1f);
	}
}
