/*
 * Runs the flow of the game scene. Start resolves scene references, waits half a second, seeds the
 * score and starts the player and background animations. CheckObstacleByScore spawns the current
 * stage's obstacle once the score passes that stage's threshold, and NextStage advances the stage
 * and re-arms that check. The rank and score helpers map a score onto DataManager's stage
 * thresholds, and the status moves from STAGE to GAMEOVER, with GameOver acting only once.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class GameController : MonoBehaviour {

	private DataManager.GameStatus gameStatus;
	/// <summary>
	/// Becomes true once the current stage's obstacle has appeared, and blocks repeat spawns until
	/// NextStage clears it.
	/// </summary>
	private bool isAppeared;
	private DataManager data;
	public bool isPaused;

	// Use this for initialization
	IEnumerator Start() {
		this.data = GameReference.DataManager;
		Screen.orientation = ScreenOrientation.Portrait;

		// Init must run before the delayed steps below, which reach other controllers through
		// GameReference.
		GameReference.Init();

		yield return new WaitForSeconds(0.5f);

		GameReference.InfoController.FirstRaiseScore(DataManager.FIRST_SCORE);
		this.StartCoroutine( StartAnimation() );
	}

	void Update() {
		if ( Application.platform == RuntimePlatform.Android ) {
			// Only on Android. GetKeyDown is true on the press's first frame only, so one press goes
			// home once.
			if( Input.GetKeyDown( KeyCode.Escape ) || Input.GetKeyDown( KeyCode.Menu ) || Input.GetKeyDown( KeyCode.Home ) ) {
				this.GoHome();
			}
        }
	}

	public DataManager.GameStatus GetGameStatus() {
		return this.gameStatus;
	}

	public void NextStage () {
		this.isAppeared = false;
		this.data.currentStageCount++;
		// Reaching stage index 6 switches the background to space; any other count only advances
		// the stage.
		switch (this.data.currentStageCount) {
		case 6:
			GameReference.BgController.TravelInSpace();
			break;
		}

	}

	IEnumerator StartAnimation() {
		yield return null;
		GameReference.PlayerController.StartAnimation();
		GameReference.BgController.StartAnimation();
	}

	/// <summary>
	/// オブジェクトの表示の判定
	/// スコアを参照して、IDに対応するステージの障害物を表示するかどうかを判定する
	/// </summary>
	public void CheckObstacleByScore(int score) {
		if (! this.isAppeared) {
			// Past the last stage there is no threshold, so each re-armed check spawns an obstacle
			// at once.
			if (this.data.currentStageCount >= this.data.obstacles.Length) {
				this.AppearObstacle();
			} else if (score > this.data.stages[this.data.currentStageCount].stageScore) {
				this.AppearObstacle();
			}
		}
	}

	public void AppearObstacle() {
		this.isAppeared = true;
		GameReference.ObstacleContainer.AppearObstacle(this.data.currentStageCount);
		GameReference.ColliderController.PushObstacle(this.data.colHeight);
	}

	/// <summary>
	/// Returns the points left until the first threshold above score, or 0 once every threshold is
	/// reached. For example, with thresholds 3000 and 18450, a score of 10000 gives 8450.
	/// </summary>
	public int GetRestScore(int score) {
		for (int i=0;i<this.data.stages.Count;i++) {
			if (score < this.data.stages[i].stageScore) {
				return this.data.stages[i].stageScore - score;
			}
		}
		return 0;
	}

	public string GetRankByScore(int score) {
		// The loop starts at 1 so it returns the rank of the last threshold at or below the score.
		// For example, 20000 against 3000, 18450 and 34800 stops at i=2 and returns the rank of
		// stage 1. Any score under stage 1's threshold gets stage 0's rank.
		for (int i=1;i<this.data.stages.Count;i++) {
			if (score < this.data.stages[i].stageScore) {
				return this.data.stages[i - 1].stageRank;
			}
		}
		return this.data.stages[this.data.stages.Count - 1].stageRank;
	}

	/// <summary>
	/// At or above the last threshold, the "next" rank is the last rank itself.
	/// </summary>
	public string GetNextRankByScore(int score) {
		for (int i=1;i<this.data.stages.Count;i++) {
			if (score < this.data.stages[i].stageScore) {
				return this.data.stages[i].stageRank;
			}
		}
		return this.data.stages[this.data.stages.Count - 1].stageRank;
	}

	/// <summary>
	/// Index of the current stage; at or above the last threshold this is the last stage's index.
	/// </summary>
	public int GetStageCountByScore(int score) {
		for (int i=1;i<this.data.stages.Count;i++) {
			if (score < this.data.stages[i].stageScore) {
				return i - 1;
			}
		}
		return this.data.stages.Count - 1;
	}

	public void StartStage () {
		this.gameStatus = DataManager.GameStatus.STAGE;
		GameReference.InfoContainer.CreateFinger();
	}

	public void GameOver() {
		// This guard makes every GameOver call after the first do nothing.
		if (this.gameStatus == DataManager.GameStatus.GAMEOVER) {
			return;
		}
        SingletonMonoBehaviour<FadeManager>.Instance.Glance();
		this.gameStatus = DataManager.GameStatus.GAMEOVER;
		GameReference.InfoContainer.ShowResult();
        GameReference.InfoContainer.GetPause ().SetActive (false);
	}

	public void Retry() {
		// Cleared before the reload; the home scene sets it to true before it first enters
		// GameScene.
		InfoContainer.isFingerHintEnabled = false;
		Application.LoadLevel("GameScene");
	}

	public void GoHome() {
        Resources.UnloadUnusedAssets();
        SingletonMonoBehaviour<FadeManager>.Instance.LoadLevel("HomeScene", 0.3f);
	}
}
