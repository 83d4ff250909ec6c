/*
 * Tests the game's rules through the Play base: stage thresholds and physics, score-to-rank
 * lookups, obstacle crack damage, flick input, high-score saving, banner and splash ads, and
 * guards on game over, continue and the finger hint. Each fact scripts input and time with Run,
 * Host and Input, then checks the scene and stored values.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The rules, branches and error paths that the jobs rest on.
public class Rules : Play {

	[Fact]
	public void StagesGrowQuadraticallyWithHeavierObstacles() {
		Enter();
		var stages = GameReference.DataManager.stages;
		// The gaps between thresholds are 15450, 16350, 17250…, each 900 more than the last, so
		// totals grow quadratically.
		Assert.Equal(new[] { 3000, 18450, 34800, 52050, 70200, 89250, 109200 }, stages.Select(s => s.stageScore));
		Assert.Equal(new[] { 40f, 60f, 80f }, stages.Take(3).Select(s => s.obsGravityScale));
		Assert.Equal(new[] { 1f, 1.1f, 1.2f }, stages.Take(3).Select(s => s.obsMass));
		Assert.Equal("rank7", stages[6].stageRank);
	}

	[Fact]
	public void ScoresGiveRestRanksAndLevels() {
		Enter();
		GameController game = GameReference.GameController;
		int[] scores = { 0, 2999, 3000, 10000, 18449, 18450, 109199, 109200, 500000 };
		// The rest score is the next threshold minus the score, for example 18450 − 10000 = 8450;
		// it never drops below 1 until the last threshold is passed, then it is 0.
		Assert.Equal(new[] { 3000, 1, 15450, 8450, 1, 16350, 1, 0, 0 }, scores.Select(game.GetRestScore));
		Assert.Equal(new[] { "rank1", "rank1", "rank1", "rank1", "rank1", "rank2", "rank6", "rank7", "rank7" }, scores.Select(game.GetRankByScore));
		Assert.Equal(new[] { "rank2", "rank2", "rank2", "rank2", "rank2", "rank3", "rank7", "rank7", "rank7" }, scores.Select(game.GetNextRankByScore));
		// Stage count and rank move up only when a threshold is reached exactly: 18449 is stage 0,
		// 18450 is stage 1, and everything from 109200 up stays at 6.
		Assert.Equal(new[] { 0, 0, 0, 0, 0, 1, 5, 6, 6 }, scores.Select(game.GetStageCountByScore));
	}

	[Fact]
	public void HitsDamageTheCrackOfTheCatsLaneOnly() {
		Stage();
		GameReference.DataManager.currentStageCount = 1;
		GameReference.GameController.AppearObstacle();
		// The first hit comes before the cat moves, and it leaves both cracks at zero damage.
		Run("wait 0.05", "hit Obstacle2(Clone)");
		CrackBase[] cracks = Find("Obstacle2(Clone)").GetComponentsInChildren<CrackBase>(true);
		Assert.Equal(new[] { 0, 0 }, cracks.Select(c => c.GetDamageCount()));
		// After the cat moves to the right lane, three hits all land on the second crack, which
		// disables the first crack.
		Run("move Player(Clone) 100 -470", "hit Obstacle2(Clone)", "hit Obstacle2(Clone)", "hit Obstacle2(Clone)");
		Assert.Equal(new[] { 0, 3 }, cracks.Select(c => c.GetDamageCount()));
		Assert.False(cracks[0].gameObject.activeSelf);
		Assert.Equal("crack_2_2_2", cracks[1].GetComponent<SpriteRenderer>().sprite.name);
		Assert.Equal(1, GameReference.DataManager.currentStageCount);
		// A fourth hit breaks the obstacle, and the stage count rises to 2.
		Run("hit Obstacle2(Clone)");
		Assert.Equal(2, GameReference.DataManager.currentStageCount);
	}

	[Fact]
	public void FlicksNeedDistanceSpeedAndNoPause() {
		Stage();
		// A 10-pixel upward flick is ignored and 11 pixels counts, so the distance cutoff is
		// between them; each flick that counts adds 200 to the vertical velocity.
		Flick(10, 0);
		Assert.Equal(0, CatVelocity.y);
		Flick(11, 0);
		Assert.Equal(200, CatVelocity.y);
		// Holding 2.5 seconds makes the flick too slow, but 2.3 seconds still counts.
		Flick(11, 2.5f);
		Assert.Equal(200, CatVelocity.y);
		Flick(11, 2.3f);
		Assert.Equal(400, CatVelocity.y);
		// Pressing pause between the press and the release cancels the flick.
		Flick(11, 0, "click PauseButton");
		Assert.Equal(400, CatVelocity.y);
	}

	/// <summary>
	/// Presses at the screen centre, steps one frame, holds for the given seconds, runs the
	/// meanwhile command, then releases the given number of pixels higher.
	/// </summary>
	static void Flick(float up, float hold, string meanwhile = "wait 0") {
		Input.mousePosition = new Vector3(360, 640, 0);
		Input.mouseHeld = true;
		Host.Step();
		Host.Run(hold);
		Run(meanwhile);
		Input.mousePosition = new Vector3(360, 640 + up, 0);
		Input.mouseHeld = false;
		Host.Step();
	}

	[Fact]
	public void HighScoreIsNewOnlyWhenBeaten() {
		PlayerPrefs.SetInt("Score", 5000);
		Stage();
		GameOver();
		Assert.False(Find("Result(Clone)").transform.FindChild("ResultPanel/NewImage").gameObject.activeSelf);
		Assert.Equal("5,000m", Child<Text>("Result(Clone)", "ResultPanel/HighScore/ScoreNum").text);
		Run("event GameInfoContainer ShowResultPanel", "wait 1.05", "click ShareButton", "wait 0.2");
		// The share text holds the in-progress message because the stored 5000 was not beaten.
		Assert.Contains("記録挑戦中！", Log);

		// Each retry scores 3000, so a stored 3000 is a tie and is not new, while 2999 is beaten
		// and is replaced by 3000.
		foreach (int stored in new[] { 3000, 2999 }) {
			PlayerPrefs.SetInt("Score", stored);
			Run("click RetryButton", "wait 4.2");
			GameOver();
			Assert.Equal(stored < 3000, Find("Result(Clone)").transform.FindChild("ResultPanel/NewImage").gameObject.activeSelf);
			Run("event GameInfoContainer ShowResultPanel", "wait 1.05");
		}
		Assert.Equal(3000, PlayerPrefs.GetInt("Score"));
	}

	[Fact]
	public void EverySixthSplashOfAClassIsTheFullPanel() {
		Run("wait 0.1");
		// The first five splashes of a class show no full panel; the sixth does.
		Splash(5);
		Assert.Null(Find("SplashBanner"));
		Splash(1);
		Run("click SplashBanner/InstallButton");
		// Install opens the ad link and closes the panel.
		Assert.Contains("open http://ads.example/splash1", Log);
		Assert.Null(Find("SplashBanner"));
		// Six more splashes bring the twelfth, and erasing it closes the panel without opening any
		// link.
		Splash(6);
		Run("click SplashBanner/EraseButton");
		Assert.Null(Find("SplashBanner"));
		Assert.Single(System.Text.RegularExpressions.Regex.Matches(Log, "open http://ads.example/splash1"));
	}

	static void Splash(int times) {
		BannerManager manager = SingletonMonoBehaviour<BannerManager>.Instance;
		for (int i = 0; i < times; i++) {
			manager.Show(BannerManager.MODE.SPLASH, "nobineco-splash", manager.transform, Vector3.zero);
			Run("wait 0.05");
		}
	}

	[Fact]
	public void AGroupShowsNoGifAndNoAdTwice() {
		Run("wait 0.1");
		for (int round = 0; round < 4; round++) {
			Transform slots = new GameObject("Slots").transform;
			SingletonMonoBehaviour<BannerManager>.Instance.Show(Enumerable.Range(0, 5).Select(i => new BannerManager.Banner(BannerManager.MODE.ICON, "nobineco-icon", slots, Vector3.zero)).ToArray());
			Run("wait 0.1");
			// Across every round, the five icons of one group each get a distinct gif-free image.
			Assert.Equal(5, slots.GetComponentsInChildren<Image>().Select(i => i.sprite.name).Distinct().Count(n => n.EndsWith(".png")));
		}
	}

	[Fact]
	public void AFailedRequestOrDownloadEndsOnlyItsSlot() {
		Run("wait 0.1");
		Transform slots = new GameObject("Slots").transform;
		BannerManager manager = SingletonMonoBehaviour<BannerManager>.Instance;
		manager.Show(new[] { new BannerManager.Banner(BannerManager.MODE.BANNER, "no-such-area", slots, Vector3.zero), new BannerManager.Banner(BannerManager.MODE.ICON, "nobineco-icon", slots, Vector3.zero) });
		Run("wait 0.1");
		// The unknown area leaves its slot empty, while the icon next to it still loads.
		Assert.Single(slots.GetComponentsInChildren<Image>());
		string folder = Path.Combine(AppContext.BaseDirectory, "Shabi");
		string[] banners = { "banner1.png", "banner2.png" };
		// Moving the banner files away makes their downloads fail; the finally block puts them
		// back so later tests still find them.
		foreach (string banner in banners) File.Move(Path.Combine(folder, banner), Path.Combine(folder, banner + ".away"));
		try {
			manager.Show(new[] { new BannerManager.Banner(BannerManager.MODE.BANNER, "nobineco-result-banner", slots, Vector3.zero), new BannerManager.Banner(BannerManager.MODE.ICON, "nobineco-icon", slots, Vector3.zero) });
			Run("wait 0.1");
		} finally {
			foreach (string banner in banners) File.Move(Path.Combine(folder, banner + ".away"), Path.Combine(folder, banner));
		}
		Assert.Equal(2, slots.GetComponentsInChildren<Image>().Length);
	}

	[Fact]
	public void GameOverActsOnce() {
		Stage();
		GameOver();
		GameReference.GameController.GameOver();
		Run("wait 0.05");
		// The second GameOver call adds no second result panel.
		Assert.Equal(1, Count("GameInfoContainer", "Result(Clone)"));
	}

	[Fact]
	public void ContinueDoesNothingAfterGameOver() {
		Stage();
		Get<AudioSource>("SoundManager").Play();
		Run("click PauseButton", "click ContinueButton");
		GameOver();
		Run("wait 0.5");
		// Continue pressed before game over must not resume play: the button is disabled and the
		// music stays stopped.
		Assert.False(Child<Button>("GameInfoContainer", "PauseUI(Clone)/Pause/ContinueButton").enabled);
		Assert.False(Get<AudioSource>("SoundManager").isPlaying);
	}

	[Fact]
	public void FingerHintIsOffAfterRetryAndOnFromTheTitle() {
		Enter();
		Run("click PauseButton", "click RetryButton", "wait 4.2");
		Assert.Equal(DataManager.GameStatus.STAGE, GameReference.GameController.GetGameStatus());
		// A retry starts the stage without the finger hint; returning through the title brings it
		// back.
		Assert.Null(Find("Finger(Clone)"));
		GameOver();
		Run("event GameInfoContainer ShowResultPanel", "wait 1.05", "click TitleButton", "wait 0.9", "click StartButton", "wait 4.8");
		Assert.NotNull(Find("Finger(Clone)"));
	}
}
