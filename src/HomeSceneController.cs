/*
 * Runs the home screen. Start initializes the ad service, preloads GameScene in the background
 * with activation held back, and marks loading done at 0.9 progress. StartGame plays button
 * feedback and then a timed sequence of sound, fade and scene change, and ChangeScene releases the
 * preloaded scene only once loading is done. loadBanner waits for the ad service to finish
 * initializing, then shows a banner, a splash and three icons.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Shabi;

public class HomeSceneController : MonoBehaviour {

	public GameObject btn;
	public GameObject cat;

	private AsyncOperation m_AsyncOpe;
	private bool isDoneLoading;

	// Use this for initialization
	IEnumerator Start () {
		SingletonMonoBehaviour<BannerManager>.Instance.InitMAG("YOUR_APP_ID","YOUR_APP_KEY", ShabiManager.GPShabiSeverMode.RELEASE, false);
		this.StartCoroutine( this.loadBanner() );


		Screen.orientation = ScreenOrientation.Portrait;

		this.m_AsyncOpe = Application.LoadLevelAsync("GameScene");
		// With activation held, progress stops at 0.9 until activation is allowed, so the loop
		// waits for 0.9 rather than isDone.
		this.m_AsyncOpe.allowSceneActivation = false;
		while(this.m_AsyncOpe != null && this.m_AsyncOpe.progress <0.9f){
			yield return null;
		}
		this.isDoneLoading = true;
		// Yielding the operation keeps this coroutine waiting until ChangeScene allows activation
		// and the load finishes.
		yield return this.m_AsyncOpe;
	}

	public void StartGame() {
		// Disabling the button stops further presses from starting a second sequence.
		this.btn.GetComponent<UnityEngine.UI.Button>().enabled = false;
		GameReference.SoundManager.PlayButton();
		Delayed.Execute(delegate {GameReference.SoundManager.PlayNya ();},0.2f);
		Animator btnAnimator = this.btn.GetComponent<Animator>();
		btnAnimator.SetBool("isPushed", true);
		Animator catAnimator = this.cat.GetComponent<Animator>();
		catAnimator.SetBool("isPushed", true);
		// Timeline after a press: the cat sound at 0.2 s, the fade at 0.6 s and the scene change
		// at 1.1 s, all in scaled time through Delayed.
		Delayed.Execute(delegate {SingletonMonoBehaviour<FadeManager>.Instance.FadeOutIn(0.5f,delegate {});},0.6f);
		Delayed.Execute(delegate {this.StartCoroutine( this.ChangeScene() );},1.1f);
	}

	IEnumerator ChangeScene () {
		while(!this.isDoneLoading){
			yield return null;
		}
		// Set just before activation so GameScene starts with the finger hint enabled.
		InfoContainer.isFingerHintEnabled = true;
		this.m_AsyncOpe.allowSceneActivation = true;
	}


	IEnumerator loadBanner(){
		bool initFinish = false;
		
		while(!initFinish){
			// Polls once per frame until the ad service reports that initialization is finished.
			initFinish = ShabiManager.Instance.IsInitFinished ();
			yield return null;
		}
		
		Vector3 bannerPos = new Vector3(0f,-516f,0f);
		string bannerCode = "nobineco-result-banner";
		BannerManager.Banner banner = new BannerManager.Banner (BannerManager.MODE.BANNER,bannerCode,this.transform,bannerPos);	
		
		Vector3 splashPos = new Vector3(0f,0,0f);
		string splashCode = "nobineco-splash";
		BannerManager.Banner splash = new BannerManager.Banner(BannerManager.MODE.SPLASH,splashCode,this.transform,splashPos);	
		
		Vector3 iconPos1 = new Vector3(270f,500f,0f);
		Vector3 iconPos2 = new Vector3(160f,500f,0f);
		Vector3 iconPos3 = new Vector3(50f,500f,0f);
		string iconCode = "nobineco-icon";
		BannerManager.Banner icon1 = new BannerManager.Banner(BannerManager.MODE.ICON,iconCode,this.transform,iconPos1);
		BannerManager.Banner icon2 = new BannerManager.Banner(BannerManager.MODE.ICON,iconCode,this.transform,iconPos2);
		BannerManager.Banner icon3 = new BannerManager.Banner(BannerManager.MODE.ICON,iconCode,this.transform,iconPos3);
		
		BannerManager.Banner[] banners = 
		{
			banner,splash,icon1,icon2,icon3
		};
		SingletonMonoBehaviour<BannerManager>.Instance.Show(banners);
	}
}
