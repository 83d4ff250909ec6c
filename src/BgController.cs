/*
 * Drives the background through a countdown and then play. StartAnimation plays the first count
 * and tweens the opening background down, and ChangeSprite then swaps its sprites for three more
 * counts spaced animTime apart. The last count starts the stage and a repeating 0.01 s scroll.
 * _FixPosition moves the two cloud layers every tick, wrapping them, and destroys the opening
 * background once it is far enough down. Other entry points add scroll bursts, a space scene or a
 * jet flash, and they all need bgList, which is only fetched at the last count.
 */
using UnityEngine;
using System.Collections;
using Holoville.HOTween;
using System.Collections.Generic;

public class BgController : MonoBehaviour {
	/// <summary>
	/// End point of the opening tween.
	/// </summary>
	private Vector3 LAST_BG_POSITION = new Vector3(0.0f, -960.0f, 0.0f);
	public float skySpeed = 20.0f;
	public float animTime = 1.0f;
	/// <summary>
	/// That is -3840; layer 0 jumps back to the origin once it falls below this.
	/// </summary>
	private const int LIMIT_BG_HEIGHT = -960 * 4;
	private List<GameObject> firstBgList;
	/// <summary>
	/// Indexes follow BgContainer: 0 and 1 are the cloud layers, 2 the universe and 3 the jet.
	/// </summary>
	private List<GameObject> bgList;
	public Sprite bgGame2;
	public Sprite bgGame3;
	public Sprite bgGame4;
	public Sprite bgGameFront2;
	public Sprite bgGameFront3;
	public Sprite bgGameFront4;
	/// <summary>
	/// Sprites to pick from at random each time layer 1 wraps.
	/// </summary>
	public Sprite[] cloudArray;

	// Use this for initialization
	void Start () {
		// This is the same list object BgContainer holds, so clearing it here empties it there
		// too.
		firstBgList = GameReference.BgContainer.GetFirstList();

	}
	
	public void StartAnimation () {
		GameReference.SoundManager.PlayCountThree();
		GameReference.InfoContainer.GetCountBase().CountDown();
		//アニメーション開始
		HOTween.To (firstBgList[0].transform, animTime, 
			new TweenParms().Prop("localPosition", LAST_BG_POSITION)
			.OnComplete (() => {
			ChangeSprite();
		}));
	}

	public void ChangeSprite () {
		GameReference.SoundManager.PlayCountTwo();
		GameReference.InfoContainer.GetCountBase().CountDown();
		Transform bgTransform = firstBgList[0].transform;
		Transform bgcTransform = firstBgList[0].transform.FindChild("BackgroundChild");
		SpriteRenderer sprR = firstBgList[0].GetComponent<SpriteRenderer>();
		SpriteRenderer sprCR = firstBgList[0].transform.FindChild("BackgroundChild").GetComponent<SpriteRenderer>();

		sprR.sprite = bgGame2;
		// Moves back to the origin after the tween left it at y -960.
		bgTransform.position = Vector3.zero;
		sprCR.sprite = bgGameFront2;
		bgcTransform.position = Vector3.zero;


		// With animTime at 1 s the counts fall at 0, 1, 2 and 3 s: three at the tween start, two
		// here, one at +1 s and go at +2 s.
		Delayed.Execute(() =>{
			GameReference.SoundManager.PlayCountOne();
			GameReference.InfoContainer.GetCountBase().CountDown();
			sprR.sprite = bgGame3;
			sprCR.sprite = bgGameFront3;
		}, animTime);

		Delayed.Execute(() => {
			GameReference.SoundManager.PlayCountGo();
			GameReference.InfoContainer.GetCountBase().CountDown();
			sprR.sprite = bgGame4;
			sprCR.sprite = bgGameFront4;
			bgList = GameReference.BgContainer.GetBgList();
			GameReference.GameController.StartStage();
			InvokeRepeating("_FixPosition", 0.0001f, 0.01f);
		}, animTime * 2);
	}

	public void ScrollSky () {
		// After game over no scroll is started.
		if(GameReference.GameController.GetGameStatus() == DataManager.GameStatus.GAMEOVER) return;
			StartCoroutine("_ScrollSky");
	}

	IEnumerator _ScrollSky () {
		// Steps 20, 18 … 2 move layer 0 down 110 units over 10 frames; the next loop moves layer 1
		// down 210 units over 20 frames. It keeps layer 1's world x but sets its local y.
		for (int i = 20; i > 0; i -= 2) {
			bgList[0].transform.localPosition = new Vector3(0.0f, bgList[0].transform.localPosition.y - i, 0.0f);
			if(firstBgList.Count > 0) {
				firstBgList[0].transform.position = new Vector3(0.0f, firstBgList[0].transform.position.y - i, 0.0f);
			}
			yield return null;
		}
		for (int i = 20; i > 0; i--) {
			bgList[1].transform.localPosition = new Vector3(bgList[1].transform.position.x, bgList[1].transform.localPosition.y - i, 0.0f);
			yield return null;
		}
	}

