// A shop item and whether the player has it selected.
public class PlayerComponentProt
{
	public string componentId;
	public bool isSelected;
}
