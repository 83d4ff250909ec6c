using UnityEngine;

/// <summary>
/// Has no behaviour; the component only exists as a script on its object.
/// </summary>
public class ObstacleController : MonoBehaviour {

	// Use this for initialization
	void Start () {
		
	}
}
