/*
 * Swings local x between its start and its mirrored value, 3 s each way, with cubic easing,
 * forever.
 */
using UnityEngine;

public class SideMovingObstacle : MonoBehaviour
{
	void Start () 
	{
		LeanTween.moveLocalX(gameObject, -1 * gameObject.transform.localPosition.x, 3).setLoopPingPong().setEase(LeanTweenType.easeInOutCubic);
	}
}
