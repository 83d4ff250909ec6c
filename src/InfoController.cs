/*
 * Handles the pause menu and score changes during play. Start relies on InfoContainer.Awake having
 * spawned the pause prefab and wires the pause, retry and continue buttons. Pause sets
 * Time.timeScale to 0 and shows banners; Retry and Continue set it back to 1. Score pop-ups and
 * score raises are ignored in the START and GAMEOVER states, and each accepted raise passes the
 * new total to GameController.CheckObstacleByScore. Sharing runs here as a coroutine on
 * InfoContainer's behalf.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

public class InfoController : MonoBehaviour {

	public GameObject plusText;
	private ScoreBase scoreBase;
	private GameController gameController;

	private GameObject pauseBtn;
	private GameObject pausePanel;

	private PopUpScore popScore;
	private GameObject retryBtn;
	private GameObject continueBtn;
	private GameObject hiddenBtn;



	// Use this for initialization
	void Start () {
		scoreBase = GameReference.InfoContainer.scoreBase;
		gameController = GameReference.GameController;

		pauseBtn = GameReference.InfoContainer.GetPauseButton();
		pauseBtn.GetComponent<Button>().onClick.AddListener(Pause);

		pausePanel = GameReference.InfoContainer.GetPausePanel();
		retryBtn = pausePanel.transform.FindChild ("RetryButton").gameObject;
		Button retryUGUIBtn = retryBtn.GetComponent<Button>();
		retryUGUIBtn.onClick.AddListener (Retry);
		continueBtn = pausePanel.transform.FindChild ("ContinueButton").gameObject;
		Button continueBtnUGUIBtn = continueBtn.GetComponent<Button> ();
		continueBtnUGUIBtn.onClick.AddListener (Continue);
	}

	public void Pause(){
		// pausePanel is null until Start has run, so an earlier call, for example from
		// OnApplicationPause, does nothing.
		if (pausePanel == null)
			return;
		GameReference.SoundManager.Pause();
		GameReference.GameController.isPaused = true;
		// A timeScale of 0 halts physics and scaled time for the whole game; isPaused is what
		// PlayerBase checks to skip its dying push.
		Time.timeScale = 0;
		pausePanel.SetActive(true);
		pauseBtn.SetActive(false);

		// Six banners are parented to the pause panel: a bottom banner and five icons 110 apart on
		// y -230, from x -220 to 220.
		Vector3 pos1 = new Vector3(0f, -516f, 0f);
		string key1 = "nobineco-result-banner";
		BannerManager.Banner customBanner = new BannerManager.Banner(BannerManager.MODE.BANNER, key1, pausePanel.transform, pos1);

		Vector3 pos2 = new Vector3(-220f, -230f, 0f);
		Vector3 pos3 = new Vector3(-110, -230f, 0f);
		Vector3 pos4 = new Vector3(0, -230f, 0f);
		Vector3 pos5 = new Vector3(110f, -230f, 0f);
		Vector3 pos6 = new Vector3(220f, -230f, 0f);
		string key2 = "nobineco-icon";
		BannerManager.Banner icon1 = new BannerManager.Banner(BannerManager.MODE.ICON, key2, pausePanel.transform, pos2);
		BannerManager.Banner icon2 = new BannerManager.Banner(BannerManager.MODE.ICON, key2, pausePanel.transform, pos3);
		BannerManager.Banner icon3 = new BannerManager.Banner(BannerManager.MODE.ICON, key2, pausePanel.transform, pos4);
		BannerManager.Banner icon4 = new BannerManager.Banner(BannerManager.MODE.ICON, key2, pausePanel.transform, pos5);
		BannerManager.Banner icon5 = new BannerManager.Banner(BannerManager.MODE.ICON, key2, pausePanel.transform, pos6);

		BannerManager.Banner[] banners = new BannerManager.Banner[]{customBanner, icon1, icon2, icon3, icon4, icon5};
		SingletonMonoBehaviour<BannerManager>.Instance.Show(banners);
	}

	public void Retry(){
		// timeScale is global and stays 0 after a pause, so it is reset before
		// GameController.Retry is called.
		Time.timeScale = 1f;
		retryBtn.GetComponent<Button>().enabled = false;
		GameReference.SoundManager.PlayButton();
		Animator anim = retryBtn.GetComponent<Animator>();
		anim.SetBool("isPushed", true);
		Delayed.Execute (() => {
			GameReference.GameController.Retry();//Retry類はバラバラに共通化しにくい
		}, 0.5f);
	}

	public void Continue(){
		Time.timeScale = 1f;
		continueBtn.GetComponent<Button>().enabled = false;
		GameReference.SoundManager.PlayButton();
		// isPaused is cleared at once, while the panel stays open until the delayed step runs.
		GameReference.GameController.isPaused = false;
		Animator anim = continueBtn.GetComponent<Animator>();
		anim.SetBool("isPushed", true);
		Delayed.Execute (() => {
			if(GameReference.GameController.GetGameStatus() == DataManager.GameStatus.GAMEOVER){
				return; //ゲームオーバー状態なのにHierarchy最終行でコルーチンが実行されるしまう対策
			}
			// The button is re-enabled because the same panel is shown again on the next pause.
			continueBtn.GetComponent<Button>().enabled = true;
			GameReference.SoundManager.Resume();
			pausePanel.SetActive(false);
			pauseBtn.SetActive(true);
		}, 0.5f);
	}

	void OnApplicationPause(bool pauseStatus){
		// Runs when the app goes to the background, so the player comes back to the pause menu; a
		// false status (resume) does nothing here.
		if (pauseStatus && GameReference.GameController.GetGameStatus() != DataManager.GameStatus.GAMEOVER) {
			Pause ();
		}
	}

	public void CreateScore(int number){
		// Score pop-ups are suppressed before the stage starts and after game over.
		if (GameReference.GameController.GetGameStatus() == DataManager.GameStatus.START ||
		    GameReference.GameController.GetGameStatus() == DataManager.GameStatus.GAMEOVER) {
			return;
		}
		// Each pop-up is a new instance at (0, 350) scaled to 1.5; popScore keeps only the latest
		// one, which ReleaseScore uses.
		GameObject text = (GameObject)Instantiate (plusText, new Vector3(0, 350, 0), Quaternion.identity);
		text.transform.localScale = new Vector3 (1.5f, 1.5f, 1.5f);
		text.transform.SetParent (this.transform);
		popScore = text.GetComponent<PopUpScore> ();
		popScore.RaiseScore (number, 1);
	}

	public void ReleaseScore(){
		// Requires an earlier CreateScore, otherwise popScore is null.
		popScore.PlusAnimation(popScore.score);
	}

	public void FirstRaiseScore(int number){
		// Not gated by game status, unlike RaiseScore, and passes 3.5 instead of 1 as the second
		// argument.
		scoreBase.RaiseScore (number, 3.5f);
	}
	
	public void RaiseScore(int number){
		if (GameReference.GameController.GetGameStatus() == DataManager.GameStatus.START ||
		    GameReference.GameController.GetGameStatus() == DataManager.GameStatus.GAMEOVER) {
			return;
		}
		scoreBase.RaiseScore (number, 1);
		int score = scoreBase.score;
		// CheckObstacleByScore receives the total after the raise, not the increment.
		gameController.CheckObstacleByScore(score);
	}

	public void Share(){
		StartCoroutine(_Share());
	}

	private IEnumerator _Share(){
		// WaitForSeconds counts scaled time, so this wait only elapses while timeScale is above 0.
		yield return new WaitForSeconds(0.15f);

		int score = GameReference.InfoContainer.scoreBase.score;
		int highScore = PlayerPrefs.GetInt("Score");
		string newText = "挑戦中";
		// By this point ShowResult has already saved any new best, so a record run reads score
		// equal to highScore, and >= counts that as an update.
		if (score >= highScore) {
			newText = "更新";
		}
		string scoreText = string.Format ("{0:#,##0}m", score);
		string text = scoreText + "のびた！のびねこのび記録" + newText + "！ #nobineco ";
		string url = "http://studio.example/";
		SocialConnector.ImageShare (text, url);
	}
}
