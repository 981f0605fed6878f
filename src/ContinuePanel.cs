/// <summary>
/// Offered after a death while continues are left.
/// </summary>
public class ContinuePanel : ShowableWindow
{
	/// <summary>
	/// The continue button.
	/// </summary>
	public void OnContinue()
	{
		Hide();
		EventManager.GameContinue();
	}
}
