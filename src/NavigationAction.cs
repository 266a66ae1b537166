/// <summary>
/// What a controller does to a UI item when the navigation moves onto or off it.
/// </summary>
public enum NavigationAction
{
	HighLightItem,
	SelectItem
}
