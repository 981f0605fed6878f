/*
 * Starts at a random z angle from 180 to 359 degrees and spins 45 degrees per second.
 */
using System;
using UnityEngine;

public class SpinnigObstacle : MonoBehaviour 
{
	void Start () 
	{
		transform.Rotate(new Vector3(0,0, UnityEngine.Random.Range(180, 360)));
	}

	void Update () 
	{
		transform.Rotate(new Vector3(0,0,45) * Time.deltaTime);
	}
}
