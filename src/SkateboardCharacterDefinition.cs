/*
 * Holds serialized settings for one playable character: prefab, outfits, shoe type, localization
 * keys, unlock type and price, plus two sets of stats. Each stat property returns either the base
 * stats or the game-complete stats, as chosen by UseCompleteStats. The Raw properties always
 * return the base set. Upgrade steps work the same way, except that the game-complete steps are
 * appended to the base steps rather than replacing them.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
[Serializable]
public class SkateboardCharacterDefinition
{
    #region Character Definition
    [Header("General")]
    [SerializeField]
    private string                                          name                            = string.Empty;

    [SerializeField]
    private GameObject                                      characterPrefab                 = null;

    [SerializeField]
    private List<SkateboardOutfitDefinition>                outfitDefinitions               = new List<SkateboardOutfitDefinition>();

    [Header("Outfits")]
    [SerializeField]
    private eShoeType                                       wearableShoeType                = eShoeType.None;

    [Header("Localization")]
    [SerializeField]
    private string                                          characterTitleLocalizationKey   = string.Empty;

    [SerializeField]
    private string                                          leaderboardLocalizationKey      = string.Empty;

    [SerializeField]
    private string                                          characterDescLocalizationKey    = string.Empty;



    [Header("Stats")]
    [SerializeField]
    [Space(10.0f)]
    private SkateboardStatDefinition                        speedStats                      = null;

    [SerializeField]
    private SkateboardStatDefinition                        balanceStats                    = null;

    [SerializeField]
    private SkateboardStatDefinition                        ollieStats                      = null;

    [SerializeField]
    private SkateboardStatDefinition                        spinStats                       = null;
    
    [SerializeField]
    private List<SkateboardUpgradeStepDefinition>           upgradeSteps                    = new List<SkateboardUpgradeStepDefinition>();

    /// <summary>
    /// Only when this flag is set are the game-complete fields below used, and then only under the
    /// further conditions in UseCompleteStats.
    /// </summary>
    [Header("Game Complete Stats")]
    [SerializeField]
    private bool                                            hasGameCompleteStats            = false;

    [SerializeField]
    private SkateboardStatDefinition                        gameCompleteSpeedStats          = null;

    [SerializeField]
    private SkateboardStatDefinition                        gameCompleteBalanceStats        = null;

    [SerializeField]
    private SkateboardStatDefinition                        gameCompleteOllieStats          = null;

    [SerializeField]
    private SkateboardStatDefinition                        gameCompleteSpinStats           = null;

    [SerializeField]                                        
    private List<SkateboardUpgradeStepDefinition>           gameCompleteUpgradeSteps        = new List<SkateboardUpgradeStepDefinition>();

    [Header("Unlock Properties")]
    [SerializeField, EnumFlags]
    private eUnlockType                                     unlockType                      = eUnlockType.FREE;

    [SerializeField]
    private int                                             price                           = 0;
    #endregion


    #region Properties
    public string Name
    {
        get { return name; }
    }
    public GameObject CharacterPrefab
    {
        get { return characterPrefab; }
    }
    public eShoeType WearableShoeType
    {
        get { return wearableShoeType; }
    }
    public List<SkateboardOutfitDefinition> OutfitDefinitions
    {
        get { return outfitDefinitions; }
    }
    public string CharacterTitleLocalizationKey
    {
        get { return characterTitleLocalizationKey; }
    }
    public string LeaderboardLocalizationKey
    {
        get { return leaderboardLocalizationKey; }
    }
    public string CharacterDescLocalizationKey
    {
        get { return characterDescLocalizationKey; }
    }
    public SkateboardStatDefinition SpeedStats
    {
        // The same switch applies to balance, ollie and spin below; use the Raw properties to read
        // base values whatever the player's progress.
        get { return this.UseCompleteStats() ? this.gameCompleteSpeedStats : this.speedStats; }
    }
    public SkateboardStatDefinition RawSpeedStats
    {
        get { return this.speedStats; }
    }
    public SkateboardStatDefinition BalanceStats
    {
        get { return this.UseCompleteStats() ? this.gameCompleteBalanceStats : this.balanceStats; }
    }
    public SkateboardStatDefinition RawBalanceStats
    {
        get { return this.balanceStats; }
    }
    public SkateboardStatDefinition OllieStats
    {
        get { return this.UseCompleteStats() ? this.gameCompleteOllieStats : this.ollieStats; }
    }
    public SkateboardStatDefinition RawOllieStats
    {
        get { return this.ollieStats; }
    }
    public SkateboardStatDefinition SpinStats
    {
        get { return this.UseCompleteStats() ? this.gameCompleteSpinStats : this.spinStats; }
    }
    public SkateboardStatDefinition RawSpinStats
    {
        get { return this.spinStats; }
    }
    public List<SkateboardUpgradeStepDefinition> UpgradeSteps
    {
        get 
		{ 
			// When complete stats apply, the result is a new list, for example 3 base steps
			// followed by 2 complete steps for 5 in all. Changes to it are not stored, whereas the
			// base case returns the stored list itself.
			if (this.UseCompleteStats())
			{
				List<SkateboardUpgradeStepDefinition> definition = new List<SkateboardUpgradeStepDefinition>(this.upgradeSteps);
				definition.AddRange(this.gameCompleteUpgradeSteps);
				return definition;
			}

			return this.upgradeSteps; 
		}
    }
    public List<SkateboardUpgradeStepDefinition> RawUpgradeSteps
    {
        get
        {
            return this.upgradeSteps;
        }
    }
    public bool HasGameCompleteStats
    {
        get { return this.hasGameCompleteStats; }
    }
    public List<SkateboardUpgradeStepDefinition> GameCompleteUpgradeSteps
    {
        get { return this.gameCompleteUpgradeSteps; }
    }
    public eUnlockType UnlockType
    {
        get
        {
            return unlockType;
        }
    }
    public int Price
    {
        get
        {
            return price;
        }
    }
    #endregion


    /// <summary>
    /// Outside play mode this is false before the profile manager is asked, so editor code reading
    /// the stat properties sees base stats without needing a profile.
    /// </summary>
    public bool UseCompleteStats()
    {
        return Application.isPlaying && this.hasGameCompleteStats && SkateboardPlayerProfileManager.Instance.CanUseCompleteStats();
    }
}
