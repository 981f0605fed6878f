/*
 * Holds single-player data. Most values are read and written straight through a player-prefs
 * wrapper under fixed keys, while score, the new-high-score flag and the game color live only in
 * memory. Setting Score compares it with the stored HighScore and updates it; GameMain relies on
 * this when it reads IsNewHighScore after game over. Experience thresholds come from fixed
 * per-level increments.
 */
using System;
using UnityEngine;

public class SinglePlayerModel : DORMEZOSingleton<SinglePlayerModel>
{
	int _score;

	bool _isNewHighScore;
	Color _gameColor = Color.red;
	
	protected void Awake ()
	{
		base.Awake();
	}

	public void NewGame()
	{
		// Only the first game ever records the start time, so the interstitial check measures from
		// first play.
		if(!HasInitialStartGameTime)
		{
			InitialStartGameTime = DateTime.Now;
		}
		Score = 0;
	}

	private bool HasInitialStartGameTime
	{
		get
		{
			return DORMEZOPlayerPrefsWrapperSc.HasKey("InitialStartGameTime");
		}
	}
	private DateTime InitialStartGameTime
	{
		get
		{
			// With the key missing, this returns the current time, giving zero elapsed minutes.
			return DateTime.Parse(DORMEZOPlayerPrefsWrapperSc.GetValue("InitialStartGameTime", DateTime.Now.ToString()));
		}
		
		set
		{
			DORMEZOPlayerPrefsWrapperSc.SetValue("InitialStartGameTime", value.ToString());
		}
	}

	public bool CanShowInterstitials
	{
		get
		{
			TimeSpan span = DateTime.Now.Subtract(InitialStartGameTime);
			Debug.Log("SinglePlayerModel.CanShowInterstitials " + span.TotalMinutes);
			// True once more than 3 minutes have passed since first play.
			return span.TotalMinutes > 3;
		}
	}

	public int Credits
	{
		get
		{
			// New players start with 10 credits.
			return DORMEZOPlayerPrefsWrapperSc.GetValue("Credits", 10);
		}
		
		set
		{
			DORMEZOPlayerPrefsWrapperSc.SetValue("Credits", value);
		}
	}

	public int HighScore
	{
		get
		{
			return DORMEZOPlayerPrefsWrapperSc.GetValue("HighScore", 0);
		}
		
		set
		{
			DORMEZOPlayerPrefsWrapperSc.SetValue("HighScore", value);
		}
	}
	
	public bool DidTutorial
	{
		get
		{
			return DORMEZOPlayerPrefsWrapperSc.GetValue("DidTutorial", false);
		}
		
		set
		{
			DORMEZOPlayerPrefsWrapperSc.SetValue("DidTutorial", value);
		}
	}

	public int NumOfGamesPlayed
	{
		get
		{
			return DORMEZOPlayerPrefsWrapperSc.GetValue("NumOfGamesPlayed", 0);
		}
		
		set
		{
			DORMEZOPlayerPrefsWrapperSc.SetValue("NumOfGamesPlayed", value);
		}
	}

	public int Score
	{
		get
		{
			return _score;
		}
		
		set
		{
			_score = value;
			// The flag is cleared on every assignment, so NewGame's reset to 0 clears it too; a
			// score equal to HighScore is not a new high score.
			_isNewHighScore = false;
			if(_score > HighScore)
			{
				HighScore = _score;
				_isNewHighScore = true;
			}
		}
	}

	public bool IsNewHighScore
	{
		get
		{
			return _isNewHighScore;
		}
	}

	public bool CanShowHiScoreShare
	{
		get
		{
			return IsNewHighScore && NumOfGamesPlayed > 10;
		}
	}

	public Color GameColor
	{
		get
		{
			return _gameColor;
		}
		
		set
		{
			value.a = 1;
			_gameColor = value;
		}
	}
	

	public bool IsInitialContinue
	{
		get
		{
			return DORMEZOPlayerPrefsWrapperSc.GetValue("IsInitialCountinue", true);
		}
		
		set
		{
			DORMEZOPlayerPrefsWrapperSc.SetValue("IsInitialCountinue", value);
		}
	}

	public int Level
	{
		get
		{
			return DORMEZOPlayerPrefsWrapperSc.GetValue("Level", 0);
		}
		
		set
		{
			DORMEZOPlayerPrefsWrapperSc.SetValue("Level", value);
		}
	}

	public int MinCurrentLvlXp
	{
		get
		{
			// At level 0 this is TargetExperience(-1), which is 0 because the loop does not run.
			return TargetExperience(Level - 1);
		}
	}

	public int MaxCurrentLvlXp
	{
		get
		{
			return TargetExperience(Level);
		}
	}

	/// <summary>
	/// Cumulative sum of increments up to and including level: 1000, 4000, 10000, then 10000 more
	/// per level, so level 4 gives 30000.
	/// </summary>
	public int TargetExperience(int level)
	{
		int exp = 0;
		for(int i = 0; i <= level; i ++)
		{
			exp+= DeltaExperience(i);
		}

		return exp;
	}

	int DeltaExperience(int level)
	{
		switch (level) {
		case 0:
			return 1000;
		case 1:
			return 3000;
		case 2:
			return 6000;
		default:
			return 10000;
		}
	}

	public int Experience
	{
		get
		{
			return DORMEZOPlayerPrefsWrapperSc.GetValue("Experience", 0);
		}
		
		set
		{
			DORMEZOPlayerPrefsWrapperSc.SetValue("Experience", value);
		}
	}
	
}
