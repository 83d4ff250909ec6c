/*
 * Plays the game through Play's helpers, mostly by feeding Run the same command lines the example
 * Program reads. Timings are checked by stepping just short of and just past an expected moment.
 * The asserts read objects found by name, along with their Text, animator flags and positions, and
 * read Log, where played clips appear as "sound" plus the clip's name. Stage, Enter and GameOver
 * bring a test to a given point first. Later tests reuse numbers that earlier ones establish, such
 * as the 3,000m reached when play starts.
 */
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// One test a job of JOBS.md, played from the title as the example plays it.
public class Jobs : Play {

	[Fact]
	public void TitleRequestsAdsPreloadsAndStartsTheGame() {
		// Cleared first, so the last assert proves the start sequence set it again.
		InfoContainer.isFingerHintEnabled = false;
		Run("wait 2");
		Assert.Equal(5, Count("HomeSceneController", "BannerButton"));
		Assert.Null(Find("GameRoot"));
		Run("click StartButton");
		Assert.False(Get<Button>("StartButton").enabled);
		Assert.True(Get<Animator>("StartButton").GetBool("isPushed") && Get<Animator>("Cat").GetBool("isPushed"));
		Assert.Contains("sound button", Log);
		// Timeline from the click: nya sounds after 0.15 and by 0.55, the fade begins between 0.55
		// and 0.65, and GameRoot appears between 1.05 and 1.15.
		Run("wait 0.15");
		Assert.DoesNotContain("sound nya", Log);
		Run("wait 0.1", "wait 0.3");
		Assert.Contains("sound nya", Log);
		Assert.Equal(0, Get<Image>("FadeManager").color.a);
		Run("wait 0.1");
		Assert.True(Get<Image>("FadeManager").color.a > 0);
		Run("wait 0.4");
		Assert.Null(Find("GameRoot"));
		Run("wait 0.1");
		Assert.NotNull(Find("GameRoot"));
		Assert.True(InfoContainer.isFingerHintEnabled);
	}

	[Fact]
	public void GameStartCountsDownAndScrollsTheSky() {
		Enter();
		// Timeline after Enter: 0m at 0.3; count 3 and isStarted by 0.9; 2 with bg_game_2 by 1.7;
		// 1, still in START, at 2.7; GO in STAGE at 3.7; 3,000m by 4.3.
		Run("wait 0.3");
		Assert.Equal("0m", Text("Score(Clone)"));
		Run("wait 0.6");
		Assert.True(Cat.GetBool("isStarted"));
		Assert.Equal("3", Text("Count(Clone)"));
		Assert.InRange(Find("Background(Clone)").transform.position.y, -959f, 900f);
		Run("wait 0.8");
		Assert.Equal("2", Text("Count(Clone)"));
		Assert.Equal("bg_game_2", Get<SpriteRenderer>("Background(Clone)").sprite.name);
		Run("wait 1");
		Assert.Equal("1", Text("Count(Clone)"));
		Assert.Equal(DataManager.GameStatus.START, GameReference.GameController.GetGameStatus());
		Run("wait 1");
		Assert.Equal("GO", Text("Count(Clone)"));
		Assert.Equal(DataManager.GameStatus.STAGE, GameReference.GameController.GetGameStatus());
		Assert.NotNull(Find("Finger(Clone)"));
		string log = Log;
		Assert.True(log.IndexOf("count_three") < log.IndexOf("count_two") && log.IndexOf("count_two") < log.IndexOf("count_one") && log.IndexOf("count_one") < log.IndexOf("count_go"));
		Run("wait 0.6");
		Assert.Equal("3,000m", Text("Score(Clone)"));
		Run("wait 11.2");
		Assert.InRange(Find("SmallCloud(Clone)").transform.position.y, 0f, 1000f);
		Assert.True(Find("Clouds(Clone)").transform.position.y < 800);
	}

