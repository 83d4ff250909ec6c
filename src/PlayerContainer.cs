/*
 * Spawns the player prefab at (0, -470) in Awake and parents it under this object.
 */
using UnityEngine;

public class PlayerContainer : MonoBehaviour {
	public GameObject player;

	void Awake () {
		GameObject playerClone = (GameObject)Instantiate(player, new Vector2(0f, -470f), Quaternion.identity);
		playerClone.transform.SetParent(transform);
	}

	void Start(){

	}
}
