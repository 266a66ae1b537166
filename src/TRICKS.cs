/*
 * Maps an input trick name to its scoring and display data. GetPoints builds a new TrickSpecs and
 * fills it from one switch case. Grab, flip and flat tricks use fixed point values. Grinds,
 * manuals and plants read their base points from the SkateboardGameplayDatabase singleton. Each
 * matched case also sets a localized name, a trick type and a special-trick id. After the switch,
 * spin points fall back to the base points, and then both values are scaled by the database's
 * global multiplier and rounded. Nothing is cached between calls.
 */
using UnityEngine;
using System.Collections.Generic;

public class TRICKS 
{	
	static private Dictionary<string, int> _trickTypeDictionary;

    /// <summary>
    /// A name that matches no case leaves the name, types and points at whatever a new TrickSpecs
    /// holds, with spin points and delay at zero. The fallback and scaling after the switch still
    /// run on those values.
    /// </summary>
    public static TrickSpecs GetPoints(string szTrickName)
    {
        TrickSpecs trickSpecs = new TrickSpecs();


        // Zero here marks spin points as unset, so the fallback after the switch copies the base
        // points. Only the no-grab air case sets its own spin value.
        trickSpecs.spinPoints = 0;
        // Delay stays zero unless a case sets it: 0.5 for the trick1GU and trick1GD entries, and
        // 0.33 for every trick3 entry.
        trickSpecs.delay = 0;
        
        switch (szTrickName)
        {
            // Case labels follow a group prefix plus an optional U, D, L or R suffix. In grab
            // group 1, each directional entry and the bare entry score 75.
            case "trick1U":
                trickSpecs.points = 75;

                trickSpecs.localizedName = Language.Get("tricks_rocket_air");
                trickSpecs.trickType = eTrickType.grab;
                trickSpecs.specialTrick = eSpecialTrick.rocket_air;
                break;

			case "trick1D":
                trickSpecs.points = 75;

                trickSpecs.localizedName = Language.Get("tricks_japan_air");
                trickSpecs.trickType = eTrickType.grab;
                trickSpecs.specialTrick = eSpecialTrick.japan_air;
                break;
			case "trick1L":
                trickSpecs.points = 75;

                trickSpecs.localizedName = Language.Get("tricks_judo_air");
                trickSpecs.trickType = eTrickType.grab;
                trickSpecs.specialTrick = eSpecialTrick.judo_air;
                break;
			case "trick1R":
                trickSpecs.points = 75;

                trickSpecs.localizedName = Language.Get("tricks_stalefish");
                trickSpecs.trickType = eTrickType.grab;
                trickSpecs.specialTrick = eSpecialTrick.stalefish;
                break;
			case "trick1":
                trickSpecs.points = 75;

                trickSpecs.localizedName = Language.Get("tricks_method_air");
                trickSpecs.trickType = eTrickType.grab;
                trickSpecs.specialTrick = eSpecialTrick.method_air;
                break;

            // The G variants of group 1 score more than the plain grabs, from 150 to 300, and only
            // the U and D variants add a delay.
            case "trick1GU":
                trickSpecs.delay = 0.5f;
                trickSpecs.points = 200;

                trickSpecs.localizedName = Language.Get("tricks_airwalk");
                trickSpecs.trickType = eTrickType.grab;
                trickSpecs.specialTrick = eSpecialTrick.airwalk;
                break;

            case "trick1GD":
                trickSpecs.delay = 0.5f;
                trickSpecs.points = 300;

                trickSpecs.localizedName = Language.Get("tricks_benihana");
                trickSpecs.trickType = eTrickType.grab;
                trickSpecs.specialTrick = eSpecialTrick.benihana;
                break;
            case "trick1GL":
                trickSpecs.points = 150;

                trickSpecs.localizedName = Language.Get("tricks_no_comply");
                trickSpecs.trickType = eTrickType.grab;
                trickSpecs.specialTrick = eSpecialTrick.no_comply;
                break;
            case "trick1GR":
                trickSpecs.points = 200;

                trickSpecs.localizedName = Language.Get("tricks_hand_flip");
                trickSpecs.trickType = eTrickType.grab;
                trickSpecs.specialTrick = eSpecialTrick.hand_flip;
                break;

            case "trick1G":
                trickSpecs.points = 150;

                trickSpecs.localizedName = Language.Get("tricks_boneless");
                trickSpecs.trickType = eTrickType.grab;
                trickSpecs.specialTrick = eSpecialTrick.boneless;
                break;

            // Grind base points are read from the database singleton on every call instead of
            // being fixed here, and the global multiplier below still applies on top of them.
            case "trick2U":
                trickSpecs.points = SkateboardGameplayDatabase.Instance.NoseGrindBasePoints;

                trickSpecs.localizedName = Language.Get("tricks_nose_grind");
                trickSpecs.trickType = eTrickType.grind;
                trickSpecs.specialTrick = eSpecialTrick.nose_grind;
                break;
            case "trick2D":
                trickSpecs.points = SkateboardGameplayDatabase.Instance.FiftyZeroGrindBasePoints;

                trickSpecs.localizedName = Language.Get("tricks_fifty_O_grind");
                trickSpecs.trickType = eTrickType.grind;
                trickSpecs.specialTrick = eSpecialTrick.fifty_O_grind;
                break;
            case "trick2L":
                trickSpecs.points = SkateboardGameplayDatabase.Instance.NoseSlideBasePoints;

                trickSpecs.localizedName = Language.Get("tricks_nose_slide");
                trickSpecs.trickType = eTrickType.grind;
                trickSpecs.specialTrick = eSpecialTrick.nose_slide;
                break;
            case "trick2R":
                trickSpecs.points = SkateboardGameplayDatabase.Instance.TailSlideBasePoints;

                trickSpecs.localizedName = Language.Get("tricks_tail_slide");
                trickSpecs.trickType = eTrickType.grind;
                trickSpecs.specialTrick = eSpecialTrick.tail_slide;
                break;
            case "trick2":
                trickSpecs.points = SkateboardGameplayDatabase.Instance.FiftyFiftyGrindBasePoints;

                trickSpecs.localizedName = Language.Get("tricks_fifty_fifty_grind");
                trickSpecs.trickType = eTrickType.grind;
                trickSpecs.specialTrick = eSpecialTrick.fifty_fifty_grind;
                break;
            // Every group 3 entry carries the same 0.33 delay and scores between 250 and 350.
            case "trick3U":
                trickSpecs.delay = 0.33f;
                trickSpecs.points = 300;

                trickSpecs.localizedName = Language.Get("tricks_nollie_kickflip");
                trickSpecs.trickType = eTrickType.trick;
                trickSpecs.specialTrick = eSpecialTrick.nollie_kickflip;
                break;
            case "trick3D":
                trickSpecs.delay = 0.33f;
                trickSpecs.points = 350;

                trickSpecs.localizedName = Language.Get("tricks_impossible");
                trickSpecs.trickType = eTrickType.trick;
                trickSpecs.specialTrick = eSpecialTrick.impossible;
                break;
            case "trick3L":
                trickSpecs.delay = 0.33f;
                trickSpecs.points = 250;

                trickSpecs.localizedName = Language.Get("tricks_heelflip");
                trickSpecs.trickType = eTrickType.trick;
                trickSpecs.specialTrick = eSpecialTrick.heelflip;
                break;
            case "trick3R":
                trickSpecs.delay = 0.33f;
                trickSpecs.points = 300;

                trickSpecs.localizedName = Language.Get("tricks_nollie_heelflip");
                trickSpecs.trickType = eTrickType.trick;
                trickSpecs.specialTrick = eSpecialTrick.nollie_heelflip;
                break;
            case "trick3":
                trickSpecs.delay = 0.33f;
                trickSpecs.points = 250;

                trickSpecs.localizedName = Language.Get("tricks_kickflip");
                trickSpecs.trickType = eTrickType.trick;
                trickSpecs.specialTrick = eSpecialTrick.kickflip;
                break;
            // This entry scores zero base points but sets 50 spin points, so the fallback after
            // the switch leaves its spin value alone. With a multiplier of 1.5, points stay 0 and
            // spin points become 75.
            case "idleair":

                trickSpecs.points = 0;
                trickSpecs.spinPoints = 50;

                trickSpecs.localizedName = Language.Get("tricks_nograb_air");
                trickSpecs.trickType = eTrickType.trick;
                trickSpecs.specialTrick = eSpecialTrick.none;
                break;

			// Group 4 scores 150 for D, 50 for U, and 100 for both L and R.
			case "trick4D": 
	            	
				trickSpecs.points = 150;

            	trickSpecs.localizedName = Language.Get("tricks_nollie");
            	trickSpecs.trickType = eTrickType.trick;
				trickSpecs.specialTrick = eSpecialTrick.nollie;
				break;
				
            case "trick4U": 
            	
            	trickSpecs.points = 50;

            	trickSpecs.localizedName = Language.Get("tricks_ollie");
            	trickSpecs.trickType = eTrickType.trick;
				trickSpecs.specialTrick = eSpecialTrick.ollie;
            	break;

            // L and R fall through to one body, so both directions produce identical specs.
            case "trick4L":
            case "trick4R":
            	
            	trickSpecs.points = 100;

            	trickSpecs.localizedName = Language.Get("tricks_shuvitingame");
            	trickSpecs.trickType = eTrickType.trick;
				trickSpecs.specialTrick = eSpecialTrick.shuvitingame;
            	break;

            // The bare "ollie" name yields the same values as trick4U, so callers may use either
            // name for that trick.
            case "ollie":
            	trickSpecs.points = 50;

            	trickSpecs.localizedName = Language.Get("tricks_ollie");
            	trickSpecs.trickType = eTrickType.trick;
            	trickSpecs.specialTrick = eSpecialTrick.ollie;
            	break;

            // Group B reads every base value from the database. U and D map to the manual type,
            // and L and R map to the plant type.
            case "trickBU":
            	trickSpecs.points = SkateboardGameplayDatabase.Instance.NoseManualBasePoints;

            	trickSpecs.localizedName = Language.Get("tricks_nose_manual");
            	trickSpecs.trickType = eTrickType.manual;
            	trickSpecs.specialTrick = eSpecialTrick.nose_manual;
            	break; 
				
            case "trickBD":
            	trickSpecs.points = SkateboardGameplayDatabase.Instance.ManualBasePoints;

            	trickSpecs.localizedName = Language.Get("tricks_manual");
            	trickSpecs.trickType = eTrickType.manual;
            	trickSpecs.specialTrick = eSpecialTrick.manual;
            	break;

            case "trickBL":
            	trickSpecs.points = SkateboardGameplayDatabase.Instance.EggPlantBasePoints;

            	trickSpecs.localizedName = Language.Get("tricks_egg_plant");
            	trickSpecs.trickType = eTrickType.plant;
            	trickSpecs.specialTrick = eSpecialTrick.egg_plant;
            	break;

            case "trickBR":
            	trickSpecs.points = SkateboardGameplayDatabase.Instance.HandPlantBasePoints;

            	trickSpecs.localizedName = Language.Get("tricks_hand_plant");
            	trickSpecs.trickType = eTrickType.plant;
            	trickSpecs.specialTrick = eSpecialTrick.hand_plant;
            	break;
        }

        // Every case except the no-grab air leaves spin points at zero, so here spin points copy
        // the base points before scaling. For example, trick3D gives 350 for both.
        if (trickSpecs.spinPoints == 0)
        {
            trickSpecs.spinPoints = trickSpecs.points;
        }



        // Scaling happens after the fallback, so spin points get the same multiplier as points.
        // RoundToInt returns the even neighbour on exact halves, so 75 times 1.5 is 112.5 and
        // becomes 112, while 250 times 1.5 is 375.
        trickSpecs.points = Mathf.RoundToInt(trickSpecs.points * SkateboardGameplayDatabase.Instance.GlobalBaseScoreMultiplier);
        trickSpecs.spinPoints = Mathf.RoundToInt(trickSpecs.spinPoints * SkateboardGameplayDatabase.Instance.GlobalBaseScoreMultiplier);


        return trickSpecs;
    }
}
