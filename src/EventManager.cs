using System;
using System.Collections.Generic;

// Game-wide events, and the panels that can be asked for by type.
public class EventManager
{
	public static event Action OnGameContinue;
	public static event Action OnGameEnd;

	static Dictionary<GamePanelType, ShowableWindow> _panels = new Dictionary<GamePanelType, ShowableWindow>();

	// Each scene's panel takes the place of the last scene's one of the same type.
	public static void AddPanel(ShowableWindow panel)
	{
		_panels[panel.panelType] = panel;
	}

	public static void ShowGamePanel(GamePanelType type)
	{
		ShowableWindow panel;
		if(_panels.TryGetValue(type, out panel) && panel != null)
		{
			panel.Show();
		}
	}

	public static void GameContinue()
	{
		if(OnGameContinue != null)
			OnGameContinue();
	}

	public static void GameEnd()
	{
		if(OnGameEnd != null)
			OnGameEnd();
	}
}
