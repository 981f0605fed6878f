/*
 * Drives a three-step tutorial. Update tracks how long the same move direction has been held, and
 * each 1.2 s hold calls the current step's handler. That handler advances only if the held
 * direction matches its step: positive, then negative, then zero. The last step raises
 * OnTutorialEndEvent for GameMain.
 */
using UnityEngine;
using System;

public class TutorialManager : MonoBehaviour
{
	public TutorialPanel tutorialPanel;

	public event Action OnTutorialEndEvent;

	int _prevDir;
	float _timeHeld;

	Action _onHoldComplete;
	
	void Awake ()
	{

	}

	void Start ()
	{

	}

	public void StartTutorial()
	{
		ShowRightTutorial();
	}

	void ShowRightTutorial()
	{
		tutorialPanel.ShowStep(0);
		_onHoldComplete = OnRightHoldComplete;
	}

	void OnRightHoldComplete ()
	{
		if(_prevDir > 0)
		{
			ShowLeftTutorial();
		}
	}

	void ShowLeftTutorial()
	{
		tutorialPanel.ShowStep(1);
		_onHoldComplete = OnLeftHoldComplete;
	}

	void OnLeftHoldComplete ()
	{
		if(_prevDir < 0)
		{
			ShowMiddleTutorial();
		}
	}
	
	void ShowMiddleTutorial()
	{
		tutorialPanel.ShowStep(2);
		_onHoldComplete = OnMiddleHoldComplete;
	}
	
	void OnMiddleHoldComplete ()
	{
		if(_prevDir == 0)
		{
			EndTutorial();
		}
	}	

	void EndTutorial ()
	{
		// Clearing the handler stops any further hold callbacks.
		_onHoldComplete = null;
		Hide();
		if(OnTutorialEndEvent != null)
			OnTutorialEndEvent();
	}	

	public void Hide ()
	{
		tutorialPanel.Hide ();
	}

	void Update ()
	{
		int newDir = DORMEZOSingleton<GameInputManager>.Instance.GetMoveDir ();

		if(_prevDir == newDir)
		{
			_timeHeld += Time.deltaTime;
		}
		else
		{
			_timeHeld = 0;
		}

		// _prevDir still holds the direction that was held; the timer resets after each callback,
		// so holding the wrong direction retries every 1.2 s.
		if(_timeHeld >= 1.2f)
		{
			if(_onHoldComplete != null)
			{
				_onHoldComplete();
			}
			_timeHeld = 0;
		}

		_prevDir = newDir;
	}
}
