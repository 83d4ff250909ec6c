/*
 * Shows crack sprites that get worse as damage builds up. The object starts hidden, the first
 * Damage call reveals it, and later calls step through the sprite list. SetSpriteList must supply
 * a non-empty list before Start reads its first entry.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

[RequireComponent(typeof(SpriteRenderer))]

public class CrackBase : MonoBehaviour {

	SpriteRenderer spriteR;
	private int damageCount;
	List<Sprite> spriteList = new List<Sprite>();

	/// <summary>
	/// Returns true only after every sprite has been used. For example, with 3 sprites, calls 1 to
	/// 3 return false (reveal, then sprite 1, then sprite 2), and the fourth call returns true
	/// without advancing the count.
	/// </summary>
	public bool Damage () {
		if (this.damageCount == 0) {
			this.gameObject.SetActive(true);
		} else if (this.damageCount < this.spriteList.Count) {
			this.spriteR.sprite = this.spriteList[this.damageCount];
		} else {
			return true;
		}
		this.damageCount++;
		return false;
	}

	public int GetDamageCount () {
		return this.damageCount;
	}

	public void SetSpriteList (List<Sprite> list) {
		this.spriteList = list;
	}

	void Start () {
		this.gameObject.SetActive(false);
		this.spriteR = this.transform.GetComponent<SpriteRenderer>();
		this.spriteR.sprite = this.spriteList[0];
	}

}
