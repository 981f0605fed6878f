// The popup over the player; hiding at the end of its animation gives it back to the pool.
public class PlayerShadowOSF : ShowAnimLabel
{
	public void DoAnim(string text)
	{
		Show(text);
	}
}
