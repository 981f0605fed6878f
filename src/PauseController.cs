/*
 * Pauses the game through Time.timeScale: 0 when shown, 1 when hidden or destroyed.
 */
using UnityEngine;

public class PauseController : ShowableWindow 
{
	public override void Show()
	{
		Time.timeScale = 0;
	}
	public override void Hide()
	{
		Time.timeScale = 1;
	}

	public bool IsPaused {get {return Time.timeScale == 0;}}

	void OnDestroy()
	{
		Time.timeScale = 1;
	}
}
