/*
 * Completes a level objective when a trick reported through TrickCheck passes every configured
 * filter: special trick, hold length, spin count and trick type, plus a required number of
 * qualifying repetitions. On success it unlocks the objective, builds a localized description and
 * passes it to TrickCompleted, then queues the objective as pending. ObjectiveDescriptionBuilder
 * picks one of five localized templates from which filters are set, and the same text serves the
 * objective list.
 */
using UnityEngine;

public class SkateboardObjectiveTrick : SkateboardObjective
{
    [SerializeField]
    private eTrickType trickType = eTrickType.none;
    public bool isGrind;
    public bool isManual;
    public bool isPlant;
    public bool isGrab;
    [SerializeField]
    private eSpecialTrick specialTrick = eSpecialTrick.none;
    /// <summary>
    /// Cached result of ObjectiveDescriptionBuilder; it is rebuilt on each call rather than set
    /// once.
    /// </summary>
    private string description = string.Empty;

    [SerializeField]
    [Range(0f, 8.0f)]
    [Tooltip("How many 180s we need to complete objective")]
    private int halfSpinCount;
    [Tooltip("How many times we need to perform the same trick to complete the objective")]
    [Range(1.0f, 10.0f)]
    [SerializeField]
    private int trickCompletions;
    [Tooltip("How long the grind, grab, or plant has to be to complete the objective")]
    [Range(0.0f, 60.0f)]
    [SerializeField]
    private float holdLength;

    bool isComplete = false;
    /// <summary>
    /// Counts only tricks that passed every earlier filter, because the increment sits after all of
    /// them.
    /// </summary>
    int trickCount;

    bool isTrick;

    public eTrickType TrickType { get { return trickType; } }
    public eSpecialTrick SpecialTrick { get { return specialTrick; } }

    protected override void OnEnable()
    {
        SkateboardObjectiveManager.TrickCheck += OnTrickCheck;
    }

    protected override void OnDisable()
    {
        SkateboardObjectiveManager.TrickCheck -= OnTrickCheck;
    }

    void OnTrickCheck(SkatingScoreHandler.SkatingTrick aTrick)
    {
        if (!isComplete)
        {
            // eSpecialTrick.none means any special trick is accepted.
            if (specialTrick != eSpecialTrick.none && specialTrick != aTrick.SpecialTrick)
                return;
            if (holdLength > 0)
            {
                // For plants BalanceDistance is compared directly; otherwise it is divided by 10
                // first. Example: holdLength 3 with BalanceDistance 25 on a grind gives 2.5 < 3,
                // so the trick is rejected.
                if (holdLength > (aTrick.BalanceDistance / (isPlant ? 1.0f : 10.0f)))
                    return;
            }
            if (halfSpinCount > 0)
            {
                // Compares half-turns: halfSpinCount 2 (a 360) needs TrickSpins.Data of at least
                // 2.
                if (halfSpinCount > aTrick.TrickSpins.Data)
                    return;
            }
            // eTrickType.none matches any trick type.
            if (trickType != aTrick.TrickType && trickType != eTrickType.none)
                return;
            if (trickCompletions > 0)
            {
                // Post-increment compares first, then counts. With trickCompletions 3: the first
                // pass is 2 > 0 (count becomes 1), the second 2 > 1 (count 2), the third 2 > 2 is
                // false, so it completes. A value of 1 completes on the first qualifying trick.
                if (trickCompletions - 1 > trickCount++)
                    return;
            }

            isComplete = true;
            currentProfile.UnlockObjective(levelIndex, objectiveIndex);

            // Built before raising TrickCompleted so listeners receive the current text.
            ObjectiveDescriptionBuilder();

            if (SkateboardObjectiveManager.TrickCompleted != null)
                SkateboardObjectiveManager.TrickCompleted(description);

            AddPendingObjective();
        }
    }

    /// <summary>
    /// Both parameters are ignored; the text comes entirely from this object's serialized settings.
    /// </summary>
    public override string ObjectiveDescription(string aLocalizedText, int aLevelIndex)
    {
        ObjectiveDescriptionBuilder();
        return description;
    }

    /// <summary>
    /// Branches in priority order: repeated special trick with a spin or hold requirement, then any
    /// spin requirement, then repeated tricks, then hold length, and finally the plain
    /// special-trick text.
    /// </summary>
    void ObjectiveDescriptionBuilder()
    {
        if (trickCompletions > 1 && specialTrick != eSpecialTrick.none && (halfSpinCount > 0 || holdLength > 0))
        {
            // The amount is holdLength for grinds, manuals and plants, otherwise degrees
            // (halfSpinCount 2 shows 360). The unit is "FT" for grinds and manuals, "s" for
            // plants, and empty otherwise.
            description = string.Format(Language.Get("global_objective_multi_complex_trick"), trickCompletions.ToString("N0", Language.GetCultureForCurrentLanguage()), (isGrind || isManual || isPlant) ? holdLength.ToString("N0", Language.GetCultureForCurrentLanguage()) : (halfSpinCount * 180).ToString("N0", Language.GetCultureForCurrentLanguage()), (isGrind || isManual) ? "FT" : isPlant ? "s" : string.Empty, Language.Get("tricks_" + specialTrick.ToString()));
        }
        else if (halfSpinCount > 0)
        {
            string spinText = Language.Get("tutorial_skaterattributes_spin_title");
            if (specialTrick != eSpecialTrick.none)
                spinText = Language.Get("tricks_" + specialTrick.ToString());
            description = string.Format(Language.Get("global_objective_spin_trick"), (halfSpinCount * 180).ToString("N0", Language.GetCultureForCurrentLanguage()), spinText);
        }
        else if (trickCompletions > 1)
        {
            string tricks = Language.Get("tricks_" + specialTrick.ToString());
            if (specialTrick == eSpecialTrick.none)
                tricks = trickType.ToString().ToUpper() + "S";
            description = string.Format(Language.Get("global_objective_multi_tricks"), trickCompletions.ToString("N0", Language.GetCultureForCurrentLanguage()), tricks);
        }
        else if (holdLength > 0)
        {
            // The unit is seconds for grabs and plants and "FT" for everything else, matching how
            // the hold is measured in OnTrickCheck.
            description = string.Format(Language.Get("global_objective_balance_trick"), holdLength.ToString("N0", Language.GetCultureForCurrentLanguage()), (isGrab || isPlant) ? "s" : "FT", Language.Get("tricks_" + specialTrick.ToString()));
        }
        else
            description = string.Format(Language.Get("global_objective_special_trick"), Language.Get("tricks_" + specialTrick.ToString()));
    }

}
