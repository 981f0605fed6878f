/*
 * Runs one play session as a state machine over States. A touch in PreGame starts the tutorial or
 * the game. While InGame or LevelUp, Update steers the player from input and awards time points,
 * and every 1000 points starts a timed level-up coroutine. Pickups and collisions arrive as events
 * from player. A collision sets Die and slows the line to a stop, then GameOver stores and reports
 * the score and shows either the continue panel or the end panel. Listeners added in Start are
 * removed in OnDestroy, so those two must stay paired.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GameMain : MonoBehaviour 
{
	enum States
	{
		PreGame,
		Tutorial,
		InGame,
		Die,
		LevelUp,
		GameOver
	}

	/// <summary>
	/// Every 1000 points, from time or pickups, triggers one level-up; the remainder carries over
	/// in _lvlScore.
	/// </summary>
	const int POINTS_PER_LVL = 1000;
	/// <summary>
	/// One point per 0.125 s, which is 8 points per second of play.
	/// </summary>
	const float TIME_PER_POINT = 0.125f;
	const int POINTS_PER_PICKUP = 12;
	/// <summary>
	/// ComboEnd reports a combo only when at least this many score pickups were taken in one run.
	/// </summary>
	const int COMBO_AMT = 1;
	const int CONTINUES_PER_GAME = 2;

	public Game.GamePlayer player;
    LineMoveController _lineMoveController;
	TutorialManager _tutorial;
	/// <summary>
	/// Continues left in this session; each ContinueGame takes one, and ShowGameOverPanel offers
	/// the continue panel until it reaches 0.
	/// </summary>
	int _numOfContinue = CONTINUES_PER_GAME;

	/// <summary>
	/// Defaults to PreGame, the first enum member, so the first input seen in Update begins the
	/// session.
	/// </summary>
	States _state;

	int _score;
	int _lvlScore;
	float _scoreTimeCounter;
	int _comboCounter;

	public UILabel scoreUI;
	public UILabel levelUI;
	public UISlider levelProgressUI;
	public ShowAnimLabel centerLebel;
	public UIWidget touchToStart;
	
	public PauseController pauseCont;
	
	/// <summary>
	/// Loaded in Awake from the music selected in the shop rather than assigned in the inspector.
	/// </summary>
	AudioClip gameMusicSnd;
	public AudioClip menuMusicSnd;
	
	public AudioClip deathSnd;
	public AudioClip levelUpSnd;
	public AudioClip pickUpsSnd;
	public AudioClip startGameSnd;
	public AudioClip continueSnd;
	public AudioClip comboSnd;

	public GameObject osfPrefab;

	/// <summary>
	/// Looping source created in Start; each score pickup resumes it and a 0.1 s timer pauses it,
	/// so a quick chain of pickups sounds continuous.
	/// </summary>
	AudioSource _pickUpsAudio;

	/// <summary>
	/// Indexed by level modulo its length, so it must not be empty.
	/// </summary>
	public Color[] levelBgColors;
	
	
	/// <summary>
	/// Resets GLDManager before Start reads its CurrentLevel; LoadCurrentMusic throws here if the
	/// clip cannot be loaded.
	/// </summary>
	void Awake()
	{
		DORMEZOSingleton<GLDManager>.Instance.Reset();
		DORMEZOSingleton<GLDManager>.Instance.IsTutorial = !DORMEZOSingleton<SinglePlayerModel>.Instance.DidTutorial;

		_lineMoveController = GetComponent<LineMoveController>();
		_tutorial = GetComponent<TutorialManager>();
		LoadCurrentMusic();
	}
	// Use this for initialization
	void Start () 
	{

		Debug.Log("GameMain.Start");
		
		DORMEZOSingleton<ObjectPool>.Instance.AddToPool(osfPrefab, 5);

		DORMEZOAdsManagerSc.HideBanner();

		_pickUpsAudio = gameObject.AddComponent<AudioSource>();
		_pickUpsAudio.clip = pickUpsSnd;
		_pickUpsAudio.loop = true;
		
		// Menu music keeps playing through PreGame and is not restarted if already playing;
		// StartGame later switches to the game clip.
		if(!DORMEZOSingleton<DORMEZOBgMusicMng>.Instance.IsPlayingClip(menuMusicSnd))
		{
			DORMEZOSingleton<DORMEZOBgMusicMng>.Instance.Play(menuMusicSnd, true);
		}
		DORMEZOSingleton<SinglePlayerModel>.Instance.NewGame();

		Application.targetFrameRate = 60;
		
		Camera.main.backgroundColor = GetLevelColor(DORMEZOSingleton<GLDManager>.Instance.CurrentLevel);
		
		_lineMoveController.Init();
		// No obstacles spawn until StartGame enables them, which includes the end of the tutorial.
		_lineMoveController.CanAddCollidables = false;
		_lineMoveController.CanGiveLifePickUp = true;
		UpdateScoreUI();
		UpdateLevelUI();
		AddEventListeners();

		
	}

	void AddEventListeners()
	{		
		EventManager.OnGameContinue += ContinueGame;

		player.OnCollideEvent += OnPlayerCollide;
		player.OnPickupEvent += OnPickup;
		
		_tutorial.OnTutorialEndEvent += OnTutorialEnd;
	}
	
	void RemoveEventListeners()
	{
		
		EventManager.OnGameContinue -= ContinueGame;

		player.OnCollideEvent -= OnPlayerCollide;
		player.OnPickupEvent -= OnPickup;
		
		_tutorial.OnTutorialEndEvent -= OnTutorialEnd;
	}

	void OnPreGameTouch()
	{
		touchToStart.gameObject.SetActive(false);
		if(!DORMEZOSingleton<SinglePlayerModel>.Instance.DidTutorial)
		{
			StartTutorial();
		}
		else
		{
			StartGame();
		}
	}

	void StartTutorial()
	{
		_state = States.Tutorial;
		
		_lineMoveController.CanAddCollidables = false;
		_tutorial.StartTutorial();

		_lineMoveController.ChangeSpeed(DORMEZOSingleton<GLDManager>.Instance.GetCurrentSpeed());
	}

	void OnTutorialEnd()
	{
		DORMEZOSingleton<GLDManager>.Instance.IsTutorial = false;
		DORMEZOSingleton<SinglePlayerModel>.Instance.DidTutorial = true;
		
		_tutorial.Hide();
		
		StartGame();
	}

	void StartGame(string title = "LET'S GO!")
	{
		_state = States.InGame;

		centerLebel.Show(title);
		_lineMoveController.CanAddCollidables = true;
		if(!DORMEZOSingleton<SettingsModel>.Instance.IsMute)
		{
			AudioSource.PlayClipAtPoint(startGameSnd, new Vector3());
		}

		_lineMoveController.ChangeSpeed(DORMEZOSingleton<GLDManager>.Instance.GetCurrentSpeed());

		DORMEZOSingleton<DORMEZOBgMusicMng>.Instance.PlayDelay(gameMusicSnd, .648f, true);
	}
	
	void UpdateScoreUI()
	{
		scoreUI.text = _score.ToString();
	}

	void UpdateLevelUI()
	{
		levelUI.text = string.Empty + (DORMEZOSingleton<GLDManager>.Instance.CurrentLevel + 1);
	}
	void Update()
	{
		// Input while paused does not start the session.
		if(_state == States.PreGame && DORMEZOSingleton<GameInputManager>.Instance.IsAnyInput() && !pauseCont.IsPaused)
		{
			OnPreGameTouch ();
		}

		// LevelUp keeps steering and time scoring active during the 1.7 s transition; Die and
		// GameOver do neither.
		if(_state == States.InGame || _state == States.LevelUp)
		{
			UpdateByInput ();
			UpdateScoreByTime ();
		}

		if(_state == States.Tutorial)
		{
			UpdateByInput ();
		}
	}

	void UpdateScoreByTime ()
	{
		_scoreTimeCounter += Time.deltaTime;
		// Subtracting instead of zeroing keeps leftover time, but at most one point is added per
		// frame: a 0.3 s frame adds one point and leaves 0.175 s for later frames.
		if(_scoreTimeCounter >= TIME_PER_POINT)
		{
			AddScore(1);
			_scoreTimeCounter -= TIME_PER_POINT;
		}
	}

	void UpdateByInput ()
	{
		// A positive direction maps to StrifeLeft and a negative one to StrifeRight; zero
		// recenters the player every frame.
		int input = DORMEZOSingleton<GameInputManager>.Instance.GetMoveDir();

		if(input > 0)
		{
			player.StrifeLeft();
		}
		else if(input < 0)
		{
			player.StrifeRight();
		}
		else
		{
			player.StrifeCenter();
		}
	}

	void OnPickup (string type)
	{
		// Any other pickup type is ignored.
		switch(type)
		{
		case "ScorePickup":
			TakeScorePickup ();
			break;
		case "LifePickup":
			TakeLifePickup ();
			break;
		}
	}

	void TakeLifePickup ()
	{
		if(!DORMEZOSingleton<SettingsModel>.Instance.IsMute)
		{
			AudioSource.PlayClipAtPoint(comboSnd, Vector3.zero);
		}
		// Adds a persistent credit stored through player prefs, not a life that lasts only for
		// this session.
		DORMEZOSingleton<SinglePlayerModel>.Instance.Credits ++;
		CreatePlayerShadowOSF("+1 LIFE");
	}

	void TakeScorePickup()
	{
		// Each pickup restarts both timers, so the loop pauses 0.1 s after the last pickup and
		// ComboEnd fires 0.3 s after it. Three pickups 0.2 s apart therefore form one combo of 3,
		// shown as +36.
		_comboCounter ++;
		if(!_pickUpsAudio.isPlaying)
		{
			_pickUpsAudio.Play();
		}
		
		CancelInvoke("PausePickUpSnd");
		Invoke("PausePickUpSnd", 0.1f);
		
		CancelInvoke("ComboEnd");
		Invoke("ComboEnd", 0.3f);
		
		AddScore (POINTS_PER_PICKUP);
	}
	
	void PausePickUpSnd()
	{
		_pickUpsAudio.Pause();
	}
	
	void ComboEnd()
	{
		// With COMBO_AMT at 1, a single pickup already counts; _comboCounter is reset only inside
		// this branch.
		if(_comboCounter >= COMBO_AMT)
		{
			if(!DORMEZOSingleton<SettingsModel>.Instance.IsMute)
			{
				AudioSource.PlayClipAtPoint(comboSnd, Vector3.zero);
			}
			CreatePlayerShadowOSF("+" + _comboCounter * POINTS_PER_PICKUP);
			_comboCounter = 0;
		}
		 
		_pickUpsAudio.Stop();
	}

	void CreatePlayerShadowOSF(string str)
	{
		// Instances come from the pool filled with five in Start and cleaned in OnDestroy; the
		// text takes the player's x and y but keeps its own z.
		GameObject go = DORMEZOSingleton<ObjectPool>.Instance.Allocate(osfPrefab);
		PlayerShadowOSF osf = go.GetComponent<PlayerShadowOSF>();
		osf.DoAnim(str);
		Vector3 pos = player.transform.position;
		pos.z = osf.transform.position.z;
		osf.transform.position = pos;
	}
	
	/// <summary>
	/// Adds to both the total and the per-level counter. For example, a _lvlScore of 995 plus a
	/// 12-point pickup reaches 1007, which becomes 7 and starts one level-up.
	/// </summary>
	void AddScore(int val)
	{
		_score += val;
		_lvlScore += val;
		UpdateScoreUI();

		if(_lvlScore >= POINTS_PER_LVL)
		{
			_lvlScore -= POINTS_PER_LVL;
			LevelUp();
		}
	}

	void LevelUp()
	{
		// Started by name so that Die can stop it with StopCoroutine(string).
		StartCoroutine("LevelUpCoro");
	}

	IEnumerator LevelUpCoro()
	{
		// Spawning stops, and tagged obstacles and pickups that are not currently visible are
		// deactivated, which requires each of them to have a renderer.
		_lineMoveController.CanAddCollidables = false;
		
		GameObject[] obs = GameObject.FindGameObjectsWithTag("Obstacle");
		for(int i = 0; i < obs.Length; i ++)
		{
			if(!obs[i].renderer.isVisible)
			{
				obs[i].SetActive(false);
			}
		}
		
		obs = GameObject.FindGameObjectsWithTag("Pickup");
		for(int i = 0; i < obs.Length; i ++)
		{
			if(!obs[i].renderer.isVisible)
			{
				obs[i].SetActive(false);
			}
		}

		// The level rises before the wait, so the label, achievements, color fade and speed all
		// read the new value.
		DORMEZOSingleton<GLDManager>.Instance.CurrentLevel ++;
		
		UpdateLevelUI();
		_state = States.LevelUp;
		yield return new WaitForSeconds(1.7f);
		SinglePlayerServices.HandleLevelUp(DORMEZOSingleton<GLDManager>.Instance.CurrentLevel);

		_state = States.InGame;
		_lineMoveController.CanAddCollidables = true;

		StartCoroutine("SwitchColorCoro");

		centerLebel.Show("LEVEL " + (DORMEZOSingleton<GLDManager>.Instance.CurrentLevel + 1));
		
		_lineMoveController.ChangeSpeed(DORMEZOSingleton<GLDManager>.Instance.GetCurrentSpeed(), 1);
		
		yield return new WaitForSeconds(0.2f);
		
		if(!DORMEZOSingleton<SettingsModel>.Instance.IsMute)
		{
			AudioSource.PlayClipAtPoint(levelUpSnd, new Vector3());
		}
	}

	/// <summary>
	/// Fades the camera background from the previous level's color to the current one in 0.01 steps
	/// every 0.01 s, about 101 steps, so it takes at least a second.
	/// </summary>
	IEnumerator SwitchColorCoro()
	{
		Color fromColor = GetLevelColor(DORMEZOSingleton<GLDManager>.Instance.CurrentLevel - 1);
		Color toColor = GetLevelColor(DORMEZOSingleton<GLDManager>.Instance.CurrentLevel);
		float t = 0;
		while(t <= 1)
		{
			yield return new WaitForSeconds(0.01f);
			Camera.main.backgroundColor = Color.Lerp(fromColor, toColor, t);
			t += 0.01f;
		}

	}

	Color GetLevelColor(int level)
	{
		// Colors cycle: with 4 colors, level 5 uses index 1.
		return levelBgColors[level % levelBgColors.Length];
	}

	void OnPlayerCollide()
	{
		player.Explode ();
		Die();
	}

	void Die()
	{
		// Stops a pending level-up so that it cannot set the state back to InGame after death.
		StopCoroutine("LevelUpCoro");
		if(!DORMEZOSingleton<SettingsModel>.Instance.IsMute)
		{
			AudioSource.PlayClipAtPoint(deathSnd, new Vector3());
		}
		if(DORMEZOSingleton<SettingsModel>.Instance.IsVibrate)																			
		{
			Handheld.Vibrate();
		}

		_state = States.Die;
		
		// GameOver is handed to ChangeSpeed as a callback rather than called here.
		_lineMoveController.ChangeSpeed(0f, 1f, GameOver);
	}

	void GameOver()
	{
		Debug.Log("GameMain.GameOver");

		DORMEZOSingleton<DORMEZOBgMusicMng>.Instance.PlayCrossFade(menuMusicSnd, 0.5f, true);
		
		_state = States.GameOver;
		// The Score setter updates the stored high score, so IsNewHighScore is read right after
		// it.
		DORMEZOSingleton<SinglePlayerModel>.Instance.Score = _score;
		if(DORMEZOSingleton<SinglePlayerModel>.Instance.IsNewHighScore)
		{
			DORMEZOSingleton<FBIntegrationMngr>.Instance.SubmitScore();
		}
		DORMEZOSingleton<SinglePlayerModel>.Instance.GameColor = Camera.main.backgroundColor;
		
		SinglePlayerServices.SetPlayerScore(_score);
	
		// The panel appears 0.15 s later through a LeanTween delayed call.
		LeanTween.delayedCall(0.15f, ShowGameOverPanel);
	}

	void ShowGameOverPanel()
	{
		DORMEZOAdsManagerSc.ShowBanner();
		
		// Starting from 2 continues, the continue panel appears after the first two deaths and the
		// end panel after the third.
		if(_numOfContinue == 0)
		{
			EventManager.GameEnd();
			EventManager.ShowGamePanel(GamePanelType.GameEnd);
		}
		else
		{
			EventManager.ShowGamePanel(GamePanelType.ContinueGame);
		}
	}
	
	/// <summary>
	/// Runs through EventManager.OnGameContinue. It removes the visible obstacles around the
	/// player, which is the reverse of the level-up cull, then resumes play at the current level's
	/// speed and resets the player.
	/// </summary>
	void ContinueGame()
	{
		_numOfContinue --;
		
		GameObject[] obs = GameObject.FindGameObjectsWithTag("Obstacle");
		for(int i = 0; i < obs.Length; i ++)
		{
			if(obs[i].renderer.isVisible)
			{
				obs[i].SetActive(false);
			}
		}
		

		DORMEZOAdsManagerSc.HideBanner();
		
		centerLebel.Show ("CONTINUE!!!");
		if(!DORMEZOSingleton<SettingsModel>.Instance.IsMute)
		{
			AudioSource.PlayClipAtPoint(continueSnd, new Vector3());
		}
		
		_state = States.InGame;
		
		_lineMoveController.CanAddCollidables = true;
		_lineMoveController.ChangeSpeed(DORMEZOSingleton<GLDManager>.Instance.GetCurrentSpeed());

		DORMEZOSingleton<DORMEZOBgMusicMng>.Instance.PlayDelay(gameMusicSnd, .648f, true);
		
		player.Reset();
	}

	public void OnHome()
	{
		Application.LoadLevel("MainMenu");
	}

	void OnApplicationPause(bool pauseStatus)
	{
		// Only an active run raises the pause panel; PreGame, Die and GameOver are left alone.
		if(pauseStatus && (_state == States.InGame || _state == States.LevelUp))
		{
			EventManager.ShowGamePanel(GamePanelType.Pause);
		}
	}

	void OnDestroy()
	{
		// Pairs with Start's AddToPool and AddEventListeners; without it the static EventManager
		// event would keep calling this destroyed object.
		DORMEZOSingleton<ObjectPool>.Instance.Clean();
		RemoveEventListeners();
	}

	/// <summary>
	/// Checks shop items m01 to m06 in order and loads the componentId of the first selected one
	/// from Resources/Sounds/Music; if the load returns null, it throws.
	/// </summary>
	void LoadCurrentMusic()
	{
		string music = string.Empty;
		for(int i = 1; i <= 6; i ++)
		{
			PlayerComponentProt state = ShopSettings.GetComponentState("m0" + i);
			if(state.isSelected)
			{
				music = "Sounds/Music/" + state.componentId;
				break;
			}
		}
		
		AudioClip ac = Resources.Load<AudioClip>(music);

		if(ac == null)
		{
			throw new Exception("Music clip " + music + " Can't be loaded");
		}

		gameMusicSnd = ac;
	}
}
