// The player's saved shop choices; the music track is m01 unless another was chosen.
public class ShopSettings
{
	public static PlayerComponentProt GetComponentState(string componentId)
	{
		PlayerComponentProt state = new PlayerComponentProt();
		state.componentId = componentId;
		state.isSelected = DORMEZOPlayerPrefsWrapperSc.GetValue("SelectedMusic", "m01") == componentId;
		return state;
	}
}
