/*
 * Launches its object with a random integer force one frame after Start: x in [-5000, 5000) and y
 * in [5000, 10000). It logs only when the player's transform enters its trigger.
 */
using UnityEngine;
using System.Collections;
using System;

public class FeverBase : MonoBehaviour {


	void Start() {
		this.StartCoroutine("PopUp");
	}

	void OnTriggerEnter2D (Collider2D col) {
		if (col.transform != GameReference.PlayerTransform) {
			return;
		}
		Debug.Log("fever!!!");
	}

	private IEnumerator PopUp() {
		yield return null;
		float x = UnityEngine.Random.Range(-5000,5000);
		float y = UnityEngine.Random.Range(5000,10000);
		this.gameObject.rigidbody2D.AddForce(new Vector3(x,y,0));
	}
}