	[Fact]
	public void FlicksPushTheCatAndAStretchScores() {
		Stage();
		float sky = Find("Clouds(Clone)").transform.position.y;
		Run("flick up");
		Assert.Equal(200, CatVelocity.y);
		Assert.StartsWith("+", Text("PlusText(Clone)"));
		Run("wait 0.2");
		Assert.True(sky - Find("Clouds(Clone)").transform.position.y > 100);
		Run("wait 0.4");
		Assert.Null(Find("PlusText(Clone)"));
		// 3,000 from the start of play plus STRETCH_SCORE of 100.
		Assert.Equal(3100, GameReference.InfoContainer.scoreBase.score);
		Run("flick left");
		Assert.Equal(-200, CatVelocity.x);
		Run("flick right", "flick right");
		Assert.Equal(200, CatVelocity.x);
		Run("flick down");
		Assert.Equal(0, CatVelocity.y);
	}

	[Fact]
	public void ObstaclesAppearByScoreAndRepeatPastTheLastStage() {
		Stage();
		Run("flick up");
		// Steps at most 60 frames for Obstacle1 to appear after the flick. If it never does, the
		// next line fails on null.
		for (int frame = 0; frame < 60 && Find("Obstacle1(Clone)") == null; frame++) Host.Step();
		Assert.Equal(968, Find("Obstacle1(Clone)").transform.position.y);
		// While the obstacle enters, ColliderBase sits raised between 1550 and 1568. After 1.3
		// more it is back at its built 1068.
		Assert.InRange(Find("ColliderBase").transform.position.y, 1550f, 1568f);
		Rigidbody2D body = Get<Rigidbody2D>("Obstacle1(Clone)");
		Assert.Equal(1, body.mass);
		Run("wait 1.3");
		Assert.Equal(40.2f, body.gravityScale, 3);
		Assert.Equal(1068, Find("ColliderBase").transform.position.y);
		Run("flick up", "wait 0.6");
		Assert.Null(Find("Obstacle2(Clone)"));

		// Obstacle7 is the last prefab, so this checks its heavier mass of 1.6 and its gravity
		// scale of 160.2 after a second.
		GameReference.DataManager.currentStageCount = 6;
		GameReference.GameController.NextStage();
		Run("flick up", "wait 0.6");
		body = Get<Rigidbody2D>("Obstacle7(Clone)");
		Assert.Equal(1.6f, body.mass);
		Run("wait 1");
		Assert.Equal(160.2f, body.gravityScale, 3);
	}

	[Fact]
	public void HitsCrackAndBreakObstacles() {
		Stage();
		// Obstacle1 has one crack stage of three sprites, so three hits step it to crack_1_1_2 and
		// the fourth breaks it.
		Run("flick up", "wait 0.6", "hit Obstacle1(Clone)", "hit Obstacle1(Clone)", "hit Obstacle1(Clone)");
		Assert.Equal(3, Regex.Matches(Log, "sound hit_hard").Count);
		Assert.Equal("crack_1_1_2", Child<SpriteRenderer>("Obstacle1(Clone)", "ObstacleImage/Crack(Clone)").sprite.name);
		Assert.DoesNotContain("sound destroy", Log);
		float sky = Find("Clouds(Clone)").transform.position.y;
		Run("hit Obstacle1(Clone)");
		Assert.Contains("sound destroy", Log);
		Assert.NotNull(Find("Explosion(Clone)"));
		Assert.False(Get<BoxCollider2D>("Obstacle1(Clone)").enabled);
		Assert.Null(Find("Crack(Clone)"));
		Assert.Equal("obstacle_1_broken", Child<SpriteRenderer>("Obstacle1(Clone)", "ObstacleImage").sprite.name);
		Assert.True(Cat.GetBool("isJet"));
		Assert.Equal(18100, GameReference.InfoContainer.scoreBase.score);
		Assert.Equal(1, GameReference.DataManager.currentStageCount);
		Run("wait 0.35");
		Assert.True(Get<SpriteRenderer>("Jet(Clone)").color.a > 0.9f);
		Assert.True(sky - Find("Clouds(Clone)").transform.position.y > 4000);
		Run("wait 1.3");
		// By 1.65 after the break isJet is off again, past the JET_TIME of 1.5.
		Assert.False(Cat.GetBool("isJet"));
		Assert.True(Find("Obstacle1(Clone)").transform.position.y < 0);
		Run("wait 3.5");
		Assert.Null(Find("Obstacle1(Clone)"));

		// Obstacle6 has no crack stages, so a single hit breaks it, moves the stage count to 6 and
		// shows UniverseFront, which was built inactive.
		GameReference.DataManager.currentStageCount = 5;
		GameReference.GameController.AppearObstacle();
		Run("wait 0.05", "hit Obstacle6(Clone)");
		Assert.Equal(6, GameReference.DataManager.currentStageCount);
		Assert.NotNull(Find("UniverseFront"));
		Run("wait 10.1");
		Assert.Null(Find("Cloud1"));
		Assert.Null(Find("SmallCloud(Clone)"));
	}

