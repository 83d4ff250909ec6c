/*
 * Holds shared tuning data for the game. In Awake it builds one StageData per obstacle prefab,
 * deriving each stage's score threshold, rank text, gravity and mass from the stage index.
 */
using UnityEngine;
using System.Collections.Generic;

public class DataManager : SingletonMonoBehaviour<DataManager> {

	public string[] rankText;
	public GameObject[] obstacles;
	public List<StageData> stages;
	public int currentStageCount = 0;
	public readonly float obsHeight = 968;
	public readonly float colHeight = 1568;
	public const int FIRST_SCORE = 3000;
	public const int OBS_SCORE = 15000;
	private int INTERVAL_SCORE = OBS_SCORE;
	private int ADJUST_SCORE = 450;
	
	void Awake()
	{
		// Any copy other than the singleton's Instance destroys this component and skips building
		// the stages.
		if( this != Instance ) {
			Destroy(this);
			return;
		}

		this.stages = new List<StageData>();
		for (int i=0;i<this.obstacles.Length;i++) {
			StageData data = new StageData();
			// The threshold grows quadratically: stage 0 is 3000, stage 1 is 3000+15000+450=18450,
			// and stage 2 is 3000+30000+1800=34800. rankText needs at least as many entries as
			// obstacles.
			data.stageScore = FIRST_SCORE + INTERVAL_SCORE*i + ADJUST_SCORE*i*i;
			data.stageRank = this.rankText[i];
			data.obsGravityScale = 20 * (i+2);
			data.obsMass = (i+10) / 10f;
			this.stages.Add(data);
		}
	}

	// Use this for initialization
	void Start () {

	}
	
	public enum GameStatus {
		START,
		STAGE,
		GAMEOVER,
	}

	public class StageData {
		public int stageScore;
		public string stageRank;
		public float obsGravityScale;
		public float obsMass;
	}

}
