using System;

/// <summary>
/// One bit per GameMode: bit 1 &lt;&lt; n stands for the mode of value n (SkatePartyLetterManager).
/// Party letters are in Career and FreeSkate, the modes with party-letter EXP tables; Rogue has no
/// mode of its own here and shares Career's bit.
/// </summary>
[Flags]
public enum GameModeBits
{
	EasyMode = 1 << (int)GameMode.Career,
	MediumMode = 1 << (int)GameMode.FreeSkate,
	Rogue = 1 << (int)GameMode.Career
}
