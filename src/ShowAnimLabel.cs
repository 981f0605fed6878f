using UnityEngine;

// A label that shows its text with its tween and hides again once the tween is over.
public class ShowAnimLabel : MonoBehaviour
{
	UILabel _label;
	UITweener _showAnim;

	void Awake()
	{
		_label = GetComponent<UILabel>();
		_showAnim = GetComponent<UITweener>();
	}

	public void Show(string text)
	{
		gameObject.SetActive(true);
		_label.text = text;
		_showAnim.ResetToBeginning();
		_showAnim.PlayForward();
		CancelInvoke("Hide");
		Invoke("Hide", _showAnim.duration);
	}

	void Hide()
	{
		gameObject.SetActive(false);
	}
}
