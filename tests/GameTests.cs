/*
 * Runs xUnit tests that drive the game through the stub engine and the game's own singletons. The
 * constructor clears the engine, PlayerPrefs and the random seed before each test. Most tests then
 * build a scene with Start, advance time with Run or Engine.Step, and check shown labels,
 * singleton state and Engine.reports. Parallel runs are turned off because every test shares this
 * static engine and singleton state.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test starts from a fresh engine and an empty record.
public class GameTests
{
	/// <summary>
	/// This is only set by Start, so the members that read it (Steps, PlayerX, Speed, Drop) need
	/// Start to have run.
	/// </summary>
	Scene _scene;

	/// <summary>
	/// xUnit builds a new instance for every test, so this reset runs before each one, and seed 1
	/// makes Random.Range repeat across runs.
	/// </summary>
	public GameTests()
	{
		Engine.Reset();
		PlayerPrefs.DeleteAll();
		UnityEngine.Random.seed = 1;
	}

	static SinglePlayerModel Record => DORMEZOSingleton<SinglePlayerModel>.Instance;
	static DORMEZOSocial Social => DORMEZOSingleton<DORMEZOSocial>.Instance;
	static int Submitted => DORMEZOSingleton<FBIntegrationMngr>.Instance.submittedScores;
	static AudioClip Music => DORMEZOSingleton<DORMEZOBgMusicMng>.Instance.GetComponent<AudioSource>().clip;
	/// <summary>
	/// Only an active label counts, so null means the label is hidden or missing; with several
	/// matches, the first one found wins.
	/// </summary>
	static string Shown(string name) => Engine.Find<UILabel>().FirstOrDefault(l => l.name == name && l.gameObject.activeInHierarchy)?.text;
	/// <summary>
	/// int.Parse throws if the score label is hidden (null) or holds a non-number.
	/// </summary>
	static int Score => int.Parse(Shown("score"));
	static GameObject[] Obstacles => GameObject.FindGameObjectsWithTag("Obstacle");
	static GameObject[] Pickups => GameObject.FindGameObjectsWithTag("Pickup");
	static void Run(float seconds) => Scene.Run(seconds);
	string[] Steps => _scene.tutorial.steps.Where(s => s.gameObject.activeSelf).Select(s => ((UILabel)s).text).ToArray();
	float PlayerX => _scene.player.transform.localPosition.x;

	/// <summary>
	/// DidTutorial is stored before the scene is built; the tutorial test calls Start(false).
	/// Run(0) gives the scene its first step, and the optional Hold(true, 0) acts as the starting
	/// touch.
	/// </summary>
	void Start(bool didTutorial = true, bool touch = true)
	{
		Record.DidTutorial = didTutorial;
		_scene = Scene.Build();
		Run(0);
		if (touch)
			_scene.Hold(true, 0);
	}

	// The line's greatest speed over 5 frames.
	float Speed() => Enumerable.Range(0, 5).Max(i =>
	{
		// Each sample advances the game one Engine.Step, so calling Speed moves time on by 5
		// frames. The factor 60 turns a per-step distance into a per-second speed at sixty steps a
		// second, so 0.05 a step reads as 3.
		Vector3 from = _scene.game.transform.position;
		Engine.Step();
		return Vector3.Distance(from, _scene.game.transform.position) * 60;
	});

	GameObject Drop(string prefab, float x = 0, float y = 0)
	{
		var go = (GameObject)UnityEngine.Object.Instantiate(Resources.Load(prefab));
		// The offset is taken from the player, so (0, 0) drops the object right onto the player.
		go.transform.position = _scene.player.transform.position + new Vector3(x, y, 0);
		return go;
	}

	void Die(float seconds = 1.3f)
	{
		Drop("Obstacles/Spinner");
		Run(seconds);
	}

	void RunUntil(int score)
	{
		// The loop stops only on an exact match, so a score that jumps past the target runs the
		// full 20000 steps; that cap keeps the loop from running forever.
		for (int i = 0; i < 20000 && Score != score; i++)
			Engine.Step();
	}

	/// <summary>
	/// This allows a tolerance of 0.02 on either side.
	/// </summary>
	static void Near(float expected, float actual) => Assert.InRange(actual, expected - 0.02f, expected + 0.02f);
	/// <summary>
	/// The x and y errors are added together and must stay under 0.03; z is ignored.
	/// </summary>
	static void Near(float x, float y, Vector3 actual) => Assert.True(Math.Abs(actual.x - x) + Math.Abs(actual.y - y) < 0.03f);

	[Fact]
	public void SceneStartResetsTheLevelPoolsPopupsAndWaits()
	{
		GLDManager level = DORMEZOSingleton<GLDManager>.Instance;
		// Setting a nonzero level first shows that building the scene resets it to 0.
		level.CurrentLevel = 4;
		Start(false, false);
		Assert.Equal((0, true), (level.CurrentLevel, level.IsTutorial));
		Assert.Equal(5, Engine.Find<PlayerShadowOSF>().Count(p => !p.gameObject.activeSelf));
		Assert.Equal((false, "menuMusic", _scene.game.levelBgColors[0]), (DORMEZOAdsManagerSc.isBannerShown, Music.name, Camera.main.backgroundColor));
		Run(1);
		// No touch was given, so the line stays still and nothing has been spawned yet.
		Assert.Equal(("0", "1", 0f, 0), (Shown("score"), Shown("level"), Speed(), Obstacles.Length + Pickups.Length));
	}

	[Fact]
	public void LoadingMusicThrowsWhenNoTrackIsSelected()
	{
		PlayerPrefs.SetString("SelectedMusic", "none");
		Assert.ThrowsAny<Exception>(Scene.Build);
	}

	[Fact]
	public void TouchStartsTheGameAndItsMusicButNotWhilePaused()
	{
		PlayerPrefs.SetString("SelectedMusic", "m03");
		Start(touch: false);
		_scene.pause.Show();
		// A touch while the pause panel is up must not start the game; the next assert shows the
		// prompt is still there.
		_scene.Hold(true, 0);
		_scene.pause.Hide();
		Assert.Equal("TOUCH TO START", Shown("touch"));
		_scene.Hold(true, 0);
		Assert.Equal((null, "LET'S GO!"), (Shown("touch"), Shown("centre")));
		Near(3, Speed());
		// The track changes between 0.5 and 0.6 s after the start.
		Run(0.5f);
		Assert.Equal("menuMusic", Music.name);
		Run(0.1f);
		Assert.Equal("m03", Music.name);
		Run(5);
		Assert.NotEmpty(Obstacles.Concat(Pickups));
	}

	[Fact]
	public void TutorialAdvancesOnlyOnTheRightHoldAndIsKeptWhileTheRightHalfStrifesLeft()
	{
		Start(false);
		Run(2.1f);
		Assert.Equal("hold here", Shown("hint"));
		_scene.Hold(false, 1.3f);
		Assert.Equal((null, "HOLD RIGHT", 1.5f), (Shown("hint"), Steps.Single(), PlayerX));
		_scene.Hold(true, 1.3f);
		Assert.Equal(("HOLD LEFT", -1.5f), (Steps.Single(), PlayerX));
		_scene.Hold(false, 1.3f);
		Assert.Equal(("LET GO", false), (Steps.Single(), Record.DidTutorial));
		Run(1.3f);
		Assert.Equal((0, 0f), (Steps.Length, PlayerX));
		Assert.Equal((true, "LET'S GO!"), (Record.DidTutorial, Shown("centre")));
	}

	[Fact]
	public void PickupsScoreTwelveEachThenTheComboOrAddALife()
	{
		Start();
		int before = Score;
		GameObject[] pickups = { Drop("Pickups/Pickup"), Drop("Pickups/Pickup"), Drop("Pickups/Pickup") };
		Run(0);
		// Three pickups at 12 each give 36, and the range allows one extra point.
		Assert.InRange(Score - before, 36, 37);
		Assert.All(pickups, p => Assert.True(p == null));
		// The popup appears between 0.25 and 0.35 s and has gone by 1.85 s.
		Run(0.25f);
		Assert.Null(Shown("popup(Clone)"));
		Run(0.1f);
		Assert.Equal("+36", Shown("popup(Clone)"));
		Run(1.5f);
		Assert.Null(Shown("popup(Clone)"));
		Drop("Pickups/LifePickup");
		Run(0);
		Assert.Equal(11, Record.Credits);
		Assert.Equal("+1 LIFE", Shown("popup(Clone)"));
	}

	[Fact]
	public void LevelUpEveryThousandPointsCarriesTheOverflow()
	{
		Start();
		// New obstacles are turned off so only the dropped ones matter. The score is 995 before a
		// pickup worth 12, which gives 1007, level 2, with 7 points carried over.
		_scene.line.CanAddCollidables = false;
		RunUntil(995);
		Drop("Obstacles/Spinner", 0, 40);
		GameObject near = Drop("Obstacles/Spinner", 2.5f, 4);
		Drop("Pickups/Pickup");
		Run(0);
		Assert.Equal((1007, "2"), (Score, Shown("level")));
		// After the level-up, only obstacles under the near spinner remain; the one dropped 40
		// ahead is gone.
		Assert.All(Obstacles, o => Assert.Equal(near.transform, o.transform.parent));
		Run(1.75f);
		Assert.Equal("LEVEL 2", Shown("centre"));
		Assert.Contains("achievement YOUR_ACHIEVEMENT_ID_1 100", Social.reported);
		_scene.line.CanAddCollidables = false;
		// Removing the obstacles keeps the player alive while the speed and background are sampled
		// at level 2 (3.5 instead of 3).
		Array.ForEach(Obstacles, UnityEngine.Object.Destroy);
		Run(2);
		Near(3.5f, Speed());
		Near(_scene.game.levelBgColors[1].r, Camera.main.backgroundColor.r);
		RunUntil(1999);
		Assert.Equal("2", Shown("level"));
		// From 1999, 0.13 s at 8 points a second adds one point, reaching 2000 and level 3 right
		// at the boundary.
		Run(0.13f);
		Assert.Equal((2000, "3"), (Score, Shown("level")));
	}

	[Fact]
	public void DeathStopsTheLineOverASecondThenSavesAndOffersAContinue()
	{
		Start();
		Run(1);
		Die(0.9f);
		Assert.False(_scene.player.gameObject.activeSelf);
		// Intersect keeps the order of the reports and shows that the game-over log has not come
		// yet at 0.9 s.
		Assert.Equal(new[] { "sound death", "vibrate" }, Engine.reports.Intersect(new[] { "sound death", "vibrate", "log GameMain.GameOver" }));
		int score = Score;
		// The line is still slowing down, so its speed lies between 0.1 and 1 rather than zero.
		Assert.InRange(Speed(), 0.1f, 1);
		Run(0.2f);
		Assert.Contains("log GameMain.GameOver", Engine.reports);
		Assert.Equal((score, score, 1), (Score, Record.HighScore, Submitted));
		Assert.Contains("leaderboard YOUR_LEADERBOARD_ID " + score, Social.reported);
		Run(0.2f);
		Assert.Equal((true, "CONTINUE?"), (DORMEZOAdsManagerSc.isBannerShown, Shown("continue")));
	}

	[Fact]
	public void TwoContinuesClearVisibleObstaclesThenTheEndPanelShowsTheScoreAndOnlyANewBestIsSubmitted()
	{
		Start();
		Run(1);
		Die();
		// This spinner lies far ahead, out of view, so the continue must keep it while clearing
		// the visible ones.
		GameObject far = Drop("Obstacles/Spinner", 0, 40);
		_scene.continuePanel.OnContinue();
		Assert.Equal(("CONTINUE!!!", null, 0f), (Shown("centre"), Shown("continue"), PlayerX));
		Assert.DoesNotContain(Obstacles, o => o.renderer.isVisible);
		Assert.Contains(Obstacles, o => o.transform.parent == far.transform);
		Near(3, Speed());
		Run(0.7f);
		Assert.Equal(("m01", true), (Music.name, _scene.player.gameObject.activeSelf));
		Die();
		_scene.continuePanel.OnContinue();
		Run(1);
		// With a best of 5000 above the score, the third death adds no submission, so the count
		// stays at 2. After two continues, no continue offer is shown.
		Record.HighScore = 5000;
		Die();
		Assert.Equal((null, 2), (Shown("continue"), Submitted));
		Assert.Equal((Score.ToString(), "5000"), (Shown("end score"), Shown("best")));
	}

	[Fact]
	public void ScoreCountsEightPointsASecondInPlayUntilPausedAndTheBackgroundPausesOnlyInPlay()
	{
		Start(touch: false);
		// A pause signal before play leaves timeScale at 1; the same signal during play sets it to
		// 0.
		Engine.SendPause(true);
		Run(1);
		Assert.Equal(1, Time.timeScale);
		_scene.Hold(true, 2);
		// A 2 s hold at 8 points a second gives 16.
		Assert.Equal(16, Score);
		_scene.pause.Show();
		Assert.Equal((0, 16), (Speed(), Score));
		_scene.pause.Hide();
		Near(3, Speed());
		Engine.SendPause(true);
		Assert.Equal(0, Time.timeScale);
	}

	[Fact]
	public void HomeLoadsTheMainMenuAndTimeRunsAgain()
	{
		Start();
		_scene.pause.Show();
		_scene.game.OnHome();
		// Comparing with null is true because the stub treats a destroyed object as equal to null.
		Assert.Equal(("MainMenu", true, 1f, "menuMusic"), (Application.loadedLevelName, _scene.game == null, Time.timeScale, Music.name));
		Assert.Empty(Engine.Find<UILabel>());
	}

	[Fact]
	public void SegmentsMirrorDrawAndPlaceObstaclesAndPickups()
	{
		Start(touch: false);
		LineSegmentBase[] segments = _scene.line.segmentPrefabs.Select(p => (LineSegmentBase)UnityEngine.Object.Instantiate(p)).ToArray();
		foreach (LineSegmentBase segment in segments)
		{
			// Every segment except the second is initialised with true. The third gets a null
			// obstacle name, and all three also get pickups.
			segment.Init(segment != segments[1]);
			segment.AddCollidable(segment == segments[2] ? null : "Spinner", true);
			segment.AddCollidable("PickUps", false);
		}
		LineSegmentBase bend = segments[1];
		Near(-1.5f, 4.5f, bend.GetLastPos());
		Assert.Equal(bend.Positions, bend.GetComponent<LineRenderer>().positions);
		Near(0, 1, bend.GetNextDirection());
		Near(0, -1, bend.GetPrevDirection());
		Transform[] spinners = Engine.Find<SpinnigObstacle>().Select(o => o.transform).ToArray();
		Near(0, 2, spinners[0].position);
		Near(0, -1, spinners[0].up);
		Near(-0.75f, 2.25f, spinners[1].position);
		Near(0.71f, -0.71f, spinners[1].up);
		Assert.Equal(new[] { 5, 5, 2 }, segments.Select(s => Pickups.Count(p => p.transform.parent == s.transform)));
	}

	[Fact]
	public void MoveOnPointsCarriesTheLeftoverPastCornersAndStaysAtTheEnd()
	{
		// The path runs from (0,0) up to (0,1), then right to (1,1). Moves of 0.5 and 0.7 total
		// 1.2: that is 1 up to the corner plus 0.2 along x, giving (0.2, 1).
		var mover = new MoveOnPoints(new[] { new Vector3(0, 0, 0), new Vector3(0, 1, 0), new Vector3(1, 1, 0) });
		Near(0, 0.5f, mover.Move(0.5f));
		Near(0.2f, 1, mover.Move(0.7f));
		mover.Move(0.1f);
		Near(1, 0, mover.Dir);
		// A move longer than the rest of the path stops at the last point, and later moves stay
		// there.
		Near(1, 1, mover.Move(5));
		Assert.True(mover.IsEnd);
		Near(1, 1, mover.Move(1));
	}

	[Fact]
	public void ObstaclesHideSwingCurveAndSpin()
	{
		Start(touch: false);
		var blocks = Drop("Obstacles/RandomBlocks", 0, 40).GetComponent<RandomObstacleSegment>();
		// With chance at 100, every block is hidden, as the next assert checks.
		blocks.chance = 100;
		Transform spinner = Drop("Obstacles/Spinner", 0, 40).transform;
		Drop("Obstacles/SideMover", 0, 40);
		Drop("Obstacles/CurveMover", 0, 40);
		Vector3 Moved() => new Vector3(Engine.Find<SideMovingObstacle>().Single().transform.localPosition.x, Engine.Find<SideMovingCurveObstacle>().Single().transform.localPosition.x, 0);
		Run(0);
		Assert.DoesNotContain(blocks.obstacles, o => o.activeSelf);
		float angle = spinner.rotation.eulerAngles.z;
		Run(1.5f);
		Near(0, 0.9f, Moved());
		// A turn of 67.5° in 1.5 s is 45° a second; the % 360 matches eulerAngles, which range
		// from 0 to 360.
		Near((angle + 67.5f) % 360, spinner.rotation.eulerAngles.z);
		Run(1.5f);
		Near(-1.5f, -1.5f, Moved());
		Run(0.5f);
		Assert.True(Moved().x < -1 && Moved().y > 1);
	}

	[Fact]
	public void RecordKeepsTheBestScoreExperienceAndGates()
	{
		SinglePlayerModel record = Record;
		record.Score = 100;
		Assert.True(record.IsNewHighScore);
		record.Score = 50;
		Assert.Equal((false, 100), (record.IsNewHighScore, record.HighScore));
		record.Score = 200;
		record.NumOfGamesPlayed = 10;
		Assert.False(record.CanShowHiScoreShare);
		record.NumOfGamesPlayed++;
		Assert.True(record.CanShowHiScoreShare);
		Assert.False(record.CanShowInterstitials);
		record.NewGame();
		Assert.False(record.IsNewHighScore || record.CanShowInterstitials);
		// A start time four minutes back is enough to allow interstitials again after NewGame.
		PlayerPrefs.SetString("InitialStartGameTime", DateTime.Now.AddMinutes(-4).ToString());
		Assert.True(record.CanShowInterstitials);
		// Levels -1 to 3 map to 0, 1000, 4000, 10000 and 20000 experience.
		Assert.Equal(new[] { 0, 1000, 4000, 10000, 20000 }, Enumerable.Range(-1, 5).Select(record.TargetExperience));
	}

	[Fact]
	public void SocialGetsTheScoreAndAchievementsAtLevels1_3_8_14And19()
	{
		// Sending every level from 0 to 20 must report the five achievements in order, followed by
		// the leaderboard score.
		for (int level = 0; level <= 20; level++)
			SinglePlayerServices.HandleLevelUp(level);
		SinglePlayerServices.SetPlayerScore(120);
		Assert.Equal(new[] { 1, 2, 3, 4, 5 }.Select(i => "achievement YOUR_ACHIEVEMENT_ID_" + i + " 100").Append("leaderboard YOUR_LEADERBOARD_ID 120"), Social.reported);
	}
}
