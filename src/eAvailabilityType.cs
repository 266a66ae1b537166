using System;

/// <summary>
/// The app editions an item is available in; test it with a bitwise AND.
/// </summary>
[Flags]
public enum eAvailabilityType
{
	LITE = 1,
	FULL = 2
}
