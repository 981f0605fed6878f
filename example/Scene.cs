// The game scene and its prefabs built in code, as the editor's scene would hold them.
using System;
using System.Linq;
using UnityEngine;

/// <summary>
/// Fill runs inside Engine.LoadScene, so no Awake runs until every reference below is wired. The
/// fields give the host the pieces it presses and reads.
/// </summary>
public class Scene
{
	public GameMain game;
	public Game.GamePlayer player;
	public LineMoveController line;
	public TutorialPanel tutorial;
	public PauseController pause;
	public ContinuePanel continuePanel;
	public GameEndPanel endPanel;

	public static Scene Build()
	{
		var scene = new Scene();
		Engine.LoadScene(scene.Fill);
		return scene;
	}

	public static void Run(double seconds, Action afterFrame = null)
	{
		// Sixty frames a second, at least one: 0.5 s gives 30, while 0 or 0.004 s (0.24, rounded
		// to 0) still gives 1.
		for (int i = 0; i < Math.Max(1, Math.Round(seconds * 60)); i++)
		{
			Engine.Step();
			afterFrame?.Invoke();
		}
	}

	// NGUI sends OnPress to the tutorial step under the touch.
	public void Hold(bool right, double seconds, Action afterFrame = null)
	{
		// A quarter or three quarters across, 160 or 480 of the stub's 640-pixel width, so the
		// press falls clearly in one half.
		Engine.Press(Screen.width * (right ? 0.75f : 0.25f));
		foreach (UIWidget step in tutorial.steps.Where(s => s.gameObject.activeInHierarchy))
			step.SendMessage("OnPress", true);
		Run(seconds, afterFrame);
		// Released only after all frames, so the touch is held for each of them. The just-pressed
		// flag lasts only the first frame.
		Engine.Release();
	}

	void Fill()
	{
		for (int i = 1; i <= 6; i++)
			Engine.Prefab(new AudioClip("m0" + i), "Sounds/Music/m0" + i);
		foreach (string name in new[] { "Pickup", "LifePickup" })
			Engine.Prefab(Make(name, tag: "Pickup", radius: 0.25f), "Pickups/" + name);
		GameObject spinner = Make("Spinner");
		spinner.AddComponent<SpinnigObstacle>();
		Make("arm", spinner, 0, 0.4f, "Obstacle", 0.2f);
		Make("arm", spinner, 0, -0.4f, "Obstacle", 0.2f);
		Engine.Prefab(spinner, "Obstacles/Spinner");
		GameObject side = Make("SideMover"), curve = Make("CurveMover"), blocks = Make("RandomBlocks");
		Make("block", side, 1.5f, 0, "Obstacle", 0.3f).AddComponent<SideMovingObstacle>();
		Engine.Prefab(side, "Obstacles/SideMover");
		Make("block", curve, 1.5f, 0, "Obstacle", 0.3f).AddComponent<SideMovingCurveObstacle>().curve =
			new AnimationCurve(new Keyframe(0, 0), new Keyframe(0.5f, 0.2f), new Keyframe(1, 1));
		Engine.Prefab(curve, "Obstacles/CurveMover");
		RandomObstacleSegment random = blocks.AddComponent<RandomObstacleSegment>();
		random.chance = 50;
		// One block at each of x = -1.5, 0 and 1.5, the player's three offsets with its default
		// strifeOffset of 1.5.
		random.obstacles = new[] { -1.5f, 0, 1.5f }.Select(x => Make("block", blocks, x, 0, "Obstacle", 0.3f)).ToArray();
		Engine.Prefab(blocks, "Obstacles/RandomBlocks");

		GameObject main = Make("GameMain");
		// Player and camera are children of main, which LineMoveController moves along the line,
		// so both travel with it.
		player = Make("Player", main, radius: 0.25f).AddComponent<Game.GamePlayer>();
		Make("Camera", main).AddComponent<Camera>().transform.localPosition = new Vector3(0, 2, -10);
		line = main.AddComponent<LineMoveController>();
		// The numbers are x,y marker pairs: Straight is (0,0), (0,2), (0,4).
		line.segmentPrefabs = new[] { Segment("Straight", 0, 0, 0, 2, 0, 4), Segment("Bend", 0, 0, 0, 1.5f, 1.5f, 3, 1.5f, 4.5f), Segment("Short", 0, 0, 0, 1.5f) };
		TutorialManager tutorialManager = main.AddComponent<TutorialManager>();
		game = main.AddComponent<GameMain>();

		GameObject panel = Make("Tutorial");
		panel.AddComponent<UITweener>();
		tutorial = tutorialManager.tutorialPanel = panel.AddComponent<TutorialPanel>();
		tutorial.steps = new[] { "HOLD RIGHT", "HOLD LEFT", "LET GO" }.Select(text =>
		{
			UILabel step = Label("step", text, panel);
			GameObject hint = Label("hint", "hold here", step.gameObject).gameObject;
			hint.SetActive(false);
			// Each step gets a hidden "hold here" child as its TutorialIndicationBtn indicator.
			step.gameObject.AddComponent<TutorialIndicationBtn>().indicator = hint;
			return step;
		}).ToArray();
		pause = Panel<PauseController>(GamePanelType.Pause);
		continuePanel = Panel<ContinuePanel>(GamePanelType.ContinueGame);
		Label("continue", "CONTINUE?", continuePanel.gameObject);
		endPanel = Panel<GameEndPanel>(GamePanelType.GameEnd);
		endPanel.scoreLabel = Label("end score", "", endPanel.gameObject);
		endPanel.bestLabel = Label("best", "", endPanel.gameObject);

		game.player = player;
		game.scoreUI = Label("score", "");
		game.levelUI = Label("level", "");
		game.centerLebel = Tweened<ShowAnimLabel>("centre");
		game.centerLebel.gameObject.SetActive(false);
		game.touchToStart = Label("touch", "TOUCH TO START");
		game.pauseCont = pause;
		// The popup is taken out of the scene as a prefab, so it exists only as copies made from
		// it.
		game.osfPrefab = Engine.Prefab(Tweened<PlayerShadowOSF>("popup").gameObject);
		// Every public AudioClip field of GameMain gets a clip named after the field without
		// "Snd", so none is left null.
		foreach (var clip in typeof(GameMain).GetFields().Where(f => f.FieldType == typeof(AudioClip)))
			clip.SetValue(game, new AudioClip(clip.Name.Replace("Snd", "")));
		game.levelBgColors = new[] { new Color(0.1f, 0.1f, 0.4f), new Color(0.4f, 0.1f, 0.1f), new Color(0.1f, 0.4f, 0.1f) };
	}

