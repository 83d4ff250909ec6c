/*
 * Creates the background objects once in Awake and parents them under this object. It hands them
 * out in two lists that BgController reads: firstList holds only the opening background. bgList
 * holds cloud, small cloud, universe and jet in that order, and BgController indexes it as 0 to 3,
 * so the order they are added in matters.
 */
using UnityEngine;
using System.Collections.Generic;

public class BgContainer : MonoBehaviour {
	public GameObject fstBg;
	public GameObject univBg;
	public GameObject cloudBg;
	public GameObject cloudSBg;
	public GameObject jetBg;
	/// <summary>
	/// Stays null until Awake creates it.
	/// </summary>
	private List<GameObject> bgList;
	private List<GameObject> firstList = new List<GameObject>();
	/// <summary>
	/// Both cloud layers start at y 1280, above the opening background at 960.
	/// </summary>
	private Vector3 FIRST_BG_POSITION = new Vector3(0.0f, 960.0f, 0.0f);
	private Vector3 FIRST_CLOUD_POSITION = new Vector3(0.0f, 1280.0f, 0.0f);

	public List<GameObject> GetFirstList () {
		return firstList;
	}

	public List<GameObject> GetBgList () {
		return bgList;
	}

	// Use this for initialization
	void Awake () {
		GameObject fstBgObj = (GameObject)Instantiate(fstBg, FIRST_BG_POSITION, Quaternion.identity);
		fstBgObj.transform.SetParent(this.transform);
		firstList.Add(fstBgObj);

		bgList = new List<GameObject>();
		GameObject cloudBgObj = Instantiate(cloudBg, FIRST_CLOUD_POSITION, Quaternion.identity) as GameObject;
		cloudBgObj.transform.SetParent(this.transform);
		bgList.Add(cloudBgObj);

		GameObject cloudSBgObj = Instantiate(cloudSBg, FIRST_CLOUD_POSITION, Quaternion.identity) as GameObject;
		cloudSBgObj.transform.SetParent(this.transform);
		bgList.Add(cloudSBgObj);

		GameObject univBgObj = Instantiate(univBg, Vector3.zero, Quaternion.identity) as GameObject;
		univBgObj.transform.SetParent(this.transform);
		bgList.Add(univBgObj);
		GameObject jetBgObj = Instantiate(jetBg, Vector3.zero, Quaternion.identity) as GameObject;
		jetBgObj.transform.SetParent(this.transform);
		bgList.Add(jetBgObj);

	}

	/// <summary>
	/// Loads every sprite in a Resources file and returns the first whose name matches exactly, or
	/// null if none does.
	/// </summary>
	public Sprite GetSprite (string fileName, string spriteName) {
		Sprite[] sprites = Resources.LoadAll <Sprite> (fileName);
		return System.Array.Find <Sprite> (sprites, sprite => sprite.name.Equals (spriteName));
	}

	// Use this for initialization
	void Start () {
	}
}
