using UnityEngine;

// The player's saved sound and vibration settings.
public class SettingsModel : MonoBehaviour
{
	public bool IsMute
	{
		get
		{
			return DORMEZOPlayerPrefsWrapperSc.GetValue("IsMute", false);
		}
	}

	public bool IsVibrate
	{
		get
		{
			return DORMEZOPlayerPrefsWrapperSc.GetValue("IsVibrate", true);
		}
	}
}
