/*
 * Builds and runs the in-game HUD and the result screen. Awake spawns the score, countdown and
 * pause prefabs under this object and caches their parts, so other components can fetch them from
 * their own Start through the getters. ShowResult later hides the live score and spawns a result
 * prefab: it saves a new best to PlayerPrefs, fills the score, rank and level texts, wires the
 * result buttons and starts the result animation, whose closing event calls ShowResultPanel. A
 * static flag decides whether the finger hint may be spawned again after it has once been removed.
 */
using UnityEngine;
using UnityEngine.UI;
using Holoville.HOTween;

public class InfoContainer : MonoBehaviour {

	public ScoreBase scoreBase{ get; private set; }
	public GameObject score;
	public GameObject count;
	public GameObject pause;
	public GameObject finger;
	public GameObject result;

	private CountBase countBase;
	private GameObject pauseBtn;
	private GameObject pausePanel;

	private GameObject pauseClone;
	private GameObject resultClone;
	private Transform resultT;
	private GameObject scoreNum;
	private GameObject btnPanel;
	private GameObject retryBtn;
	private GameObject homeBtn;
	private GameObject shareBtn;

	private GameObject finger_clone;
	public Texture2D testx;
	/// <summary>
	/// Static, so it is shared by every instance and keeps its value across scene reloads;
	/// DestroyFinger turns it off and only SetFingerHintEnabled turns it back on.
	/// </summary>
	public static bool isFingerHintEnabled = true;


	// Use this for initialization
	void Awake () {
		GameObject scoreClone = (GameObject)Instantiate(score, new Vector2(0f, 460f), Quaternion.identity);
		scoreClone.transform.SetParent(this.transform);
		scoreBase = scoreClone.transform.GetComponent<ScoreBase>();

		GameObject countClone = (GameObject)Instantiate(count, new Vector2(0f, 200f), Quaternion.identity);
		countClone.transform.SetParent(transform);
		countBase = countClone.transform.GetComponent<CountBase>();

		pauseClone = (GameObject)Instantiate(pause, new Vector2(0f, 0f), Quaternion.identity);
		pauseClone.transform.SetParent(transform); //親子構造にするため
		// Both children are found by name; a renamed child makes FindChild return null and the
		// .gameObject access then throws.
		pauseBtn = pauseClone.transform.FindChild("PauseButton").gameObject;
		pausePanel = pauseClone.transform.FindChild("Pause").gameObject;
	}

	void Start(){
		Vector3 pos = new Vector3(-270f, 500f, 0f);
		string key = "nobineco-icon";
		// The icon banner is parented to the pause clone, so it lives in that prefab's hierarchy
		// at (-270, 500).
		SingletonMonoBehaviour<BannerManager>.Instance.Show(BannerManager.MODE.ICON, key, pauseClone.transform, pos);
	}

	public CountBase GetCountBase(){
		return countBase;
	}

	public GameObject GetPauseButton(){
		return pauseBtn;
	}

	public GameObject GetPause(){
		return pauseClone;
	}

	public GameObject GetPausePanel(){
		return pausePanel;
	}

