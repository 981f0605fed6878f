/*
 * Shows one tutorial step widget at a time and replays the panel's show tween on each step; all
 * steps start hidden.
 */
using UnityEngine;

public class TutorialPanel : MonoBehaviour
{
	UITweener _showAnim;

	public UIWidget[] steps;
	
	/// <summary>
	/// -1 means no step has been shown yet, so Hide does nothing.
	/// </summary>
	int _currentStep = -1;
	
	void Awake ()
	{
		_showAnim = GetComponent<UITweener> ();
	}

	void Start ()
	{
		_showAnim.enabled = false;
		for(int i = 0; i < steps.Length; i ++)
		{
			steps[i].gameObject.SetActive(false);
		}
	}

	public void ShowStep(int i)
	{
		// The previous step is hidden before the new index is stored.
		Hide ();
		
		_currentStep = i;
		steps [_currentStep].gameObject.SetActive (true);
		_showAnim.enabled = true;
		_showAnim.ResetToBeginning ();
		_showAnim.PlayForward ();
	}

	public void Hide ()
	{
		if(_currentStep == -1)
		{
			return;
		}
		steps [_currentStep].gameObject.SetActive (false);
	}
}
