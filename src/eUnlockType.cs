using System;

/// <summary>
/// How an item is unlocked; test it with a bitwise AND.
/// </summary>
[Flags]
public enum eUnlockType
{
	FREE = 1,
	CONDITIONAL = 2,
	PICKUP = 4
}
