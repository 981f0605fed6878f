// Replacement for the NGUI widgets the scripts use: a label's text and a tween's progress. Nothing is drawn.
using UnityEngine;

public class UIWidget : MonoBehaviour
{
}

public class UILabel : UIWidget
{
	public string text = "";
}

public class UISlider : MonoBehaviour
{
}

public class UITweener : MonoBehaviour
{
	public float duration = 1, tweenFactor;

	public void ResetToBeginning() => tweenFactor = 0;
	public void PlayForward() => enabled = true;
	void Update() => enabled = (tweenFactor = Mathf.Clamp01(tweenFactor + Time.deltaTime / duration)) < 1;
}
