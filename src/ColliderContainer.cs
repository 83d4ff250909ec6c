/*
 * Sizes the top collider and places the side walls from the screen width, capped at 720. A
 * 1080-pixel screen is treated as 720, giving a 720×600 top collider and walls at x ±465. A
 * 480-pixel screen gives walls at ±345.
 */
using UnityEngine;

public class ColliderContainer : MonoBehaviour {
	private GameObject leftCol;
	private GameObject rightCol;
	private BoxCollider2D topCol;

	// Use this for initialization
	void Start () {
		topCol = transform.FindChild("TopCollider").GetComponent<BoxCollider2D>();
		rightCol = transform.FindChild("RightCollider").gameObject;
		leftCol = transform.FindChild("LeftCollider").gameObject;
		float width = Screen.width;
		int visibleWidth = 720;

		if(width > visibleWidth) {
			width = visibleWidth;
		}

		topCol.size = new Vector2(width, 600);
		rightCol.transform.position = new Vector3(width/2 + 105, 0, 0);
		leftCol.transform.position = new Vector3(-width/2 - 105, 0, 0);
	}
}
