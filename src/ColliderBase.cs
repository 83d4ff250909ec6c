/*
 * Every 0.01 s it moves its object down 4 units while the object is above y 1068. ResetPosition
 * lifts it, and it then sinks back to about that height.
 */
using UnityEngine;

public class ColliderBase : MonoBehaviour {
	private float resetPos = 1068.0f;
	private float speed = 4.0f;
	// Use this for initialization
	void Start () {
		InvokeRepeating("MoveDownCollider", 0.0001f, 0.01f);
	}
	
	public void ResetPosition (float initPos) {
		transform.position = new Vector3(0.0f, initPos, 0.0f);
	}

	void MoveDownCollider () {
		if(transform.position.y > resetPos){
			transform.position = new Vector3(0.0f, transform.position.y - speed, 0.0f);
		}
	}
}
