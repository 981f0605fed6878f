using UnityEngine;

// Shown when no continues are left: the score and the best score. Its home button calls GameMain.OnHome.
public class GameEndPanel : ShowableWindow
{
	public UILabel scoreLabel;
	public UILabel bestLabel;

	public override void Show()
	{
		base.Show();
		scoreLabel.text = DORMEZOSingleton<SinglePlayerModel>.Instance.Score.ToString();
		bestLabel.text = DORMEZOSingleton<SinglePlayerModel>.Instance.HighScore.ToString();
	}
}
