/// <summary>
/// The named tricks of TRICKS.GetPoints; none is a trick without a name (and, in an objective, any trick).
/// </summary>
public enum eSpecialTrick
{
	none,
	rocket_air,
	japan_air,
	judo_air,
	stalefish,
	method_air,
	airwalk,
	benihana,
	no_comply,
	hand_flip,
	boneless,
	nose_grind,
	fifty_O_grind,
	nose_slide,
	tail_slide,
	fifty_fifty_grind,
	nollie_kickflip,
	impossible,
	heelflip,
	nollie_heelflip,
	kickflip,
	nollie,
	ollie,
	shuvitingame,
	nose_manual,
	manual,
	egg_plant,
	hand_plant
}
