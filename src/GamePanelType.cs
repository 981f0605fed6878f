/// <summary>
/// Keys EventManager's panel table; each ShowableWindow registers under one.
/// </summary>
public enum GamePanelType
{
	GameEnd,
	ContinueGame,
	Pause
}