	[Fact]
	public void TheCatFacesTheWallsCollidesAndBrakes() {
		Enter();
		Rigidbody2D body = Get<Rigidbody2D>("Player(Clone)");
		Run("hit LeftCollider");
		body.velocity = new Vector2(0, -100);
		Run("wait 0.05");
		Assert.Equal(0.1f, Find("Player(Clone)").transform.localScale.x);
		Assert.False(Cat.GetBool("isDying"));
		body.velocity = new Vector2(0, 0);
		Run("wait 3.6", "hit LeftCollider");
		// After standing still for 3.6, touching the left wall flips the x scale to -0.1, and the
		// right wall flips it back.
		Assert.Equal(-0.1f, Find("Player(Clone)").transform.localScale.x);
		Run("hit RightCollider");
		Assert.Equal(0.1f, Find("Player(Clone)").transform.localScale.x);
		Run("flick up", "wait 0.6");
		body.velocity = new Vector2(0, 0);
		Run("hit Obstacle1(Clone)");
		Assert.True(Cat.GetBool("isCollided"));
		// Hitting an obstacle sets a downward velocity of -200 at once. By 0.1 later it has eased
		// toward zero and isDying is set.
		Assert.Equal(-200, body.velocity.y);
		Run("wait 0.1");
		Assert.True(Cat.GetBool("isDying"));
		Assert.InRange(body.velocity.y, -199f, -1f);
	}

	[Fact]
	public void PauseStopsTheGameUntilContinueOrRetry() {
		Stage();
		AudioSource sound = Get<AudioSource>("SoundManager");
		sound.Play();
		Run("click PauseButton", "wait 0.1");
		// Pause sets timeScale to 0 and stops the sound source, and the pause screen shows six
		// banners.
		Assert.Equal(0, Time.timeScale);
		Assert.True(GameReference.GameController.isPaused);
		Assert.False(sound.isPlaying);
		Assert.Null(Find("PauseButton"));
		Assert.Equal(6, Count("Pause", "BannerButton"));
		Run("click ContinueButton", "wait 0.45");
		Assert.Equal(1, Time.timeScale);
		Assert.NotNull(Find("Pause"));
		Run("wait 0.1");
		Assert.Null(Find("Pause"));
		Assert.NotNull(Find("PauseButton"));
		Assert.False(GameReference.GameController.isPaused);
		Assert.True(sound.isPlaying);
		Run("background");
		Assert.NotNull(Find("Pause"));
		GameObject root = Find("GameRoot");
		Run("click RetryButton", "wait 0.6");
		// The implicit bool gives false, because a destroyed object compares equal to null.
		Assert.False(root);
		Assert.Equal("0m", Text("Score(Clone)"));
	}

