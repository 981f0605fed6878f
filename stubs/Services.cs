// Plain stand-ins for the ads banner, leaderboard, achievements and Facebook: they keep and log what they are asked.
using System.Collections.Generic;
using UnityEngine;

public class DORMEZOAdsManagerSc
{
	public static bool isBannerShown;

	public static void ShowBanner() => Debug.Log("banner shown " + (isBannerShown = true));
	public static void HideBanner() => Debug.Log("banner shown " + (isBannerShown = false));
}

public class DORMEZOSocial : MonoBehaviour
{
	public readonly List<string> reported = new();

	public void SetPlayerScore(string leaderboardId, long score) => Report("leaderboard " + leaderboardId + " " + score);
	public void ReportProgress(string achievementId, double progress) => Report("achievement " + achievementId + " " + progress);

	void Report(string what)
	{
		reported.Add(what);
		Debug.Log(what);
	}
}

public class FBIntegrationMngr : MonoBehaviour
{
	public int submittedScores;

	public void SubmitScore() => Debug.Log("facebook scores submitted: " + ++submittedScores);
}