	void _FixPosition () {

		if(bgList[0] != null && bgList[1] != null){

			// Each tick moves layer 0 down 0.5 units and layer 1 down 2 units.
			bgList[0].transform.localPosition = new Vector3(0.0f, bgList[0].transform.localPosition.y - 0.5f, 0.0f);
			bgList[1].transform.localPosition = new Vector3(bgList[1].transform.localPosition.x, bgList[1].transform.localPosition.y - 2.0f, 0.0f);

			// The check uses world y, and the reset goes to the world origin.
			if(bgList[0].transform.position.y < LIMIT_BG_HEIGHT) {
				bgList[0].transform.position = Vector3.zero;
			}
			if(bgList[1].transform.localPosition.y < -1000) {
				// Layer 1 wraps to local y 1000 with an x from -300 to 449 and a random cloud
				// sprite.
				int randPointX = Random.Range(-300, 450);
				bgList[1].transform.localPosition = new Vector3(randPointX, 1000, 0);

				int indexRandom = Random.Range(0, cloudArray.Length);
				bgList[1].GetComponent<SpriteRenderer>().sprite = cloudArray[indexRandom];
			}
		}
		if(firstBgList != null && firstBgList.Count > 0) {
			firstBgList[0].transform.position = new Vector3(0.0f, firstBgList[0].transform.position.y - 0.5f, 0.0f);
			// Below -2000 the opening background is destroyed and the list is emptied, so this
			// branch stops.
			if(firstBgList[0].transform.position.y < -2000) {			
				Destroy(firstBgList[0]);
				firstBgList.Clear();
			}
		}
	}

	public void ScrollAnimation () {
		if(GameReference.GameController.GetGameStatus() == DataManager.GameStatus.GAMEOVER) return;
		StartCoroutine("_ScrollAnimation");
	}

	IEnumerator _ScrollAnimation () {
		// Steps of 20 from 400 move layer 0 down 4200 units over 20 frames; the next loop moves
		// layer 1 down 8200 over 40 frames.
		for (int i = 400; i > 0; i -= 20) {
			bgList[0].transform.localPosition = new Vector3(0.0f, bgList[0].transform.localPosition.y - i, 0.0f);
			if(firstBgList.Count > 0) {
				firstBgList[0].transform.position = new Vector3(0.0f, firstBgList[0].transform.position.y - i, 0.0f);
			}
			yield return null;
		}
		for (int i = 400; i > 0; i -= 10) {
			bgList[1].transform.localPosition = new Vector3(bgList[1].transform.position.x, bgList[1].transform.localPosition.y - i, 0.0f);
			yield return null;
		}
	}

	public void TravelInSpace () {
		//雲を消す
		GameObject bg1 = bgList[0].transform.FindChild("Cloud1").gameObject;
		GameObject bg2 = bgList[0].transform.FindChild("Cloud2").gameObject;
		SpriteRenderer sprR = bg1.GetComponent<SpriteRenderer> ();
		SpriteRenderer sprCR = bg2.GetComponent<SpriteRenderer> ();
		// Each fade runs for 10 s and destroys its cloud child when done.
		HOTween.To (sprR, 10.0f, 
			new TweenParms().Prop("color", new Color(255.0f, 255.0f, 255.0f, 0.0f))
			.OnComplete (() => {
			Destroy (bg1);
		}));
		HOTween.To (sprCR, 10.0f, 
			new TweenParms().Prop("color", new Color(255.0f, 255.0f, 255.0f, 0.0f))
			.OnComplete (() => {
			Destroy (bg2);
		}));

		SpriteRenderer sprR2 = bgList[1].GetComponent<SpriteRenderer>();
		HOTween.To (sprR2, 10.0f,
		            new TweenParms().Prop("color", new Color(255.0f, 255.0f, 255.0f, 0.0f))
		            .OnComplete (() => {
			// Once layer 1 is destroyed it compares equal to null, so _FixPosition stops moving
			// both layers 0 and 1.
			Destroy (bgList[1]);
		}));

		bgList[2].transform.FindChild("UniverseFront").gameObject.SetActive(true);
		// Starts its own 0.01 s repeating scroll, separate from _FixPosition.
		InvokeRepeating("_ScrollSpace", 0.0001f, 0.01f);
	}

	void _ScrollSpace () {
		Transform spaceFront = bgList[2].transform.FindChild("UniverseFront");
		spaceFront.position = new Vector3(spaceFront.position.x, spaceFront.position.y - 1, spaceFront.position.z);
		// The front layer falls 1 unit per call and returns to the origin below -2350.
		if(spaceFront.position.y < -2350) {			
			spaceFront.position = Vector3.zero;
		}
	}

	public void JetEffect () {
		SpriteRenderer sprR = bgList[3].GetComponent<SpriteRenderer> ();
		// Fades in over 0.3 s, then out over 1.2 s, 1.5 s in all.
		Sequence jetSeq = new Sequence ();
		jetSeq.Append(HOTween.To (sprR, 0.3f, 
			new TweenParms ().Prop ("color", new Color (255.0f, 255.0f, 255.0f, 1.0f))));
		jetSeq.Append(HOTween.To (sprR, 1.2f, 
			new TweenParms ().Prop ("color", new Color (255.0f, 255.0f, 255.0f, 0.0f))));
		jetSeq.Play ();
	}
}
