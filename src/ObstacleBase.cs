/*
 * A breakable obstacle that falls onto the player. Start gives it one crack per non-empty sprite
 * list, widens its collider to the screen width capped at 720, takes gravity and mass from the
 * current stage and raises gravity every second. Each player hit damages the crack whose
 * horizontal lane contains the player; when that crack reports too much damage, or when there are
 * no cracks, DeathAction scores the kill, advances the stage and tweens the obstacle away before
 * destroying it.
 */
using UnityEngine;
using System.Collections.Generic;
using Holoville.HOTween;

[RequireComponent(typeof (BoxCollider2D))]
public class ObstacleBase : MonoBehaviour {

	public GameObject crack;
	public GameObject explosion;
	public Sprite lastSprite;
	private bool isDead;

	private Transform parent;
	private float screenWidth;

	public List<Sprite> spriteList1 = new List<Sprite>();
	public List<Sprite> spriteList2 = new List<Sprite>();
	public List<Sprite> spriteList3 = new List<Sprite>();
	public List<Sprite> spriteList4 = new List<Sprite>();
	public List<Sprite> spriteList5 = new List<Sprite>();
	private List<CrackBase> crackList = new List<CrackBase>();

	private float adjustGravity;

	public bool GetIsDead(){//Playerが複数ある場合の対策
		return isDead;
	}

	// Use this for initialization
	void Start () {
		isDead = false;
		if(spriteList1.Count != 0)
			GenerateCrack(spriteList1);
		if(spriteList2.Count != 0)
			GenerateCrack(spriteList2);
		if(spriteList3.Count != 0)
			GenerateCrack(spriteList3);
		if(spriteList4.Count != 0)
			GenerateCrack(spriteList4);
		if(spriteList5.Count != 0)
			GenerateCrack(spriteList5);
		screenWidth = Screen.width;
		if (screenWidth > 720)
			screenWidth = 720;
		BoxCollider2D bx = transform.GetComponent<BoxCollider2D>();
		bx.size = new Vector2(screenWidth, bx.size.y);//画面幅によって障害物の大きさを調整

		DataManager data = GameReference.DataManager;
		// Physics comes from the current stage entry; past the last stage, from the last one, as
		// ObstacleContainer takes the last prefab.
		DataManager.StageData stage = data.stages[System.Math.Min(data.currentStageCount, data.stages.Count - 1)];
		gameObject.rigidbody2D.gravityScale = stage.obsGravityScale;
		rigidbody2D.mass = stage.obsMass;
		// GainGravity first runs almost at once and then every second, adding 0.1 each time, so a
		// scale of 1.0 reaches about 1.5 after five calls; it keeps repeating until the object is
		// destroyed.
		InvokeRepeating("GainGravity", 0.0001f, 1f);
	}

	private void GenerateCrack(List<Sprite> list){
		// parent is reassigned to the same child on every call; ShowBonusText reads it later.
		parent = this.transform.FindChild("ObstacleImage");
		GameObject generatedCrack = Instantiate(crack, parent.position, Quaternion.identity) as GameObject;
		generatedCrack.GetComponent<SpriteRenderer>().sprite = list[0];
		generatedCrack.transform.SetParent(parent);
		CrackBase script = generatedCrack.GetComponent<CrackBase>();
		script.SetSpriteList(list);
		crackList.Add(script);
	}

	void OnCollisionEnter2D(Collision2D col){
		// isDead is set at the start of DeathAction, so hits during the fall-away are ignored.
		if (isDead)
			return;
		
		Transform playerTransform = GameReference.PlayerTransform;
		if(col.gameObject.transform != playerTransform)//Playerに触れていなかったら戻る
			return;

		GameReference.SoundManager.PlayHitHard();
		if (crackList.Count == 0) {
			DeathAction ();
			return;
		}
		// Lanes split the width evenly starting at -screenWidth/2. With a width of 720 and 4
		// cracks each lane is 180 wide: (-360,-180), (-180,0), (0,180), (180,360); a player at x
		// 100 damages crackList[2]. Both bounds are strict, so an x exactly on a boundary damages
		// no crack.
		float crackWidth = screenWidth / crackList.Count;//例：ヒビが4本あれば0,1,2,3
		float adjustWidth = (-screenWidth) / 2;
		for (int i = 1; i <= crackList.Count; i++) {
			if (playerTransform.position.x > adjustWidth + crackWidth * (i - 1)) {//ここがヒビよりも小さければ
				if (playerTransform.position.x < adjustWidth + crackWidth * i) {//ここがヒビよりも大きければ
					bool isTooDamaged = crackList [i - 1].Damage ();//HPが0になったらヒビの位置をPlayerが破壊
					if (isTooDamaged) {
						DeathAction ();
					}
				}
			}
		}
	}

	//死亡時に発動
	private void DeathAction(){
		isDead = true;
		GameReference.SoundManager.PlayDestroy();
		if (explosion != null) {
			Vector3 pos = GameReference.Camera.WorldToViewportPoint (transform.position);
			// The explosion keeps the obstacle's viewport x and y but is placed 10 units in front
			// of the camera.
			pos = new Vector3 (pos.x, pos.y, 10);
			pos = GameReference.Camera.ViewportToWorldPoint (pos);
			Instantiate (explosion, pos, Quaternion.identity);
		}

		GetComponent<Collider2D>().enabled = false;//破壊中に体当りしないように

		// The obstacle drops to local y -2000 over 5 seconds and is destroyed when the tween
		// completes.
		HOTween.To(transform, 5f,new TweenParms()
		           .Prop("localPosition", new Vector3(0, -2000f, 0))
		           .OnComplete(() => Destroy(this.gameObject)
		           ));
		//粉砕演出
		foreach (CrackBase crackBase in crackList)
			Destroy(crackBase.gameObject);//弾けた演出

		GameReference.BgController.JetEffect();
		GameReference.PlayerController.Jet();

		// A destroyed obstacle is worth OBS_SCORE, which may in turn trigger CheckObstacleByScore.
		GameReference.InfoController.RaiseScore(DataManager.OBS_SCORE);
		transform.FindChild("ObstacleImage").GetComponent<SpriteRenderer>().sprite = lastSprite;

		GameReference.BgController.ScrollAnimation();
		// NextStage runs last, after scoring, the sprite swap and the scroll effect.
		GameReference.GameController.NextStage();
	}

	private void ShowBonusText(){//現在未使用
		int bonusCount = 0;
		foreach (CrackBase crack in crackList) {
			int damageCount = crack.GetDamageCount ();
			if (damageCount > 0) {
				bonusCount++;
			}
		}
		int bonus = 0;
		// One damaged crack gives a bonus of 2, two give 1, and any other count gives 0.
		switch (bonusCount) {
		case 1:
			bonus = 2;
			break;
		case 2:
			bonus = 1;
			break;
		case 3:
			break;
		default:
			break;
		}
		Vector3 pos = parent.position;
		if (pos.y > 400)
			pos = new Vector3 (0f, 400, 0f);
		BonusBase.Instantiate (pos, bonus);
	}

	private void GainGravity(){
		rigidbody2D.gravityScale += 0.1f;
	}

	private void GenerateStar(){
	}
}
