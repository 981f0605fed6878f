/// <summary>
/// A shop item and whether the player has it selected.
/// </summary>
public class PlayerComponentProt
{
	public string componentId;
	public bool isSelected;
}
