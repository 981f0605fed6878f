// Offered after a death while continues are left.
public class ContinuePanel : ShowableWindow
{
	public void OnContinue()
	{
		Hide();
		EventManager.GameContinue();
	}
}
