/*
 * Steps a cursor a given distance along a polyline, carries leftover distance across corners, and
 * reports the direction of the last step; AddPicksImp uses it to space pickups.
 */
using UnityEngine;

public class MoveOnPoints 
{
	Vector3[] _points;

	bool _isEnd;

	int _index;

	Vector3 _currentPos;
	Vector3 _fromPos;

	public MoveOnPoints(Vector3[] points)
	{
		_points = points;
		// Starts at the first point and aims at index 1.
		_currentPos = _points[_index];
		_index++;

	}

	public Vector3 Move(float step)
	{
		if(_isEnd)
		{
			return _points[_points.Length-1];
		}
		_fromPos = _currentPos;
		do
		{
			Vector3 targetPos = _points[_index];
			float dist = Vector3.Distance(_currentPos, targetPos);
			
			_currentPos = Vector3.MoveTowards(_currentPos, targetPos, step);
			// If the step overshoots the corner, the cursor moves on: a step of 1 with 0.4 left to
			// the corner carries 0.6 into the next segment.
			if(dist < step)
			{
				_index ++;
				if(_index == _points.Length)
				{
					_isEnd = true;
					return _points[_points.Length-1];
				}
				step -= dist;
			}
			else
			{
				step = 0;
			}

		}while(step > 0);

		return _currentPos;
	}

	public bool IsEnd {get{return _isEnd;}}
	public Vector3 Dir
	{
		get
		{
			Vector3 val = _currentPos - _fromPos;
			val.z = 0;
			return val.normalized;
		}
	}
}
