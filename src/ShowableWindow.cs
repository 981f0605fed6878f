using UnityEngine;

/// <summary>
/// A panel that EventManager.ShowGamePanel brings up by its type.
/// </summary>
public class ShowableWindow : MonoBehaviour
{
	public GamePanelType panelType;

	void Awake()
	{
		EventManager.AddPanel(this);
	}

	public virtual void Show()
	{
		gameObject.SetActive(true);
	}

	public virtual void Hide()
	{
		gameObject.SetActive(false);
	}
}