	// ------------ 結果画面 ------------ 
	public void ShowResult(){
		// Invoke calls ShowBanners by name four seconds later, separately from the result
		// animation started at the end of this method.
		Invoke("ShowBanners", 4);

		scoreBase.gameObject.SetActive(false);
		// If a hint is showing, removing it also clears isFingerHintEnabled, so CreateFinger does
		// nothing in later rounds.
		DestroyFinger();

		resultClone = Instantiate(result, new Vector2(0f, 0f), Quaternion.identity) as GameObject;
		resultClone.transform.SetParent(this.transform);

		// Stacks the result prefab's obstacle images 200 apart: child 0 at y 0, child 1 at 200,
		// child 2 at 400, each keeping its own x and z.
		GameObject[] obses = resultClone.transform.FindChild("Obstacles").gameObject.GetChildren(false);
		for(int i = 0; i < obses.Length;i++){
			obses[i].transform.localPosition = new Vector3(obses[i].transform.localPosition.x, 200f*i, obses[i].transform.localPosition.z);
		}

		resultT = resultClone.transform.FindChild("ResultPanel");
		btnPanel = resultClone.transform.FindChild("ButtonPanel").gameObject;
		retryBtn = btnPanel.transform.FindChild("RetryButton").gameObject;
		homeBtn = btnPanel.transform.FindChild("TitleButton").gameObject;
		shareBtn = btnPanel.transform.FindChild("ShareButton").gameObject;
		retryBtn.GetComponent<Button>().onClick.AddListener(Retry);
		homeBtn.GetComponent<Button>().onClick.AddListener(GoHome);
		shareBtn.GetComponent<Button>().onClick.AddListener(Share);

		int score = GameReference.InfoContainer.scoreBase.score;
		// GetInt returns 0 when the key is absent, and a stored 0 always counts as beaten, so a
		// first play is a new best even with a score of 0.
		int highScore = PlayerPrefs.GetInt("Score");
		if(score > highScore || highScore == 0){
			highScore = score;
			// Only the current score is saved; the local highScore is raised too, so the texts,
			// ranks and levels below show the new best.
			PlayerPrefs.SetInt("Score",score);
			GameObject newImage = resultT.FindChild("NewImage").gameObject;
			newImage.SetActive(true);
		}

		scoreNum = resultT.FindChild("Score").FindChild("ScoreNum").gameObject;
		// Formats with thousands separators and a metre suffix, e.g. 12345 becomes "12,345m".
		string scoreStr = string.Format("{0:#,##0}m", score);
		scoreNum.GetComponent<Text>().text = scoreStr;

		string highScoreStr = string.Format("{0:#,##0}m", highScore);
		resultT.FindChild("HighScore").FindChild("ScoreNum").GetComponent<Text>().text = highScoreStr;

		ShowRank(score, highScore);

		// The result animation is started only after every text is filled; its end fires
		// ShowResultPanel through an animation event.
		Delayed.Execute (() => {
			Animator resAnim = resultClone.GetComponent<Animator> ();
			resAnim.SetBool ("isStarted", true);
		}, 1);
	}

	// アニメーションの最後に発動（Event）
	public void ShowResultPanel(){
		// Needs resultT and btnPanel set by ShowResult; the buttons are revealed one
		// Delayed.Execute step after the panel.
		resultT.gameObject.SetActive(true);						
		Delayed.Execute(() => {
			btnPanel.SetActive(true);
		}, 1);
	}

	private void ShowBanners(){
		// All five banners go to BannerManager in one Show call: a bottom banner, a splash and
		// three icons in a row at y 500 with x 270, 160 and 50.
		Vector3 pos1 = new Vector3(0f, -516f, 0f);
		string key1 = "nobineco-result-banner";
		BannerManager.Banner customBanner = new BannerManager.Banner(BannerManager.MODE.BANNER, key1, transform, pos1);

		Vector3 pos2 = new Vector3(0f, 0f, 0f);
		string key2 = "nobineco-splash";
		BannerManager.Banner splashBanner = new BannerManager.Banner(BannerManager.MODE.SPLASH, key2, transform, pos2);

		Vector3 pos3 = new Vector3(270f, 500, 0f);
		Vector3 pos4 = new Vector3(160f, 500, 0f);
		Vector3 pos5 = new Vector3(50f, 500, 0f);
		string key3 = "nobineco-icon";
		BannerManager.Banner icon1 = new BannerManager.Banner(BannerManager.MODE.ICON, key3, transform, pos3);
		BannerManager.Banner icon2 = new BannerManager.Banner(BannerManager.MODE.ICON, key3, transform, pos4);
		BannerManager.Banner icon3 = new BannerManager.Banner(BannerManager.MODE.ICON, key3, transform, pos5);

		BannerManager.Banner[] banners = new BannerManager.Banner[]{customBanner, splashBanner, icon1, icon2, icon3};
		SingletonMonoBehaviour<BannerManager>.Instance.Show(banners);
	}