	static GameObject Make(string name, GameObject parent = null, float x = 0, float y = 0, string tag = "Untagged", float radius = 0)
	{
		var go = new GameObject(name) { tag = tag };
		go.transform.parent = parent?.transform;
		go.transform.localPosition = new Vector3(x, y, 0);
		// Only objects given a radius get a Renderer and a Collider, so only those can overlap.
		if (radius > 0)
		{
			go.AddComponent<Renderer>();
			go.AddComponent<Collider>().radius = radius;
		}
		return go;
	}

	static UILabel Label(string name, string text, GameObject parent = null)
	{
		UILabel label = Make(name, parent).AddComponent<UILabel>();
		label.text = text;
		return label;
	}

	static T Tweened<T>(string name) where T : Component
	{
		GameObject go = Label(name, "").gameObject;
		// The tween's 1.5 s is also how long ShowAnimLabel keeps the label shown.
		go.AddComponent<UITweener>().duration = 1.5f;
		return go.AddComponent<T>();
	}

	static T Panel<T>(GamePanelType type) where T : ShowableWindow
	{
		T panel = Make(type.ToString()).AddComponent<T>();
		panel.panelType = type;
		// Only the pause panel starts shown. The others still register with EventManager, because
		// LoadScene wakes inactive objects too.
		panel.gameObject.SetActive(type == GamePanelType.Pause);
		return panel;
	}

	static LineSegmentBase Segment(string name, params float[] xy)
	{
		GameObject go = Make(name);
		go.AddComponent<LineRenderer>();
		LineSegmentBase segment = go.AddComponent<LineSegmentBase>();
		// There are xy.Length / 2 markers: Bend's 8 numbers give 4, and an odd last number would
		// be dropped.
		segment.points = Enumerable.Range(0, xy.Length / 2).Select(i => Make("marker", go, xy[2 * i], xy[2 * i + 1])).ToArray();
		// As a prefab it leaves the scene, and LineMoveController lays copies of it.
		return Engine.Prefab(segment);
	}
}
