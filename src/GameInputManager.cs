using UnityEngine;

// The one-touch input: which half of the screen is held, and when a touch starts.
public class GameInputManager : MonoBehaviour
{
	// 1 while the right half of the screen is touched, -1 for the left half, 0 for none.
	public int GetMoveDir()
	{
		if(!Input.GetMouseButton(0))
		{
			return 0;
		}
		return Input.mousePosition.x > Screen.width / 2 ? 1 : -1;
	}

	public bool IsAnyInput()
	{
		return Input.GetMouseButtonDown(0);
	}
}
