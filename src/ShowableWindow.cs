using UnityEngine;

// A panel that EventManager.ShowGamePanel brings up by its type.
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
