/// <summary>
/// Pickup kinds. BOARD is 0, then SHOE, TRUCK and WHEEL as 1 to 3.
/// </summary>
public enum ePickupType
{
	BOARD,
	SHOE,
	TRUCK,
	WHEEL
}
