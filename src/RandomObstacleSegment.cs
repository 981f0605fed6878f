/*
 * At start, disables each listed obstacle independently, with chance as a percentage: a chance of
 * 30 removes each one 30% of the time.
 */
using System;
using UnityEngine;

public class RandomObstacleSegment : MonoBehaviour 
{
	public GameObject[] obstacles;
	public int chance;

	void Start () 
	{
		for(int i = 0; i < obstacles.Length; i ++)
		{
			if(UnityEngine.Random.Range(0, 100) < chance)
			{
				obstacles[i].SetActive(false);
			}
		}
	}
}
