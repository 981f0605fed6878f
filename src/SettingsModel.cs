using UnityEngine;

/// <summary>
/// The player's saved sound and vibration settings.
/// </summary>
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
