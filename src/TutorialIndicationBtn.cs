/*
 * Shows a hint indicator after 2 s without a press; each press hides it and restarts the wait.
 */
using UnityEngine;

public class TutorialIndicationBtn : MonoBehaviour
{

	public GameObject indicator;
	void Start ()
	{
		StartWait();
	}

	void StartWait ()
	{
		// Cancelling first keeps only one timer pending.
		CancelInvoke("ShowIndicator");
		indicator.SetActive(false);
		Invoke("ShowIndicator", 2);
	}

	void ShowIndicator()
	{
		indicator.SetActive(true);
	}

	void OnPress(bool isPressed)
	{
		if(isPressed)
		{
			StartWait();
		}
	}
}
