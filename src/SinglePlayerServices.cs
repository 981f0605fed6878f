/*
 * Static bridge to the social service: sends the final score to a leaderboard and reports full
 * achievement progress at levels 1, 3, 8, 14 and 19.
 */
using UnityEngine;

public class SinglePlayerServices 
{
	public static void SetPlayerScore(int score)
	{
		DORMEZOSingleton<DORMEZOSocial>.Instance.SetPlayerScore("YOUR_LEADERBOARD_ID", score);
	}

	/// <summary>
	/// lvl is zero-based as passed from GameMain, so case 1 is the level displayed as 2; other
	/// levels report nothing.
	/// </summary>
	public static void HandleLevelUp(int lvl)
	{
		switch (lvl)
		{
		case 1:
			DORMEZOSingleton<DORMEZOSocial>.Instance.ReportProgress("YOUR_ACHIEVEMENT_ID_1", 100);
			break;
		case 3:
			DORMEZOSingleton<DORMEZOSocial>.Instance.ReportProgress("YOUR_ACHIEVEMENT_ID_2", 100);
			break;
		case 8:
			DORMEZOSingleton<DORMEZOSocial>.Instance.ReportProgress("YOUR_ACHIEVEMENT_ID_3", 100);
			break;
		case 14:
			DORMEZOSingleton<DORMEZOSocial>.Instance.ReportProgress("YOUR_ACHIEVEMENT_ID_4", 100);
			break;
		case 19:
			DORMEZOSingleton<DORMEZOSocial>.Instance.ReportProgress("YOUR_ACHIEVEMENT_ID_5", 100);
			break;
		default:
			break;
		}
	}
}
