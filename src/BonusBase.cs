/*
 * Creates a praise image from a prefab at a given position and chooses one of three sprites by
 * point. It then tweens the image to the fixed point (0, 600, 0) over 0.5 s. _ChangeImage does the
 * same work a frame later, but loads each sprite by its own resource name.
 */
using UnityEngine;
using System.Collections;
using Holoville.HOTween;

public class BonusBase : MonoBehaviour {

	public static BonusBase Instantiate (Vector3 pos, int point) {
		GameObject original = Resources.Load("Prefabs/BonusImage") as GameObject;
		// Called with three arguments, so this resolves to Unity's Object.Instantiate, not to the
		// static method around it.
		GameObject obj = Instantiate(original, pos, Quaternion.identity) as GameObject;
		BonusBase bb = obj.GetComponent<BonusBase>();
		bb.ChangeImage(point);
		return bb;
	}

	void Start () {
	}

	public void ChangeImage (int point) {
		SpriteRenderer sprR = gameObject.GetComponent<SpriteRenderer>();
		Sprite sprite;
		// Sprites come in the sheet's load order. Point 2 uses index 2, point 1 uses index 1, and
		// any other value, such as 0, 3 or a negative, uses index 0.
		Sprite[] sprites = Resources.LoadAll<Sprite>("Images/UI/game_praise_title");

		switch (point) {
		case 2:
			sprite = sprites[2];
			break;
		case 1:
			sprite = sprites[1];
			break;
		default:
			sprite = sprites[0];
			break;
		}
		sprR.sprite = sprite;
		HOTween.To (transform, 0.5f, 
					new TweenParms().Prop("position", new Vector3(0.0f, 600.0f, 0.0f)));
	}

	IEnumerator _ChangeImage (int point) {
		yield return null;
		SpriteRenderer sprR = gameObject.GetComponent<SpriteRenderer>();
		Sprite spr;

		switch (point) {
		case 2:
			spr = Resources.Load("Images/UI/game_praise_title_2") as Sprite;
			break;
		case 1:
			spr = Resources.Load("Images/UI/game_praise_title_1") as Sprite;
			break;
		default:
			spr = Resources.Load("Images/UI/game_praise_title_0") as Sprite;
			break;
		}
		sprR.sprite = spr;
		HOTween.To (transform, 0.5f, 
		            new TweenParms().Prop("position", new Vector3(0.0f, 600.0f, 0.0f)));
	}
}
