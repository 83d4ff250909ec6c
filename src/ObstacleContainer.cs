/*
 * Spawns obstacle prefabs from DataManager.obstacles by index at height obsHeight, parents them
 * here and records them; an index past the end takes the last prefab, e.g. index 7 of 5 spawns
 * prefab 4.
 */
using UnityEngine;
using System.Collections.Generic;

public class ObstacleContainer : MonoBehaviour {

	private List<GameObject> obstacleList;

	public List<GameObject> GetObstacleList(){//検証用
		return obstacleList;
	}

	// Use this for initialization
	void Awake () {
		obstacleList = new List<GameObject>();
	}

	void Start () {

	}

	public void AppearObstacle(int num){
		int length = GameReference.DataManager.obstacles.Length;
		if (num >= length)
			num = length - 1;
		GameObject clone = Instantiate(GameReference.DataManager.obstacles[num], new Vector2(0f,GameReference.DataManager.obsHeight),Quaternion.identity) as GameObject;
		clone.transform.SetParent(this.transform);
		obstacleList.Add(clone);
	}
}
