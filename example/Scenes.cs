/*
 * Builds in code the objects the game's scenes would load: Register hands Host one builder per
 * scene name. Home makes the title screen. Game makes the game root, data, sound, camera, player,
 * background, obstacles, info UI, walls and resources. Objects made with Host.Prefab serve as
 * originals that game code clones, which is why tests look for names ending in "(Clone)". Art and
 * Clip make placeholders that carry only a name. Game code and tests find objects by the names
 * given here, so renaming any of them breaks those lookups.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The engine's part: builds in code what the game's two scenes and their prefabs hold, with the
/// inspector fields set and blank placeholder sprites and clips.
/// </summary>
public static class Scenes {

	public static void Register () {
		Host.Register("HomeScene", Home);
		Host.Register("GameScene", Game);
	}

	static void Home () {
		Sound();
		HomeSceneController home = Add<HomeSceneController>("HomeSceneController");
		// The cat has a SpriteRenderer, so Picture sets the renderer's sprite. Its Animator is the
		// one whose isPushed flag the tests read.
		home.cat = Picture(Add<Animator>("Cat", home.transform, 0, 100, typeof(SpriteRenderer)).gameObject, "title_cat");
		home.btn = Button("StartButton", home.transform, 0, -300);
		home.btn.GetComponent<Button>().onClick.AddListener(home.StartGame);
		Add<BannerManager>("BannerManager");
		// A full-screen 720 by 1280 cover that starts black at alpha 0, so it stays invisible
		// until the fade raises alpha.
		Image cover = Add<Image>("FadeManager", null, 0, 0, typeof(RectTransform), typeof(FadeManager));
		cover.color = new Color(0, 0, 0, 0);
		cover.rectTransform.sizeDelta = new Vector2(720, 1280);
	}

	static void Game () {
		Add<GameController>("GameRoot");
		DataManager data = Add<DataManager>("DataManager");
		GameObject crack = Host.Prefab("Crack", typeof(CrackBase));
		GameObject explosion = Host.Prefab("Explosion", typeof(SpriteRenderer));
		// Crack stages per obstacle, in order: entry i builds Obstacle(i+1). Obstacle6 gets 0
		// stages and Obstacle3 gets 3, and each stage holds three sprites.
		int[] cracks = { 1, 2, 3, 1, 2, 0, 3 };
		data.obstacles = cracks.Select((count, i) => Obstacle(i + 1, count, crack, explosion)).ToArray();
		// One rank name per obstacle, rank1 to rank7, kept the same length as obstacles.
		data.rankText = cracks.Select((count, i) => "rank" + (i + 1)).ToArray();
		Sound();
		Add<Camera>("Main Camera", null, 0, 0).transform.position = new Vector3(0, 0, -10);

		PlayerContainer players = Add<PlayerContainer>("GamePlayerContainer");
		Add<PlayerController>("_PlayerController", players.transform);
		// The player is drawn at a tenth of its size. The tests read an x scale of -0.1 when it
		// has turned the other way.
		players.player = Host.Prefab("Player", typeof(PlayerBase), typeof(Rigidbody2D), typeof(BoxCollider2D));
		players.player.transform.localScale = new Vector3(0.1f, 0.1f, 0.1f);
		// PlayerController fetches the cat's Animator through the child named CatHead, so this
		// name must stay.
		Picture(Add<Animator>("CatHead", players.player.transform, 0, 0, typeof(SpriteRenderer)).gameObject, "cat_head");

		BgContainer bg = Add<BgContainer>("GameBgContainer");
		BgController bgController = Add<BgController>("_BgController", bg.transform);
		bg.fstBg = Picture(Host.Prefab("Background", typeof(SpriteRenderer)), "bg_game_1");
		Picture(Add<SpriteRenderer>("BackgroundChild", bg.fstBg.transform).gameObject, "bg_game_front_1");
		bg.cloudBg = Host.Prefab("Clouds");
		Picture(Add<SpriteRenderer>("Cloud1", bg.cloudBg.transform, -200, 300).gameObject, "cloud_1");
		Picture(Add<SpriteRenderer>("Cloud2", bg.cloudBg.transform, 200, -300).gameObject, "cloud_2");
		bg.cloudSBg = Picture(Host.Prefab("SmallCloud", typeof(SpriteRenderer)), "cloud_s_1");
		bg.univBg = Host.Prefab("Universe");
		Picture(Add<SpriteRenderer>("UniverseFront", bg.univBg.transform).gameObject, "universe_front").SetActive(false);
		bg.jetBg = Picture(Host.Prefab("Jet", typeof(SpriteRenderer)), "jet");
		// Jet starts fully transparent, so it only appears once its alpha is raised.
		bg.jetBg.GetComponent<SpriteRenderer>().color = new Color(1, 1, 1, 0);
		bgController.bgGame2 = Art("bg_game_2");
		bgController.bgGame3 = Art("bg_game_3");
		bgController.bgGame4 = Art("bg_game_4");
		bgController.bgGameFront2 = Art("bg_game_front_2");
		bgController.bgGameFront3 = Art("bg_game_front_3");
		bgController.bgGameFront4 = Art("bg_game_front_4");
		bgController.cloudArray = new[] { Art("cloud_s_1"), Art("cloud_s_2"), Art("cloud_s_3") };

		ObstacleContainer obstacles = Add<ObstacleContainer>("GameObstacleContainer");
		Add<ObstacleController>("_ObstacleController", obstacles.transform);

		InfoContainer info = Add<InfoContainer>("GameInfoContainer", null, 0, 0, typeof(RectTransform));
		InfoController infoController = Add<InfoController>("_InfoController", info.transform, 0, 0, typeof(RectTransform));
		info.score = Label(Host.Prefab("Score", typeof(RectTransform), typeof(ScoreBase)), "0m");
		info.count = Label(Host.Prefab("Count", typeof(RectTransform), typeof(CountBase)), "");
		info.pause = Host.Prefab("PauseUI", typeof(RectTransform));
		// PauseButton sits at the top right of the pause UI. The Pause panel holding Retry and
		// Continue starts hidden.
		Button("PauseButton", info.pause.transform, 300, 580);
		GameObject pausePanel = Add<Image>("Pause", info.pause.transform, 0, 0, typeof(RectTransform)).gameObject;
		Button("RetryButton", pausePanel.transform, 0, -100);
		Button("ContinueButton", pausePanel.transform, 0, 0);
		pausePanel.SetActive(false);
		info.finger = Picture(Host.Prefab("Finger", typeof(RectTransform), typeof(Image)), "finger");
		info.result = Result();
		infoController.plusText = Label(Host.Prefab("PlusText", typeof(RectTransform), typeof(PopUpScore)), "+0");

		ColliderContainer area = Add<ColliderContainer>("AreaCollider");
		// TopCollider is raised to y 940, while the side walls stay at the origin with no size
		// set.
		Add<BoxCollider2D>("TopCollider", area.transform, 0, 940);
		Add<BoxCollider2D>("RightCollider", area.transform);
		Add<BoxCollider2D>("LeftCollider", area.transform);
		Add<ColliderController>("_ColliderController", area.transform).colBase = Add<ColliderBase>("ColliderBase", area.transform, 0, 1068, typeof(BoxCollider2D));

		// These are registered under resource paths so that code loading by path gets these
		// objects. The praise title holds three sprites, indexed 0 to 2.
		Resources.Register("Prefabs/BonusImage", Host.Prefab("BonusImage", typeof(SpriteRenderer), typeof(BonusBase)));
		Resources.Register("Images/UI/game_praise_title", Art("game_praise_title_0"), Art("game_praise_title_1"), Art("game_praise_title_2"));
	}

	static GameObject Obstacle (int number, int crackCount, GameObject crack, GameObject explosion) {
		// The prefab must already hold a BoxCollider2D, though none is listed here. The 720 by 200
		// size spans the 720-wide cover.
		GameObject prefab = Host.Prefab("Obstacle" + number, typeof(Rigidbody2D), typeof(ObstacleBase));
		prefab.GetComponent<BoxCollider2D>().size = new Vector2(720, 200);
		Picture(Add<SpriteRenderer>("ObstacleImage", prefab.transform).gameObject, "obstacle_" + number);
		ObstacleBase obstacle = prefab.GetComponent<ObstacleBase>();
		obstacle.crack = crack;
		obstacle.explosion = explosion;
		obstacle.lastSprite = Art("obstacle_" + number + "_broken");
		// The array holds the component's own lists, so adding through it fills spriteList1
		// onward; a crackCount above 5 would run past its end. Example: number 2 with count 2
		// fills spriteList1 with crack_2_1_0 to crack_2_1_2 and spriteList2 with crack_2_2_0 to
		// crack_2_2_2.
		var lists = new[] { obstacle.spriteList1, obstacle.spriteList2, obstacle.spriteList3, obstacle.spriteList4, obstacle.spriteList5 };
		for (int i = 0; i < crackCount; i++) {
			for (int j = 0; j < 3; j++) lists[i].Add(Art("crack_" + number + "_" + (i + 1) + "_" + j));
		}
		return prefab;
	}

	static GameObject Result () {
		// Builds the result screen: three decoration obstacles, a hidden ResultPanel and a hidden
		// ButtonPanel. Game code finds the labels by paths such as Score/ScoreNum, so names and
		// nesting must match.
		GameObject result = Host.Prefab("Result", typeof(RectTransform), typeof(Animator));
		Transform decoration = Add<RectTransform>("Obstacles", result.transform, 0, -400);
		// All three decorations start at the decoration's origin; the tests expect game code to
		// spread them to 0, 200 and 400.
		for (int i = 1; i <= 3; i++) Picture(Add<Image>("Obstacle" + i, decoration).gameObject, "result_obstacle_" + i);
		Transform panel = Add<RectTransform>("ResultPanel", result.transform);
		Picture(Add<Image>("NewImage", panel, 200, 250).gameObject, "new").SetActive(false);
		foreach (string name in new[] { "Score", "HighScore" }) {
			// Score sits 200 above HighScore. Both groups get the same three label names and are
			// told apart only by their parent.
			Transform score = Add<RectTransform>(name, panel, 0, name == "Score" ? 200 : 0);
			Label(Add<RectTransform>("ScoreNum", score).gameObject, "");
			Label(Add<RectTransform>("RankText", score, 0, -50).gameObject, "");
			Label(Add<RectTransform>("LvText", score, -200, -50).gameObject, "");
		}
		Transform nextRank = Add<RectTransform>("NextRank", panel, 0, -200);
		Label(Add<RectTransform>("RankText", nextRank).gameObject, "");
		Label(Add<RectTransform>("NextRankMessage", nextRank, 0, -50).gameObject, "");
		panel.gameObject.SetActive(false);
		Transform buttons = Add<RectTransform>("ButtonPanel", result.transform, 0, -350);
		Button("RetryButton", buttons, -200, 0);
		Button("TitleButton", buttons, 0, 0);
		Button("ShareButton", buttons, 200, 0);
		buttons.gameObject.SetActive(false);
		return result;
	}

	static void Sound () {
		SoundManager sound = Add<SoundManager>("SoundManager", null, 0, 0, typeof(AudioSource));
		sound.button = Clip("button");
		sound.nya = Clip("nya");
		sound.countThree = Clip("count_three");
		sound.countTwo = Clip("count_two");
		sound.countOne = Clip("count_one");
		sound.countGo = Clip("count_go");
		sound.hitHard = Clip("hit_hard");
		sound.destroy = Clip("destroy");
	}

	// A new object with component T (and the other types), placed at x, y under parent.
	static T Add<T> (string name, Transform parent = null, float x = 0, float y = 0, params Type[] types) where T : Component {
		// T is attached after the extra types, and listing RectTransform among those types gives
		// the object a RectTransform. The position is set after parenting, so x and y are relative
		// to the parent.
		GameObject g = new GameObject(name, types.Append(typeof(T)).ToArray());
		g.transform.SetParent(parent, false);
		g.transform.localPosition = new Vector3(x, y, 0);
		return g.GetComponent<T>();
	}

	static GameObject Button (string name, Transform parent, float x, float y) {
		// The button's name doubles as its sprite name. The Image lets Picture set that sprite,
		// and the Animator carries flags the tests read.
		return Picture(Add<Button>(name, parent, x, y, typeof(RectTransform), typeof(Image), typeof(Animator)).gameObject, name);
	}

	static GameObject Picture (GameObject g, string sprite) {
		SpriteRenderer renderer = g.GetComponent<SpriteRenderer>();
		// A SpriteRenderer takes priority. With neither component, GetComponent<Image>() gives
		// null and the assignment throws.
		if (renderer != null) renderer.sprite = Art(sprite); else g.GetComponent<Image>().sprite = Art(sprite);
		return g;
	}

	static GameObject Label (GameObject g, string text) {
		(g.GetComponent<Text>() ?? g.AddComponent<Text>()).text = text;
		return g;
	}

	/// <summary>
	/// Placeholders carrying only a name, which is what Show prints and what the tests compare.
	/// </summary>
	static Sprite Art (string name) { return new Sprite { name = name }; }
	static AudioClip Clip (string name) { return new AudioClip { name = name }; }
}
