/*
 * Fetches ads from an ad service through ShabiManager and turns a downloaded image into a
 * clickable UI element under a caller-given parent. BANNER and ICON ads become a plain button, and
 * a SPLASH ad becomes a panel with install and close buttons. InitMAG has to finish first; both
 * Show overloads check IsInitFinished and otherwise only log. The single-slot Show picks one
 * random non-gif ad, while the array overload runs a coroutine that fills slots in order, using
 * the shared isShowAdFinished flag to wait on each. splashCount, kept per calling class in
 * PlayerPrefs, decides when a SPLASH ad shows as the full panel.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Reflection;
using System.Text.RegularExpressions;
using Shabi;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

///<summary>
///広告バナー Installするボタン付
///</summary>

public class BannerManager : SingletonMonoBehaviour<BannerManager> {
	/// <summary>
	/// Holds the last value checkSplashCount read and stored; Create builds the full splash panel
	/// only when it is 0.
	/// </summary>
	int splashCount = 0;
    const float BANNER_WIDTH = 640f;
	const float BANNER_HEIGHT = 100f;
	const float SPLASH_WIDTH = 540f;
	const float SPLASH_HEIGHT = 450f;
	const float ICON_WIDTH = 100f;
	const float ICON_HEIGHT = 100f;

	/// <summary>
	/// Wait flag polled by _Show. Download, the empty-result branch and the GetAd error callback
	/// all write it.
	/// </summary>
	bool isShowAdFinished = false;

	void Start () {
		// Keeps this object alive across scene loads, so coroutines started on it are not stopped
		// by a scene change.
		DontDestroyOnLoad(gameObject);
	}

	public enum MODE {
		NONE,
		BANNER,
		SPLASH,
		ICON
	}

	static String TAG = "BannerManager: ";
	static Action completeCallback;
	static Action<String> errorCallback;

	public void InitMAG (string appCode, string apiKey, ShabiManager.GPShabiSeverMode mode, bool isDebugMode){

		String urlScheme = "scheme-android://?shabiConnectionCode=SHABI-CC-shabiCode";
		
		// Every value is passed as a string, including the storage size, and resource downloads
		// are turned off.
		Dictionary<string, System.Object> initParams = new Dictionary<string, System.Object>
		{
			{ "appCode", appCode },
			{ "apiKey", apiKey },
			{ "urlScheme", urlScheme },
			{ "resourcesEnabled", "no" },
			{ "resourcesStorageMaxSize", "10" },
        };
							
		// Both callbacks only log and record nothing, so callers can learn readiness only from
		// IsInitFinished.
		ShabiManager.Instance.InitShabi(initParams, mode, 
		() => {
			UnityEngine.Debug.Log("initShabi() was called. CompleteCallback ()");
		},
		(string errorStr) => {
			UnityEngine.Debug.Log("initShabi() was called. ErrorCallback errorStr:" + errorStr);
		}, isDebugMode); //本番ではfalse
	}

	//広告表示
	public void Show (MODE mode, string code, Transform parent, Vector3 position) {
		Debug.Log (TAG + "Show() wads called.");
		// Runs before the init check, so a SPLASH call made before init still advances the stored
		// count.
		checkSplashCount(mode);
		bool isInitShabiFinish = ShabiManager.Instance.IsInitFinished();
		
		if (!isInitShabiFinish) {
			UnityEngine.Debug.Log("init at first!!");
			return;
		}
		// auid and puid are fixed literals; only the area code changes between calls.
		String auid = "auid";
		String puid = "puid";
		String areaCode = code;

		// Filled inside the GetAd callback, which may run after Show has returned.
		List<ShabiGetAd.Ads> ads = new List<ShabiGetAd.Ads> ();

		ShabiManager.Instance.GetAd(auid, puid, areaCode, (ShabiGetAd completeParams) => {
			UnityEngine.Debug.Log("GetAd() completeParams areaTitle: " + completeParams.areaTitle + " layerCode: " + completeParams.layerCode + " typeCode: " + completeParams.typeCode);
			
			foreach (ShabiGetAd.Ads ad in completeParams.ads) {
				UnityEngine.Debug.Log("GetAd() completeParams ads appShortName: " + ad.appShortName + " image: " + ad.image + " linkUrl: " + ad.linkUrl + " width: " + ad.width + " height: " + ad.height + " resource: " + ad.resource);
				
				// IsMatch finds "gif" anywhere in the path, so "a.gif?x=1" and "gifts/b.png" are
				// both dropped, not just paths that end in .gif.
				Regex regex = new Regex (".*gif");
				if (!regex.IsMatch(ad.image)) {
					ads.Add (ad);
				}
			}

			if (ads.Count > 0) {
				// The integer Range excludes its upper bound, so with 3 candidates rand is 0, 1 or
				// 2.
				int rand = UnityEngine.Random.Range (0, ads.Count);

				// This path never waits on isShowAdFinished; the download runs on its own.
				StartCoroutine (Download (ads [rand].image, ads [rand].linkUrl, parent, position, mode)); 
			}
		}, (string errorStr) => {
			UnityEngine.Debug.Log("GetAd() was called. ErrorCallback errorStr:" + errorStr + "areaCode: " + code + " mode:" + mode);
		});
	}

	/// <summary>
	/// Frame 0 is this method and frame 1 is Show, so frame 2 is whoever called Show, and each
	/// calling class gets its own key. A missing key reads as 0, and the value cycles 1, 2, 3, 4,
	/// 5, 0, so a class's sixth SPLASH call shows the panel, then every sixth after that, even
	/// across sessions.
	/// </summary>
	void checkSplashCount(MODE mode) {
		if (mode == MODE.SPLASH) {
			StackTrace stackTrace = new StackTrace (false);
			string calledMethodClassName = stackTrace.GetFrame (2).GetMethod ().ReflectedType.FullName;
			Debug.Log ("checkSplashCount called from: " + calledMethodClassName);
			splashCount = PlayerPrefs.GetInt (calledMethodClassName);
			if (splashCount < 5) {
				splashCount++;
			} else {
				splashCount = 0;
			}
			PlayerPrefs.SetInt (calledMethodClassName, splashCount);
		}
	}

	/// <summary>
	/// One ad slot for the array overload of Show; its fields are set once in the constructor.
	/// </summary>
	public class Banner {
		public Banner(MODE mode, string code, Transform parent, Vector3 position){
			this.mode = mode;
			this.code = code;
			this.parent = parent;
			this.position = position;
		}
		public MODE mode{
			get;
			private set;
		}
		public String code {
			get;
			private set;
		}
		public Transform parent{
			get;
			private set;
		}
		public Vector3 position {
			get;
			private set;
		}
	}


	/// <summary>
	/// Every SPLASH counter advances before the coroutine starts, so an array with two SPLASH
	/// entries from one caller advances that caller's count twice.
	/// </summary>
	public void Show (Banner[] banners) {

		foreach (Banner banner in banners) {
			checkSplashCount(banner.mode);
		}

		StartCoroutine(_Show (banners));
	}

	/// <summary>
	/// Handles slots strictly one after another, and does nothing at all if init has not finished.
	/// </summary>
	IEnumerator _Show(Banner[] banners) {

		Debug.Log (TAG + "Show() wads called.");
		bool isInitShabiFinish = ShabiManager.Instance.IsInitFinished ();

		if (!isInitShabiFinish) {
			UnityEngine.Debug.Log ("init at first!!");
			yield break;
		}
		int i = 0;
		// i also moves forward inside the GetAd callback, so one GetAd result can fill a whole run
		// of neighbouring slots that share a mode.
		while (i < banners.Length) {
			String auid = "auid";
			String puid = "puid";
			String areaCode = banners [i].code;

			List<ShabiGetAd.Ads> ads = new List<ShabiGetAd.Ads> ();
			// Cleared before GetAd. It is set again by a finished or failed Download, or by the
			// empty-result branch or the error callback below.
			isShowAdFinished = false;
			Debug.Log ("GetAd call k: " + i);
			ShabiManager.Instance.GetAd (auid, puid, areaCode, (ShabiGetAd completeParams) => {
				UnityEngine.Debug.Log ("GetAd() completeParams areaTitle: " + completeParams.areaTitle + " layerCode: " + completeParams.layerCode + " typeCode: " + completeParams.typeCode);
					
				foreach (ShabiGetAd.Ads ad in completeParams.ads) {
					UnityEngine.Debug.Log ("GetAd() completeParams ads appShortName: " + ad.appShortName + " image: " + ad.image + " linkUrl: " + ad.linkUrl + " width: " + ad.width + " height: " + ad.height + " resource: " + ad.resource);
						
					Regex regex = new Regex (".*gif");
					if (!regex.IsMatch (ad.image)) {
						ads.Add (ad);
					}
				}

				if (ads.Count > 0) {
					int rand = UnityEngine.Random.Range (0, ads.Count);
					Debug.Log ("rand: " + rand);
					
					StartCoroutine (Download (ads [rand].image, ads [rand].linkUrl, banners [i].parent, banners [i].position, banners [i].mode)); 
					// Removing the chosen ad stops it from being picked again for a later slot in
					// the same run.
					ads.RemoveAt (rand);

					// Example: modes ICON, ICON, BANNER with 2 usable ads; slots 0 and 1 each get
					// a different ad, i stops at 1, and the outer i++ moves on to the BANNER slot.
					// If a run has more slots than ads, the extra slots are skipped and stay
					// empty.
					while (i + 1 < banners.Length && banners[i].mode == banners[i+1].mode) {
						i++;	//配列の次の要素が同じモードだったらループ
						if (ads.Count > 0) {
							rand = UnityEngine.Random.Range (0, ads.Count);
							StartCoroutine (Download (ads [rand].image, ads [rand].linkUrl, banners [i].parent, banners [i].position, banners [i].mode)); 
							ads.RemoveAt (rand);
						}
					}
				} else {
					isShowAdFinished = true;
				}

			}, (string errorStr) => {
				// An ad-service error ends this slot, so the next one goes on.
				UnityEngine.Debug.Log("GetAd() was called. ErrorCallback errorStr:" + errorStr + "areaCode: " + banners [i].code + " mode:" + banners [i].mode + " k:" + i);
				isShowAdFinished = true;
			});

			//広告が表示し終わるまで待つ
			while (!isShowAdFinished) {
				yield return null;
			}

			// Steps past this slot, or past the last slot of a same-mode run.
			i++;
		}					

		yield break;
	}

	/// <summary>
	/// path is the image to fetch and url is the link the finished element opens when clicked.
	/// </summary>
	IEnumerator Download (string path, string url, Transform parent, Vector3 position, MODE mode) {
		Debug.Log ("Download was called");
		// Cleared while downloading; the end of the download, shown or failed, sets it again.
		isShowAdFinished = false;
		WWW www = new WWW (path);
		yield return www;
		string errorText = www.error;
		if (!String.IsNullOrEmpty(errorText))
		{
			Debug.LogError (TAG + "Show() Banner Error: " + errorText);
			isShowAdFinished = true;
			yield break;
		}
		Texture2D texture = www.texture;
		if(texture == null)
		{
			Debug.LogError (TAG + "Show() Banner Error: No Texture");
			isShowAdFinished = true;
			yield break;
		}

		// Passes false for worldPositionStays, so the element's position is kept as a local offset
		// inside the parent.
		Create (texture, url, parent, position, false, mode);
		Debug.Log ("Download was finished");
		isShowAdFinished = true;
	}

	/// <summary>
	/// Sizes are 640×100 for BANNER and 100×100 for ICON. SPLASH with splashCount 0 goes to
	/// CreateSplash instead. In every other case, including NONE and a SPLASH with a non-zero
	/// count, width and height stay 0.
	/// </summary>
	void Create (Texture2D texture, string url, Transform parentCanvas, Vector3 position, bool isWorldPositionStays, MODE mode) {
		float width = 0;
		float height = 0;
		if (mode == MODE.BANNER) {
			width = BANNER_WIDTH;
			height = BANNER_HEIGHT;

		} else if (mode == MODE.SPLASH) {
			if (splashCount == 0) {
				CreateSplash (texture, url, parentCanvas, position, isWorldPositionStays);
				return;
			}

		} else if (mode == MODE.ICON) {
			width = ICON_WIDTH;
			height = ICON_HEIGHT;
		}

		UnityAction action = () => {
			Application.OpenURL(url);
		};
		GameObject imgObj = CreateButton (texture, width, height, position, action);
		imgObj.transform.SetParent (parentCanvas, isWorldPositionStays);
	}

	// バナー生成
	void CreateSplash (Texture2D texture, string url, Transform parentCanvas, Vector3 position, bool isWorldPositionStays) {
		// パネル
		TextureFormat format = TextureFormat.RGB24;
		// A 600×750 backing texture for the panel; only pixel (10,10) is set, to white.
		Texture2D tex = new Texture2D(600, 750, format, false);
		tex.SetPixel(10,10,new Color(1.0f,1.0f,1.0f));
		tex.Apply();
		// CreateImage places it at world point (0.5, 0.5, 0); parenting afterwards uses the
		// caller's worldPositionStays.
		GameObject bnr = CreateImage(tex, 600, 750, new Vector3(0.5f, 0.5f, 0));
		bnr.name = "SplashBanner";
		bnr.transform.SetParent (parentCanvas, isWorldPositionStays);

		// 広告画像
		GameObject imageObj = CreateImage(texture, SPLASH_WIDTH, SPLASH_HEIGHT, new Vector3(0.5f, 0.5f, 0));
		imageObj.name = "Image";
		imageObj.transform.SetParent (bnr.transform);
		// インストールボタン
		GameObject ibtn = CreateButton(null, 480f, 80f, new Vector3(0f, -300f, 0f), () => {
			Application.OpenURL(url);
			bnr.SetActive(false);
		});
		ibtn.name = "InstallButton";
		var ioutline = ibtn.AddComponent<Outline>();
		ioutline.effectDistance = new Vector2(2,-2);
		ibtn.transform.SetParent (bnr.transform);
		GameObject itext = CreateText ("インストールする", 42, Color.black, SPLASH_WIDTH, 200f, Vector3.zero);
		itext.name = "InstallText";
		itext.transform.SetParent (ibtn.transform, true);
		itext.AddComponent<Outline>();
		// Resetting the local position after parenting centres the label on the button.
		itext.transform.localPosition = Vector3.zero;

		// 閉じるボタン
		GameObject ebtn = CreateButton(null, 36f, 42f, new Vector3(225f, 300f, 0), () => {
			bnr.SetActive(false);
		});
		ebtn.name = "EraseButton";
		var eoutline = ebtn.AddComponent<Outline>();
		eoutline.effectDistance = new Vector2(2,-2);
		ebtn.transform.SetParent (bnr.transform);
		GameObject etext = CreateText ("X", 64, Color.black, 100f, 100f, Vector3.zero);
		etext.name = "EraseText";
		etext.transform.SetParent (ebtn.transform, true);
		etext.transform.localPosition = Vector3.zero;
	}

	/// <summary>
	/// The button uses its own Image as its target graphic, and action becomes its click listener.
	/// </summary>
	GameObject CreateButton (Texture2D texture, float width, float height, Vector3 position, UnityAction action) {
		GameObject buttonObj = CreateImage (texture, width, height, position);
		buttonObj.name = "BannerButton";
		Button button = buttonObj.AddComponent<Button> ();
		button.targetGraphic = buttonObj.GetComponent<Image> ();
		button.onClick.AddListener (action);
		return buttonObj;
	}

	/// <summary>
	/// The sprite is cut from the texture's bottom-left width×height area at 100 pixels per unit.
	/// The rect is sized the same, so one texel fills one UI unit. The world position is set last
	/// and decides where the element ends up.
	/// </summary>
	public GameObject CreateImage (Texture2D texture, float width, float height, Vector3 position) {
		GameObject imageObj = new GameObject ("BannerImage", typeof(RectTransform));
		Sprite sprite = Sprite.Create (texture, new Rect (0, 0, width, height), new Vector2 (0.5f, 0.5f), 100);
		Image img = imageObj.AddComponent<Image> ();
		img.rectTransform.sizeDelta = new Vector2 (width, height);
		img.rectTransform.anchoredPosition = Vector3.zero;
		img.rectTransform.position = position;
		img.color = Color.white;
		img.sprite = sprite; 
		return imageObj;
	}

	GameObject CreateText (string text, int size, Color color, float width, float height, Vector3 position) {
		GameObject textObj = new GameObject ("Text", typeof(RectTransform));
		Text bannerText = textObj.AddComponent<Text> ();
		bannerText.text = text;
		// Uses Unity's built-in Arial font, centred both ways inside the given rect.
		bannerText.font = Resources.GetBuiltinResource(typeof(Font), "Arial.ttf") as Font;
		bannerText.fontSize = size;
		bannerText.color = color;
		bannerText.rectTransform.sizeDelta = new Vector2 (width, height);
		bannerText.rectTransform.localPosition = position;
		bannerText.alignment = TextAnchor.MiddleCenter;
		return textObj;
	}
}
