/*
 * Tweens local x to its mirrored value over 3 s, shaped by curve, repeating forever.
 */
using UnityEngine;

public class SideMovingCurveObstacle : MonoBehaviour 
{
	public AnimationCurve curve;

	void Start ()
	{
		LeanTween.moveLocalX(gameObject, -1 * gameObject.transform.localPosition.x, 3).setEase(curve).setRepeat(-1);
	}
}