	[Fact]
	public void GameOverShowsTheResult() {
		Stage();
		GameOver();
		Assert.Equal(DataManager.GameStatus.GAMEOVER, GameReference.GameController.GetGameStatus());
		Assert.True(Get<Image>("FadeManager").color.a > 0);
		Assert.Null(Find("Score(Clone)"));
		Assert.Null(Find("PauseUI(Clone)"));
		Transform panel = Find("Result(Clone)").transform.FindChild("ResultPanel");
		string[] texts = { "Score/ScoreNum", "HighScore/ScoreNum", "Score/RankText", "HighScore/RankText", "NextRank/RankText", "NextRank/NextRankMessage", "Score/LvText", "HighScore/LvText" };
		// Score and best both read 3,000m at rank1, so NewImage shows. The next rank is rank2, its
		// message names 15,450m, and both levels read Lv.0.
		Assert.Equal(new[] { "3,000m", "3,000m", "rank1", "rank1", "rank2", "あと15,450mで", "Lv.0", "Lv.0" }, texts.Select(p => panel.FindChild(p).GetComponent<Text>().text));
		Assert.True(panel.FindChild("NewImage").gameObject.activeSelf);
		Assert.Equal(3000, PlayerPrefs.GetInt("Score"));
		// The decorations, built at 0, have been spread to 0, 200 and 400.
		Assert.Equal(new[] { 0f, 200f, 400f }, Find("Obstacles").GetChildren().Select(g => g.transform.localPosition.y));
		Run("wait 1");
		Assert.True(Get<Animator>("Result(Clone)").GetBool("isStarted"));
		Assert.Null(Find("ResultPanel"));
		Run("event GameInfoContainer ShowResultPanel");
		Assert.NotNull(Find("ResultPanel"));
		// ButtonPanel appears between 0.95 and 1.05 after the panel event. No banners show until 2
		// more seconds have passed.
		Run("wait 0.95");
		Assert.Null(Find("ButtonPanel"));
		Run("wait 0.1");
		Assert.NotNull(Find("ButtonPanel"));
		Assert.Equal(0, Count("GameInfoContainer", "BannerButton"));
		Run("wait 2");
		Assert.Equal(5, Count("GameInfoContainer", "BannerButton"));
		Run("click TitleButton", "wait 0.9");
		Assert.NotNull(Find("HomeSceneController"));
	}

	[Fact]
	public void ShareSendsTheScoreAndRecord() {
		Stage();
		GameOver();
		// The share line is logged between 0.1 and 0.2 after the click.
		Run("event GameInfoContainer ShowResultPanel", "wait 1.05", "click ShareButton", "wait 0.1");
		Assert.DoesNotContain("share ", Log);
		Run("wait 0.1");
		Assert.Contains("share 3,000mのびた！のびねこのび記録更新！ #nobineco  http://studio.example/", Log);
	}

	[Fact]
	public void BackKeyGoesHomeOnce() {
		Enter();
		// Escape is held over several frames, yet the title comes back and initShabi is logged
		// only twice in the whole run.
		Input.keysHeld.Add(KeyCode.Escape);
		Run("wait 0.2");
		Input.keysHeld.Clear();
		Run("wait 0.5");
		Assert.NotNull(Find("HomeSceneController"));
		Assert.Equal(2, Regex.Matches(Log, "initShabi").Count);
	}

	[Fact]
	public void AdsAreButtonsThatOpenTheirLinks() {
		Run("wait 0.1");
		Image[] ads = Find("HomeSceneController").GetComponentsInChildren<Image>().Where(i => i.name == "BannerButton").ToArray();
		// The first ad is a 640 by 100 banner at y -516. Ads from the third on are 100 by 100
		// icons using three distinct .png sprites.
		Assert.Equal(new Vector2(640, 100), ads[0].rectTransform.sizeDelta);
		Assert.Equal(-516, ads[0].transform.position.y);
		Assert.All(ads.Skip(2), icon => Assert.Equal(new Vector2(100, 100), icon.rectTransform.sizeDelta));
		Assert.Equal(3, ads.Skip(2).Select(i => i.sprite.name).Distinct().Count(n => n.EndsWith(".png")));
		Run("click BannerButton");
		Assert.Contains("open http://ads.example/banner", Log);

		// After Host.Reset, showing the same icon id twice, once singly and once as a list,
		// creates no Image under the manager within 0.1.
		Host.Reset();
		BannerManager manager = new GameObject("BannerManager").AddComponent<BannerManager>();
		manager.Show(BannerManager.MODE.ICON, "nobineco-icon", manager.transform, Vector3.zero);
		manager.Show(new[] { new BannerManager.Banner(BannerManager.MODE.ICON, "nobineco-icon", manager.transform, Vector3.zero) });
		Run("wait 0.1");
		Assert.Empty(manager.GetComponentsInChildren<Image>());
	}

	[Fact]
	public void CountdownTextGrowsAndFades() {
		Enter();
		Run("wait 0.5");
		Transform count = Find("Count(Clone)").transform;
		Assert.Equal("3", Text("Count(Clone)"));
		Run("wait 0.6");
		// Mid-animation the number is growing and half faded. At GO it has returned to scale 1 and
		// alpha 0.
		Assert.InRange(count.localScale.x, 1.5f, 3f);
		Assert.InRange(Get<Text>("Count(Clone)").color.a, 0.2f, 0.8f);
		Run("wait 3.8");
		Assert.Equal("GO", Text("Count(Clone)"));
		Assert.Equal(1, count.localScale.x);
		Assert.Equal(0, Get<Text>("Count(Clone)").color.a);
	}

