/*
 * Lifts colBase to a start height, and it then sinks back on its own.
 */
using UnityEngine;

public class ColliderController : MonoBehaviour {

	public ColliderBase colBase;

	// Use this for initialization
	void Start () {	
	}

	public void PushObstacle (float initPos) {
		colBase.ResetPosition(initPos);
	}
}