	private void ShowRank(int score, int highScore){//残りのスコアを表示
		// The best score and the current score each get a rank name, but only the current score
		// gets the next rank and the distance left to it; all three come from GameController.
		Text highScoreText = resultT.FindChild("HighScore").FindChild("RankText").GetComponent<Text>();
		highScoreText.text = GetRank(highScore);

		GameObject scoreParent = resultT.FindChild("Score").FindChild("RankText").gameObject;
		Text scoreText = scoreParent.GetComponent<Text>();
		GameObject nextRankParent = resultT.FindChild("NextRank").gameObject;
		Text nextRankText = nextRankParent.transform.FindChild("RankText").transform.GetComponent<Text>();
		Text nextRankMessageText = nextRankParent.transform.FindChild("NextRankMessage").transform.GetComponent<Text>();

		scoreText.text = GetRank (score);
		nextRankText.text = GetNextRank (score);

		int restScore = GetRestScore (score);
		// E.g. a remaining distance of 1500 appears as 1,500 inside the message text.
		string restScoreStr = string.Format("あと{0:#,##0}mで", restScore);
		nextRankMessageText.text = restScoreStr;

		ShowLevel(score, highScore);
	}

	private void ShowLevel(int score, int highScore){
		// A slash path reaches LvText under Score and under HighScore in one lookup.
		Text scoreLv = resultT.FindChild("Score/LvText").GetComponent<Text>();
		Text highScoreLv = resultT.FindChild("HighScore/LvText").GetComponent<Text>();

		int scoreLvNum = GameReference.GameController.GetStageCountByScore(score);
		int highScoreLvNum = GameReference.GameController.GetStageCountByScore(highScore);

		scoreLv.text = "Lv." + scoreLvNum;
		highScoreLv.text = "Lv." + highScoreLvNum;
	}

	private string GetRank(int score){
		return GameReference.GameController.GetRankByScore(score);
	}

	private string GetNextRank(int score){
		return GameReference.GameController.GetNextRankByScore(score);
	}

	private int GetRestScore(int score){
		return GameReference.GameController.GetRestScore(score);
	}

	public void Retry(){		
		retryBtn.GetComponent<Button>().enabled = false;//連打対策
		GameReference.SoundManager.PlayButton();
		Animator anim = retryBtn.GetComponent<Animator>();
		anim.SetBool("isPushed", true);//押された時用のアニメーションを再生
		// The 0.5 delay lets the push animation play before GameController.Retry takes over; the
		// button is not re-enabled here.
		Delayed.Execute(() => {
			GameReference.GameController.Retry();
		}, 0.5f);
	}

	public void GoHome(){
		// Same sequence as Retry, with its own animator parameter and GameController.GoHome as the
		// final step.
		homeBtn.GetComponent<Button>().enabled = false;
		GameReference.SoundManager.PlayButton();
		Animator anim = homeBtn.GetComponent<Animator>();
		anim.SetBool("isTitleBtnPushed", true);
		Delayed.Execute(() => {
			GameReference.GameController.GoHome();
		}, 0.5f);
	}

	public void Share(){
		// Unlike Retry and GoHome, this button is not disabled, so each press plays the sound and
		// starts another share.
		GameReference.SoundManager.PlayButton();
		Animator anim = shareBtn.GetComponent<Animator>();
		anim.SetBool("isPushed", true);

		GameReference.InfoController.Share();//Applicationクラスにコルーチン出来ないのでInfoControllerで呼ぶ
	}
	// ------------ 結果画面 ------------ 

	public void CreateFinger(){//一度消したら作成しないようにする
		// Returns without creating a hint once the static flag is off.
		if (isFingerHintEnabled == false)
			return;
		finger_clone = (GameObject)Instantiate (finger, new Vector2 (0f, 0f), Quaternion.identity);
		finger_clone.transform.SetParent (this.transform);
	}

	public void DestroyFinger(){
		// Unity's bool test is false for null and for destroyed objects, so when no hint exists
		// nothing happens and the flag is left as it was.
		if (!finger_clone)
			return;
		Destroy (finger_clone);
		isFingerHintEnabled = false;
	}

	public void SetFingerHintEnabled(bool status){
		isFingerHintEnabled = status;
	}

	public void Test(string str){
		// Depends on resultT, so it only works after ShowResult; it replaces the next-rank message
		// with the given text.
		GameObject nextRankParent = resultT.FindChild("NextRank").gameObject;
		Text nextRankMessageText = nextRankParent.transform.FindChild("NextRankMessage").transform.GetComponent<Text>();
		nextRankMessageText.text = str;
	}
}