	[Fact]
	public void FeverItemPopsUpAndFeelsTheCat() {
		Enter();
		GameObject fever = new GameObject("Fever", typeof(Rigidbody2D), typeof(FeverBase));
		// Velocity is still 0 after the first step and is set on the second: upward between 100
		// and 200, sideways within ±100.
		Host.Step();
		Assert.Equal(0, fever.rigidbody2D.velocity.y);
		Host.Step();
		Assert.InRange(fever.rigidbody2D.velocity.y, 100f, 200f);
		Assert.InRange(fever.rigidbody2D.velocity.x, -100f, 100f);
		fever.SendMessage("OnTriggerEnter2D", Get<BoxCollider2D>("TopCollider"));
		Assert.DoesNotContain("fever!!!", Log);
		fever.SendMessage("OnTriggerEnter2D", Get<BoxCollider2D>("Player(Clone)"));
		Assert.Contains("fever!!!", Log);
	}

	[Fact]
	public void PraiseImageShowsItsPointAndRises() {
		Enter();
		// Pairs of point and expected sprite index: points 2 and 1 pick sprites 2 and 1, while 7
		// falls back to sprite 0. Each image rises from 100 to 600 within 0.55.
		foreach (int[] pointAndSprite in new[] { new[] { 2, 2 }, new[] { 1, 1 }, new[] { 7, 0 } }) {
			BonusBase bonus = BonusBase.Instantiate(new Vector3(0, 100, 0), pointAndSprite[0]);
			Assert.Equal("game_praise_title_" + pointAndSprite[1], bonus.GetComponent<SpriteRenderer>().sprite.name);
			Run("wait 0.55");
			Assert.Equal(600, bonus.transform.position.y);
		}
	}

	[Fact]
	public void HelpersDelayFindAndLog() {
		Enter();
		int calls = 0;
		string argument = null;
		// Scaled time advances 0.45, stands still for a second at timeScale 0, then 0.1 more
		// brings it to 0.55. That is past both 0.5 delays, which each fire once.
		Delayed.Execute(() => calls++, 0.5f);
		Delayed.Execute<string>(a => argument = a, 0.5f, "arg");
		Run("wait 0.45");
		Time.timeScale = 0;
		Run("wait 1");
		Assert.Equal(0, calls);
		Time.timeScale = 1;
		Run("wait 0.1");
		Assert.Equal(1, calls);
		Assert.Equal("arg", argument);

		GameObject pause = Find("PauseUI(Clone)");
		// ContinueButton lies under the hidden Pause panel: GetChildren leaves it out, while
		// GetChildren(true) includes it.
		Assert.DoesNotContain("ContinueButton", pause.GetChildren().Select(g => g.name));
		Assert.Contains("ContinueButton", pause.transform.GetChildren(true).Select(g => g.name));
		Assert.NotNull(pause.transform.parent.gameObject.GetSafeComponent<InfoContainer>());
		Assert.Null(pause.GetSafeComponent<InfoContainer>());
		// GetSafeComponent and SafeFindChild return null on a miss and log an error naming what
		// was expected.
		Assert.Contains("Expected to find component of type InfoContainer", Log);
		Assert.NotNull(GExtension.SafeFindChild(pause.transform, "Pause"));
		Assert.Null(GExtension.SafeFindChild(pause.transform, "Nothing"));
		Assert.Contains("Expected to find child of PauseUI(Clone)", Log);

		Transform head = Find("CatHead").transform;
		head.SetX(5);
		head.SetY(0);
		head.SetZ(7);
		Assert.Equal(new Vector3(5, 470, 7), head.localPosition);

		UnityEngine.Debug.isDebugBuild = false;
		Debug.Log("hidden");
		Debug.LogError("hidden");
		Assert.DoesNotContain("hidden", Log);
		UnityEngine.Debug.isDebugBuild = true;
		Debug.LogError("shown");
		Assert.Contains("shown", Log);
	}
}
