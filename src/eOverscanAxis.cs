using System;

/// <summary>
/// The axes to keep inside the overscan area.
/// </summary>
[Flags]
public enum eOverscanAxis
{
	None = 0,
	X = 1,
	Y = 2,
	Z = 4,
	XY = X | Y
}
