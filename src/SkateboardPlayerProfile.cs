/*
 * Holds one player's persistent profile and exposes it through properties and methods that read
 * and write a single SkateboardPlayerProfileData object, which is serialized to XML for local and
 * cloud saves. Progress entries for characters, outfits, shoes, boards, trucks, wheels, levels,
 * pickups and objectives are found by definition name and created on first lookup, so even queries
 * can grow the save data. Unlock methods set those entries, cascade into matching pickups,
 * find-all-pickups objectives and the conditional next level, and raise static callbacks. Create
 * or Load builds the instance, changes happen in memory, and Save stamps play time and a GUID
 * before writing through ObscuredPrefs and optionally uploading.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.Globalization;
using CodeStage.AntiCheat.ObscuredTypes;
using RRPlugin;
using RRMediation;

#region Main Class

/// <summary>
/// Instances come only from Create or Load because the constructor is private; all saved state
/// lives in the data object, and this class adds the rules around it.
/// </summary>
public class SkateboardPlayerProfile
{
    #region Fields
    
    /// <summary>
    /// Starting value for both profileEXP and profileTotalEXP in new profile data; a loaded save
    /// keeps whatever values it stored.
    /// </summary>
    private const long DEFAULT_EXP = 1500;
    
    /// <summary>
    /// Raised by the SoundLevel setter after the new level is stored, so handlers that read
    /// SoundLevel already see the new value.
    /// </summary>
    public static event System.Action OnVolumeChangeSFX;
    /// <summary>
    /// Raised the same way by the MusicLevel setter, after the new music level is stored.
    /// </summary>
    public static event System.Action OnVolumeChangeMusic;
    /// <summary>
    /// A plain static delegate field, so any code may assign or invoke it; UnlockLevel invokes it
    /// only when a level really becomes unlocked, not when it is only marked pending.
    /// </summary>
    public static System.Action OnLevelUnlock;
    /// <summary>
    /// Invoked by UnlockObjective under the same rule: only on a real unlock, never for a pending
    /// one or for an objective that was already unlocked.
    /// </summary>
    public static System.Action OnObjectiveUnlock;

    /// <summary>
    /// The live save state behind every property; ResetProfile and OverrideSaveData replace the
    /// whole object, so a reference obtained from Data before either call no longer reflects the
    /// profile.
    /// </summary>
    private SkateboardPlayerProfileData data;
    // When play time was last counted; not saved, so the time the game is closed is not counted.
    private DateTime m_playTimeCounted = DateTime.Now;
    #endregion


    #region Constructors

    /// <summary>
    /// Private so callers go through Create or Load; the passed data object is kept by reference
    /// and mutated in place from then on.
    /// </summary>
    private SkateboardPlayerProfile(SkateboardPlayerProfileData aData)
    {
        this.data = aData;
    }

    #endregion


    #region Properties
    
    /// <summary>
    /// Returns the same object the profile mutates, so changes made through it are written by the
    /// next Save.
    /// </summary>
    public SkateboardPlayerProfileData Data { get { return this.data; } }


    #region Default
    
    /// <summary>
    /// Starts from the localized default name and replaces it with the platform alias only when the
    /// alias is non-empty and still valid after Utils.ValidateName; an alias that fails validation
    /// falls back to the localized name, and either result is upper-cased.
    /// </summary>
    public static string GetDefaultPlayerName()
    {
        string defaultName = Language.Get("default_player_name");
        string playerAlias = RRPlugins.GetInstance().GameNetwork.GetPlayerAlias();
        UnityEngine.Debug.Log("Player Alias=" + playerAlias);
        if (!string.IsNullOrEmpty(playerAlias))
        {
            string validatedName = Utils.ValidateName(playerAlias);
            UnityEngine.Debug.Log("Valid Player Alias=" + validatedName);
            if (Utils.IsValidPlayerName(validatedName))
            {
                defaultName = validatedName;
            }
        }
        return defaultName.ToUpper();
    }
    
    #endregion


    #region EXP

    /// <summary>
    /// The setter upper-cases every name, matching GetDefaultPlayerName; a null value throws
    /// because ToUpper is called on it.
    /// </summary>
    public string ProfileName { get { return this.data.profileName; } set { this.data.profileName = value.ToUpper(); } }
    /// <summary>
    /// While IAPUnlimitedEXP is set, any assignment stores 9999999 instead of the given value, so
    /// spending cannot lower the balance; the getter does not apply the flag, so an earlier balance
    /// stays until the next assignment.
    /// </summary>
    public long ProfileEXP { get { return this.data.profileEXP; } set { if (IAPUnlimitedEXP == true) { this.data.profileEXP = 9999999; } else { this.data.profileEXP = value; } } }
    /// <summary>
    /// Total and spent EXP are plain stored values; nothing in this class keeps them consistent
    /// with ProfileEXP.
    /// </summary>
    public long ProfileTotalEXP { get { return this.data.profileTotalEXP; } set { this.data.profileTotalEXP = value; } }
    public long ProfileSpentEXP { get { return this.data.profileSpentEXP; } set { this.data.profileSpentEXP = value; } }
    /// <summary>
    /// Applies the bought multiplier to an EXP reward; quad takes priority over double, so 50
    /// becomes 200 with quad set, 100 with only double, and stays 50 with neither.
    /// </summary>
    public int GetEXPAmount(int aAmount)
    {
        if (IAPQuadEXP == true)
            return aAmount * 4;
        else if (IAPDoubleEXP == true)
            return aAmount * 2;
        return aAmount;
    }
    
    #endregion


    #region Career PT & RT
    
    public long CareerPTS { get { return this.data.careerPTS; } set { this.data.careerPTS = value; } }

    #endregion


    #region Selected

    /// <summary>
    /// Passed as the value of the analytics events in CheckConditionForUnlockingNextLevel and
    /// UnlockObjective; nothing in this class increments it.
    /// </summary>
    public int CurrentCompletedSessions { get { return this.data.currentCompletedSessions; } set { this.data.currentCompletedSessions = value; } }

    /// <summary>
    /// Selection indices point into the SkateboardGameDatabase definition lists; they are stored as
    /// given without range checks, so an out-of-range index fails later when a progress lookup
    /// indexes the list.
    /// </summary>
    public int CurrentCharacterIndex { get { return this.data.currentCharacterIndex; } set { this.data.currentCharacterIndex = value; } }
    public int CurrentLevelIndex { get { return this.data.currentLevelIndex; } set { this.data.currentLevelIndex = value; } }
    public int CurrentMultiplayerLevelIndex { get { return this.data.currentMultiplayerLevelIndex; } set { this.data.currentMultiplayerLevelIndex = value; } }
    public int CurrentTruckIndex { get { return this.data.currentTruckIndex; } set { this.data.currentTruckIndex = value; } }
    public int CurrentWheelIndex { get { return this.data.currentWheelIndex; } set { this.data.currentWheelIndex = value; } }
    public int CurrentBoardIndex { get { return this.data.currentBoardIndex; } set { this.data.currentBoardIndex = value; } }
    public StanceType CurrentStanceState { get { return this.data.currentStanceState; } set { this.data.currentStanceState = value; } }

    #endregion
    
    
    #region Email
    
    public string Email { get { return this.data.email; } set { this.data.email = value; } }
    public string FacebookEmail { get { return this.data.facebookEmail; } set { this.data.facebookEmail = value; } }

    #endregion


    #region Tutorial & Tips
    
    /// <summary>
    /// Each flag is a one-time marker kept in the save, so it survives restarts and is cleared only
    /// when ResetProfile builds fresh data.
    /// </summary>
    public bool HasShownCreateProfile { get { return this.data.hasShownCreateProfile; } set { this.data.hasShownCreateProfile = value; } }
    public bool HasShownItemTips { get { return this.data.hasShownItemTips ; } set { this.data.hasShownItemTips = value; } }
    public bool HasShownSuperGregPopup { get { return this.data.hasShownSuperGregPopup ; } set { this.data.hasShownSuperGregPopup = value; } }
    public bool HasShownCharacterTips { get { return this.data.hasShownCharacterTips ; } set { this.data.hasShownCharacterTips = value; } }
    public bool HasShownBoardTips { get { return this.data.hasShownBoardTips ; } set { this.data.hasShownBoardTips = value; } }
    public bool HasBoughtFirstBundle { get { return this.data.hasBoughtFirstBundle ; } set { this.data.hasBoughtFirstBundle = value; } }
    public bool HasShownFireTVTips { get { return this.data.hasShownFireTVTips; } set { this.data.hasShownFireTVTips = value; } }
    public bool HasShownHostMultiplayerTips { get { return this.data.hasShownHostMultiplayerTips; } set { this.data.hasShownHostMultiplayerTips = value; } }
    public bool HasShownJoinMultiplayerTips { get { return this.data.hasShownJoinMultiplayerTips; } set { this.data.hasShownJoinMultiplayerTips = value; } }
    public bool HasShownTutorial { get { return this.data.hasShownTutorial; } set { this.data.hasShownTutorial = value; } }
    public bool HasGivenTwitterBonus { get { return this.data.hasGivenTwitterBonus ; } set { this.data.hasGivenTwitterBonus = value; } }
    public bool HasGivenFacebookBonus { get { return this.data.hasGivenFacebookBonus ; } set { this.data.hasGivenFacebookBonus = value; } }
    public bool HasShownSessionInfo { get { return this.data.hasShownSessionInfo ; } set { this.data.hasShownSessionInfo = value; } }
    public bool HasShownRewardAvailablePopup { get { return this.data.hasShownRewardAvailablePopup ; } set { this.data.hasShownRewardAvailablePopup = value; } }

    /// <summary>
    /// The tutorial task flags are independent of each other; nothing here enforces the order in
    /// which they are completed.
    /// </summary>
    public bool TutorialTask1Complete { get { return this.data.tutorialTask1Complete; } set { this.data.tutorialTask1Complete = value; } }
    public bool TutorialTask2Complete { get { return this.data.tutorialTask2Complete; } set { this.data.tutorialTask2Complete = value; } }
    public bool TutorialTask3Complete { get { return this.data.tutorialTask3Complete; } set { this.data.tutorialTask3Complete = value; } }
    public bool TutorialTask4Complete { get { return this.data.tutorialTask4Complete; } set { this.data.tutorialTask4Complete = value; } }
    public bool TutorialTask5Complete { get { return this.data.tutorialTask5Complete; } set { this.data.tutorialTask5Complete = value; } }
    public bool TutorialTask6Complete { get { return this.data.tutorialTask6Complete; } set { this.data.tutorialTask6Complete = value; } }
    public bool TutorialTask7Complete { get { return this.data.tutorialTask7Complete; } set { this.data.tutorialTask7Complete = value; } }
    /// <summary>
    /// The getter is true only while the stored flag is still false and CongratsProgress has
    /// reached 100; setting true records that the screen was handled, after which the getter stays
    /// false. In lite builds CongratsProgress is always 0, so this is never true there.
    /// </summary>
    public bool CanShownCongratsScreen { get { return (!this.data.canShownCongratsScreen && CongratsProgress == 100); } set { this.data.canShownCongratsScreen = value; } }

    #endregion


    #region IAP
    
    /// <summary>
    /// Purchase flags are stored as given; IAPDoubleEXP and IAPQuadEXP feed GetEXPAmount, and
    /// IAPUnlimitedEXP feeds the ProfileEXP setter.
    /// </summary>
    public bool IAPDoubleEXP { get { return this.data.iapDoubleEXP; } set { this.data.iapDoubleEXP = value; } }
    public bool IAPQuadEXP { get { return this.data.iapQuadEXP; } set { this.data.iapQuadEXP = value; } }
    public bool IAPUnlimitedEXP { get { return this.data.iapUnlimitedEXP; } set { this.data.iapUnlimitedEXP = value; } }
    public bool IAPUnlockLocations { get { return this.data.iapUnlockLocations; } set { this.data.iapUnlockLocations = value; } }
    public bool IAPUnlockBoards { get { return this.data.iapUnlockBoards; } set { this.data.iapUnlockBoards = value; } }
    public bool IAPUnlockCharacters { get { return this.data.iapUnlockCharacters; } set { this.data.iapUnlockCharacters = value; } }

    #endregion


    #region Options

    // SOUND
    public AudioLevel MusicLevel { get { return this.data.musicLevel; } set { this.data.musicLevel = value; if (OnVolumeChangeMusic != null) { OnVolumeChangeMusic(); } } }
    /// <summary>
    /// As with MusicLevel, the value is stored before the listener runs, and the call is skipped
    /// when nobody is subscribed.
    /// </summary>
    public AudioLevel SoundLevel { get { return this.data.soundLevel; } set { this.data.soundLevel = value; if (OnVolumeChangeSFX != null) { OnVolumeChangeSFX(); } } }

    // GAME
    public ToggleValue AutoSubmit { get { return this.data.autoSubmit; } set { this.data.autoSubmit = value; } }
    /// <summary>
    /// Options are stored exactly as set; the defaults of a new profile come from the field
    /// initializers and the constructor of SkateboardPlayerProfileData.
    /// </summary>
    public ToggleValue DefaultLeaderboard { get { return this.data.defaultLeaderboard; } set { this.data.defaultLeaderboard = value; } }
    public SteeringSystem SteeringSystem { get { return this.data.steeringSystem; } set { this.data.steeringSystem = value; } }
    public TruckLevel TruckLevel { get { return this.data.truckLevel; } set { this.data.truckLevel = value; } }
    public ToggleValue VideoSharing { get { return this.data.videoSharing; } set { this.data.videoSharing = value; } }
    public ToggleValue IsUsingOwnMusic { get { return this.data.isUsingOwnMusic; } set { this.data.isUsingOwnMusic = value; } }

    /// <summary>
    /// The layout index is kept as a bare number with no range check in this class.
    /// </summary>
    public int UILayoutIndex { get { return this.data.uiLayoutIndex; } set { this.data.uiLayoutIndex = value; } }
    public PlayingHand PlayingHand { get { return this.data.playingHand; } set { this.data.playingHand = value; } }

    public OpacityLevel Opacity { get { return this.data.opacity; } set { this.data.opacity = value; } }
    public ToggleValue StickLock { get { return this.data.stickLock; } set { this.data.stickLock = value; } }

    // LANGUAGES
    public LanguageCode CurrentLanguage { get { return this.data.currentLanguage; } set { this.data.currentLanguage = value; } }

    // Lockers
    public LockerRoomState LockerRoomState { get { return this.data.lockerRoomState; } set { this.data.lockerRoomState = value; } }
    public BoardRoomState BoardRoomState { get { return this.data.boardRoomState; } set { this.data.boardRoomState = value; } }

    // Units
    public UnitType UnitType { get { return this.data.unitType; } set { this.data.unitType = value; } }

    #endregion


    #region Unlocked & Versions
    
    /// <summary>
    /// Set by CheckConditionForUnlockingNextLevel together with
    /// SkatingScore.NEW_UNLOCKED_TRACK_INDEX; nothing in this class clears it.
    /// </summary>
    public bool HasUnlockedNewTrack { get { return data.hasUnlockedNewTrack; } set { data.hasUnlockedNewTrack = value; } }
    public bool HasNewScore { get { return data.hasNewScore; } set { data.hasNewScore = value; } }
    /// <summary>
    /// Reading this property has a side effect: a non-zero KEY_APP_TYPE entry in PlayerPrefsExt
    /// marks the profile as fully purchased and is then deleted, so the migration runs once, and
    /// the flag persists only after the next Save.
    /// </summary>
    public bool IsFullPurchased
    {
        get
        {
            int value = PlayerPrefsExt.GetInt("KEY_APP_TYPE", 0);
            if (value != 0)
            {
                UnityEngine.Debug.LogWarning("KEY_APP_TYPE was full, patching existing player profile ...");
                data.isFullPurchased = true;
                PlayerPrefsExt.DeleteKey("KEY_APP_TYPE");
            }
            return (data.isFullPurchased);
        }
        set { data.isFullPurchased = value; }
    }    
    /// <summary>
    /// Incremented by PickUpItem only for pickups collected in play, never for pickups marked
    /// through an unlock cascade.
    /// </summary>
    public int UnlockedItemCount { get { return this.data.unlockedItemCount; } set { this.data.unlockedItemCount = value; } }

    #endregion
    
    #endregion
    

    #region Methods
    
    #region Public

    #region Default
    
    /// <summary>
    /// Builds the model from the current selections: outfit and shoe come per character from its
    /// progress entry, board, truck, wheel and stance from the profile, and the path from
    /// CONST.GetCharLMPath for the current level.
    /// </summary>
    public GameObject GetProfileCharacter(bool diffFast)
    {
        return PLAYER_CONST.CreateCharacterModel(
            this.CurrentCharacterIndex,
            this.GetOutFitByCharacter(this.CurrentCharacterIndex),
            this.CurrentBoardIndex,
            this.CurrentTruckIndex,
            this.CurrentWheelIndex,
            this.GetShoeByCharacter(this.CurrentCharacterIndex),
            this.CurrentStanceState,
            CONST.GetCharLMPath(this.CurrentLevelIndex),
            diffFast);
    }

    /// <summary>
    /// Same model creation, but every item index comes from the caller; only the stance and the
    /// CONST.GetCharLMPath level path are taken from the profile.
    /// </summary>
    public GameObject GetTutorialCharacter(bool diffFast, int aCharacterIndex, int aOutfitIndex, int aBoardIndex, int aTruckIndex, int aWheelIndex, int aShoeIndex)
    {
        return PLAYER_CONST.CreateCharacterModel(
            aCharacterIndex,
            aOutfitIndex,
            aBoardIndex,
            aTruckIndex,
            aWheelIndex,
            aShoeIndex,
            this.CurrentStanceState,
            CONST.GetCharLMPath(this.CurrentLevelIndex),
            diffFast);
    }

    /// <summary>
    /// Goes through GetCharacterProgress, so asking for a character with no entry yet creates one
    /// and returns its starting outfit index.
    /// </summary>
    public int GetOutFitByCharacter(int aCharacterIndex)
    {
        return this.GetCharacterProgress(aCharacterIndex).currentOutfitIndex;
    }

    /// <summary>
    /// For a fresh entry the shoe is the one GetCharacterProgress chose from the character's
    /// wearable shoe type.
    /// </summary>
    public int GetShoeByCharacter(int aCharacterIndex)
    {
        return this.GetCharacterProgress(aCharacterIndex).currentShoeIndex;
    }
    
    /// <summary>
    /// Use for multiplayer profile ...
    /// </summary>
    public Hashtable GetMMSerializedData()
    {
        // Every value except the name is turned into a string, so the receiving side must parse
        // the indices back into numbers.
        Hashtable setting = new Hashtable();
        setting.Add("name", this.ProfileName);
        setting.Add("char_profile_index", this.CurrentCharacterIndex.ToString()); // to get character type
        setting.Add("char_outfit", this.GetOutFitByCharacter(this.CurrentCharacterIndex).ToString());
        // Reads currentShoeIndex directly, which gives the same value as GetShoeByCharacter for
        // the current character.
        setting.Add("char_shoe", this.GetCharacterProgress(this.CurrentCharacterIndex).currentShoeIndex.ToString());
        setting.Add("char_board", this.CurrentBoardIndex.ToString());
        setting.Add("char_truck", this.CurrentTruckIndex.ToString());
        setting.Add("char_wheel", this.CurrentWheelIndex.ToString());

        // The multiplayer level index is sent here, not CurrentLevelIndex.
        setting.Add("level_index", this.CurrentMultiplayerLevelIndex.ToString());
        return setting;
    }

    #endregion
    
    
    #region Unlocks

    /// <summary>
    /// Each check goes through a Get*Progress lookup, so asking about an item with no entry creates
    /// one, unlocked at once if its definition carries the FREE flag.
    /// </summary>
    public bool IsCharacterUnlocked(int aIndex) { return this.GetCharacterProgress(aIndex).isUnlocked; }
    public bool IsShoeUnlocked(int aIndex) { return this.GetShoeProgress(aIndex).isUnlocked; }
    public bool IsBoardUnlocked(int aIndex) { return this.GetBoardProgress(aIndex).isUnlocked; }
    public bool IsTruckUnlocked(int aIndex) { return this.GetTruckProgress(aIndex).isUnlocked; }
    public bool IsWheelUnlocked(int aIndex) { return this.GetWheelProgress(aIndex).isUnlocked; }

    /// <summary>
    /// Outfit indices are per character: aOutfitIndex selects from that character's
    /// OutfitDefinitions list.
    /// </summary>
    public bool IsOutfitUnlocked(int aCharacterIndex, int aOutfitIndex) { return this.GetOutfitProgress(aCharacterIndex, aOutfitIndex).isUnlocked; }

    /// <summary>
    /// Returns whether a level is unlocked.
    /// </summary>
    public bool IsLevelUnlocked(int aIndex) { return this.GetLevelProgress(aIndex).isUnlocked; }

    /// <summary>
    /// Returns true for an empty level list. Each check can create level entries and, through
    /// GetLevelProgress, unlock FREE levels along the way.
    /// </summary>
    public bool AreAllLevelsUnlocked()
    {
        for (int i = 0; i < SkateboardGameDatabase.Instance.LevelDefinitions.Count; i++)
        {
            if (this.IsLevelUnlocked(i) == false)
                return false;
        }
        return true;
    }

    public bool IsObjectiveUnlocked(int aLevelIndex, int aObjectiveIndex) { return this.GetObjectiveProgress(aLevelIndex, aObjectiveIndex).isUnlocked; }

    /// <summary>
    /// Counts across every level; the lookups create missing objective entries, which always start
    /// locked.
    /// </summary>
    public int GetUnlockedObjectiveCount()
    {
        int totalUnlockedObjective = 0;
        for (int i = 0; i < SkateboardGameDatabase.Instance.LevelDefinitions.Count; i++)
        {
            SkateboardLevelDefinition levelDefinition = SkateboardGameDatabase.Instance.LevelDefinitions[i];
            for (int j = 0; j < levelDefinition.ObjectiveDefinitions.Count; j++)
            {
                if (this.IsObjectiveUnlocked(i, j))
                {
                    totalUnlockedObjective += 1;
                }
            }
        }
        return totalUnlockedObjective;
    }

    /// <summary>
    /// aLevelIndex must be valid in LevelDefinitions. Only objectives whose prefab carries a
    /// SkateboardObjectiveFindAllPickups component are rechecked, and after each one the next-level
    /// condition is tested again, because that objective may have just been unlocked.
    /// </summary>
    public void CheckAllPickupsUnlockedForLevel(int aLevelIndex)
    {
        for (int i = 0; i < SkateboardGameDatabase.Instance.LevelDefinitions[aLevelIndex].ObjectiveDefinitions.Count; i++)
        {
            SkateboardObjectiveFindAllPickups aPickupObj = SkateboardGameDatabase.Instance.LevelDefinitions[aLevelIndex].ObjectiveDefinitions[i].Prefab.GetComponent<SkateboardObjectiveFindAllPickups>();

            if (aPickupObj != null)
            {
                aPickupObj.OnFindAllPickupsCheck(aLevelIndex, i);
                // This tests the profile's CurrentLevelIndex, not aLevelIndex, so pickups
                // completed in another level only count toward the current level's condition.
                this.CheckConditionForUnlockingNextLevel();
            }
        }
    }

    /// <summary>
    /// Unlocks the level that names the current level as its LevelConditionID once the current
    /// level has at least 8 unlocked objectives, and returns true only when a newly unlocked track
    /// should be announced.
    /// </summary>
    public bool CheckConditionForUnlockingNextLevel()
    {
        int totalUnlockedObjectivesForCurrentLevel = this.TotalUnlockedObjectivesForLevel(this.CurrentLevelIndex);
        if (totalUnlockedObjectivesForCurrentLevel >= 8)
        {
            // If no level names the current one as its condition, levelIndex stays 0 and the first
            // level is tested; if several do, the last match in the list wins.
            int levelIndex = 0;
            for (int i = 0; i < SkateboardGameDatabase.Instance.LevelDefinitions.Count; i++)
            {
                if (SkateboardGameDatabase.Instance.LevelDefinitions[this.CurrentLevelIndex].Name == SkateboardGameDatabase.Instance.LevelDefinitions[i].LevelConditionID)
                {
                    levelIndex = i;
                }
            }
            // Only levels flagged CONDITIONAL are unlocked here, and an already unlocked level
            // falls through to false, so repeated calls do not announce it again.
            if ((SkateboardGameDatabase.Instance.LevelDefinitions[levelIndex].UnlockType & eUnlockType.CONDITIONAL) == eUnlockType.CONDITIONAL)
            {
                if (this.GetLevelProgress(levelIndex).isUnlocked == false)
                {
                    this.UnlockLevel(levelIndex);
                    // In lite builds UnlockLevel only marks a level without the LITE flag as
                    // pending, so success and the analytics progression event are limited to
                    // levels available in lite.
                    if (CONST.APP_TYPE == AppType.lite)
                    {
                        SkateboardLevelDefinition levelDefinition = SkateboardGameDatabase.Instance.LevelDefinitions[levelIndex];
                        if ((levelDefinition.VersionAvailability & eAvailabilityType.LITE) == eAvailabilityType.LITE)
                        {
                            this.HasUnlockedNewTrack = true;
                            SkatingScore.NEW_UNLOCKED_TRACK_INDEX = levelIndex;

                            GameAnalyticsSDK.GameAnalytics.NewProgressionEvent(GameAnalyticsSDK.GAProgressionStatus.Complete, SkateboardGameDatabase.Instance.LevelDefinitions[levelIndex].Name, this.CurrentCompletedSessions);
                            return true;
                        }
                    }
                    else
                    {
                        // In the full build the unlock always takes effect, so the new track is
                        // flagged at once; no analytics event is sent from this branch.
                        this.HasUnlockedNewTrack = true;
                        SkatingScore.NEW_UNLOCKED_TRACK_INDEX = levelIndex;
                        return true;
                    }
                }
            }
        }
        return false;
    }
    
    /// <summary>
    /// Does nothing if the board is already unlocked. When the unlock did not come from a pickup
    /// and the board is also a pickup reward, every pickup in any level that grants this board is
    /// marked collected and that level's find-all-pickups objectives are rechecked.
    /// </summary>
    public void UnlockBoard(int aIndex, bool aUnlockWithPickup)
    {
        SkateboardBoardProgress progress = this.GetBoardProgress(aIndex);
        if (progress.isUnlocked == false)
        {
            progress.isUnlocked = true;
            if (aUnlockWithPickup == false)
            {
                if ((SkateboardGameDatabase.Instance.BoardDefinitions[aIndex].UnlockType & eUnlockType.PICKUP) == eUnlockType.PICKUP)
                {
                    for (int i = 0; i < SkateboardGameDatabase.Instance.LevelDefinitions.Count; i++)
                    {
                        for (int p = 0; p < SkateboardGameDatabase.Instance.LevelDefinitions[i].PickupDefinitions.Count; p++)
                        {
                            if (SkateboardGameDatabase.Instance.LevelDefinitions[i].PickupDefinitions[p].PickupType == ePickupType.BOARD)
                            {
                                // Pickups are matched by UnlockID against the board entry's stored
                                // ID, which is the board definition's name.
                                if (SkateboardGameDatabase.Instance.LevelDefinitions[i].PickupDefinitions[p].UnlockID == progress.boardID)
                                {
                                    // Passing false keeps these marks out of UnlockedItemCount,
                                    // which counts only pickups found in play.
                                    this.PickUpItem(i, p, false);
                                    this.CheckAllPickupsUnlockedForLevel(i);
                                }
                            }
                        }
                    }
                }
            }
        }
    }
    /// <summary>
    /// Same cascade as UnlockBoard, applied to truck pickups and matched on the truck's ID.
    /// </summary>
    public void UnlockTruck(int aIndex, bool aUnlockWithPickup)
    {
        SkateboardTruckProgress progress = this.GetTruckProgress(aIndex);
        if (progress.isUnlocked == false)
        {
            progress.isUnlocked = true;
            if (aUnlockWithPickup == false)
            {
                if ((SkateboardGameDatabase.Instance.TruckDefinitions[aIndex].UnlockType & eUnlockType.PICKUP) == eUnlockType.PICKUP)
                {
                    for (int i = 0; i < SkateboardGameDatabase.Instance.LevelDefinitions.Count; i++)
                    {
                        for (int p = 0; p < SkateboardGameDatabase.Instance.LevelDefinitions[i].PickupDefinitions.Count; p++)
                        {
                            if (SkateboardGameDatabase.Instance.LevelDefinitions[i].PickupDefinitions[p].PickupType == ePickupType.TRUCK)
                            {
                                if (SkateboardGameDatabase.Instance.LevelDefinitions[i].PickupDefinitions[p].UnlockID == progress.truckID)
                                {
                                    this.PickUpItem(i, p, false);
                                    this.CheckAllPickupsUnlockedForLevel(i);
                                }
                            }
                        }
                    }
                }
            }
        }
    }
    /// <summary>
    /// Same cascade as UnlockBoard, applied to wheel pickups and matched on the wheel's ID.
    /// </summary>
    public void UnlockWheel(int aIndex, bool aUnlockWithPickup)
    {
        SkateboardWheelProgress progress = this.GetWheelProgress(aIndex);
        if (progress.isUnlocked == false)
        {
            progress.isUnlocked = true;
            if (aUnlockWithPickup == false)
            {
                if ((SkateboardGameDatabase.Instance.WheelDefinitions[aIndex].UnlockType & eUnlockType.PICKUP) == eUnlockType.PICKUP)
                {
                    for (int i = 0; i < SkateboardGameDatabase.Instance.LevelDefinitions.Count; i++)
                    {
                        for (int p = 0; p < SkateboardGameDatabase.Instance.LevelDefinitions[i].PickupDefinitions.Count; p++)
                        {
                            if (SkateboardGameDatabase.Instance.LevelDefinitions[i].PickupDefinitions[p].PickupType == ePickupType.WHEEL)
                            {
                                if (SkateboardGameDatabase.Instance.LevelDefinitions[i].PickupDefinitions[p].UnlockID == progress.wheelID)
                                {
                                    this.PickUpItem(i, p, false);
                                    this.CheckAllPickupsUnlockedForLevel(i);
                                }
                            }
                        }
                    }
                }
            }
        }
    }
    /// <summary>
    /// Outfits and characters have no pickup cascade; unlocking only sets the flag, and a second
    /// call changes nothing.
    /// </summary>
    public void UnlockOutfit(int aCharacterIndex, int aOutfitIndex)
    {
        SkateboardOutfitProgress progress = this.GetOutfitProgress(aCharacterIndex, aOutfitIndex);
        if (progress.isUnlocked == false)
        {
            progress.isUnlocked = true;
        }
    }
    public void UnlockCharacter(int aIndex)
    {
        SkateboardCharacterProgress progress = this.GetCharacterProgress(aIndex);
        if (progress.isUnlocked == false)
        {
            progress.isUnlocked = true;
        }
    }
    /// <summary>
    /// In lite builds a level without the LITE availability flag is not unlocked but marked
    /// pending, and OnLevelUnlock is not raised; otherwise the level unlocks and the callback
    /// fires, once per level since an already unlocked level is skipped.
    /// </summary>
    public void UnlockLevel(int aIndex)
    {
        SkateboardLevelProgress progress = this.GetLevelProgress(aIndex);
        if (progress.isUnlocked == false)
        {
            if (CONST.APP_TYPE == AppType.lite)
            {
                SkateboardLevelDefinition levelDefinition = SkateboardGameDatabase.Instance.LevelDefinitions[aIndex];
                if ((levelDefinition.VersionAvailability & eAvailabilityType.LITE) == eAvailabilityType.LITE)
                {
                    progress.isUnlocked = true;
                    
                    if (OnLevelUnlock != null)
                    {
                        OnLevelUnlock();
                    }
                }
                else
                {
                    // Pending is set at most once and isUnlocked stays false; nothing in this
                    // class clears the pending mark.
                    if (progress.isUnlockPending == false)
                    {
                        progress.isUnlockPending = true;
                    }
                }
            }
            else
            {
                progress.isUnlocked = true;
                
                if (OnLevelUnlock != null)
                {
                    OnLevelUnlock();
                }
            }
        }
    }
    /// <summary>
    /// Same cascade as UnlockBoard, applied to shoe pickups and matched on the shoe's ID.
    /// </summary>
    public void UnlockShoe(int aIndex, bool aUnlockWithPickup)
    {
        SkateboardShoeProgress progress = this.GetShoeProgress(aIndex);
        if (progress.isUnlocked == false)
        {
            progress.isUnlocked = true;
            if (aUnlockWithPickup == false)
            {
                if ((SkateboardGameDatabase.Instance.ShoeDefinitions[aIndex].UnlockType & eUnlockType.PICKUP) == eUnlockType.PICKUP)
                {
                    for (int i = 0; i < SkateboardGameDatabase.Instance.LevelDefinitions.Count; i++)
                    {
                        for (int p = 0; p < SkateboardGameDatabase.Instance.LevelDefinitions[i].PickupDefinitions.Count; p++)
                        {
                            if (SkateboardGameDatabase.Instance.LevelDefinitions[i].PickupDefinitions[p].PickupType == ePickupType.SHOE)
                            {
                                if (SkateboardGameDatabase.Instance.LevelDefinitions[i].PickupDefinitions[p].UnlockID == progress.shoeID)
                                {
                                    this.PickUpItem(i, p, false);
                                    this.CheckAllPickupsUnlockedForLevel(i);
                                }
                            }
                        }
                    }
                }
            }
        }
    }
    
    /// <summary>
    /// Mirrors UnlockLevel for objectives, with the owning level's LITE flag deciding in lite
    /// builds; the analytics design event is sent only from the lite branch.
    /// </summary>
    public void UnlockObjective(int aLevelIndex, int aObjectiveIndex)
    {
        SkateboardObjectiveProgress progress = this.GetObjectiveProgress(aLevelIndex, aObjectiveIndex);
        if (progress.isUnlocked == false)
        {
            if (CONST.APP_TYPE == AppType.lite)
            {
                SkateboardLevelDefinition levelDefinition = SkateboardGameDatabase.Instance.LevelDefinitions[aLevelIndex];
                if ((levelDefinition.VersionAvailability & eAvailabilityType.LITE) == eAvailabilityType.LITE)
                {
                    progress.isUnlocked = true;
                    // The event name joins a fixed prefix, the level name and the objective name
                    // with colons, the names upper-cased.
                    GameAnalyticsSDK.GameAnalytics.NewDesignEvent("OBJECTIVE:" + levelDefinition.Name.ToUpper() + ":" + levelDefinition.ObjectiveDefinitions[aObjectiveIndex].Name.ToUpper(), this.CurrentCompletedSessions);
                    if (OnObjectiveUnlock != null)
                    {
                        OnObjectiveUnlock();
                    }
                }
                else
                {
                    if (progress.isUnlockPending == false)
                    {
                        progress.isUnlockPending = true;
                    }
                }
            }
            else
            {
                progress.isUnlocked = true;
                
                if (OnObjectiveUnlock != null)
                {
                    OnObjectiveUnlock();
                }
            }
        }
    }
    
    /// <summary>
    /// Marking is idempotent: a second call for the same pickup changes nothing, so
    /// UnlockedItemCount grows at most once per pickup and only when aUnlockByPickup is true.
    /// </summary>
    public void PickUpItem(int aLevelIndex, int aPickupIndex, bool aUnlockByPickup)
    {
        SkateboardPickupProgress progress = this.GetPickupProgress(aLevelIndex, aPickupIndex);
        if (progress.isPickedUp == false)
        {
            progress.isPickedUp = true;
            if (aUnlockByPickup == true)
            {
                this.UnlockedItemCount = this.UnlockedItemCount + 1;
            }
        }
    }

    #endregion


    #region Upgrade System

    /// <summary>
    /// Each stat getter passes the character's stored upgrade index for that stat to CalculateStat
    /// together with the normal and raw stat definitions.
    /// </summary>
    public float GetCharacterSpeed(int aCharacterIndex)
    {
        return this.CalculateStat(aCharacterIndex, this.GetCharacterProgress(aCharacterIndex).currentSpeedUpgradeIndex, SkateboardGameDatabase.Instance.CharacterDefinitions[aCharacterIndex].SpeedStats, SkateboardGameDatabase.Instance.CharacterDefinitions[aCharacterIndex].RawSpeedStats);
    }
    public float GetCharacterSpin(int aCharacterIndex)
    {
        return this.CalculateStat(aCharacterIndex, this.GetCharacterProgress(aCharacterIndex).currentSpinUpgradeIndex, SkateboardGameDatabase.Instance.CharacterDefinitions[aCharacterIndex].SpinStats, SkateboardGameDatabase.Instance.CharacterDefinitions[aCharacterIndex].RawSpinStats);
    }
    public float GetCharacterOllie(int aCharacterIndex)
    {
        return this.CalculateStat(aCharacterIndex, this.GetCharacterProgress(aCharacterIndex).currentOllieUpgradeIndex, SkateboardGameDatabase.Instance.CharacterDefinitions[aCharacterIndex].OllieStats, SkateboardGameDatabase.Instance.CharacterDefinitions[aCharacterIndex].RawOllieStats);
    }
    public float GetCharacterBalance(int aCharacterIndex)
    {
        return this.CalculateStat(aCharacterIndex, this.GetCharacterProgress(aCharacterIndex).currentBalanceUpgradeIndex, SkateboardGameDatabase.Instance.CharacterDefinitions[aCharacterIndex].BalanceStats, SkateboardGameDatabase.Instance.CharacterDefinitions[aCharacterIndex].RawBalanceStats);
    }

    /// <summary>
    /// The percent values read the stat on a 0 to 100 scale; a stat of 40 gives 0.4.
    /// </summary>
    public float SpeedPercent { get { return this.GetCharacterSpeed(this.CurrentCharacterIndex) / 100f; } }
    public float OlliePercent { get { return this.GetCharacterOllie(this.CurrentCharacterIndex) / 100f; } }
    public float BalancePercent { get { return this.GetCharacterBalance(this.CurrentCharacterIndex) / 100f; } }
    public float SpinPercent { get { return this.GetCharacterSpin(this.CurrentCharacterIndex) / 100f; } }
    /// <summary>
    /// Maps the percent linearly between the gameplay database's global minimum and maximum: stat
    /// 40 with min 10 and max 30 gives 0.4 × 20 + 10 = 18. Ollie, Balance and Spin use the same
    /// formula with their own bounds.
    /// </summary>
    public float Speed { get { return (this.SpeedPercent * (SkateboardGameplayDatabase.Instance.GlobalMaxSpeed - SkateboardGameplayDatabase.Instance.GlobalMinSpeed)) + SkateboardGameplayDatabase.Instance.GlobalMinSpeed; } }
    /// <summary>
    /// The tutorial value ignores upgrades and uses half the character's raw maximum: raw max 60,
    /// min 10 and max 30 give 30 × 20 / 100 + 10 = 16.
    /// </summary>
    public float GetTutorialSpeed(int aCharacterIndex) { return (((SkateboardGameDatabase.Instance.CharacterDefinitions[aCharacterIndex].RawSpeedStats.MaxValue / 2) * (SkateboardGameplayDatabase.Instance.GlobalMaxSpeed - SkateboardGameplayDatabase.Instance.GlobalMinSpeed)) / 100f) + SkateboardGameplayDatabase.Instance.GlobalMinSpeed; }
    public float Ollie { get { return (this.OlliePercent * (SkateboardGameplayDatabase.Instance.GlobalMaxOllie - SkateboardGameplayDatabase.Instance.GlobalMinOllie)) + SkateboardGameplayDatabase.Instance.GlobalMinOllie; } }
    /// <summary>
    /// Same half-of-raw-maximum mapping, with the global ollie bounds.
    /// </summary>
    public float GetTutorialOllie(int aCharacterIndex) { return (((SkateboardGameDatabase.Instance.CharacterDefinitions[aCharacterIndex].RawOllieStats.MaxValue / 2) * (SkateboardGameplayDatabase.Instance.GlobalMaxOllie - SkateboardGameplayDatabase.Instance.GlobalMinOllie)) / 100f) + SkateboardGameplayDatabase.Instance.GlobalMinOllie; }
    public float Balance { get { return (this.BalancePercent * (SkateboardGameplayDatabase.Instance.GlobalMaxBalance - SkateboardGameplayDatabase.Instance.GlobalMinBalance)) + SkateboardGameplayDatabase.Instance.GlobalMinBalance; } }
    /// <summary>
    /// Uses the full raw maximum: raw max 60 with min 10 and max 30 gives 60 × 20 / 100 + 10 = 22.
    /// </summary>
    public float GetTutorialBalance(int aCharacterIndex) { return (((SkateboardGameDatabase.Instance.CharacterDefinitions[aCharacterIndex].RawBalanceStats.MaxValue) * (SkateboardGameplayDatabase.Instance.GlobalMaxBalance - SkateboardGameplayDatabase.Instance.GlobalMinBalance)) / 100f) + SkateboardGameplayDatabase.Instance.GlobalMinBalance; }
    public float Spin { get { return (this.SpinPercent * (SkateboardGameplayDatabase.Instance.GlobalMaxSpin - SkateboardGameplayDatabase.Instance.GlobalMinSpin)) + SkateboardGameplayDatabase.Instance.GlobalMinSpin; } }
    /// <summary>
    /// Same half-of-raw-maximum mapping, with the global spin bounds.
    /// </summary>
    public float GetTutorialSpin(int aCharacterIndex) { return (((SkateboardGameDatabase.Instance.CharacterDefinitions[aCharacterIndex].RawSpinStats.MaxValue / 2) * (SkateboardGameplayDatabase.Instance.GlobalMaxSpin - SkateboardGameplayDatabase.Instance.GlobalMinSpin)) / 100f) + SkateboardGameplayDatabase.Instance.GlobalMinSpin; }
    
    #endregion


    #region Progress

    /// <summary>
    /// Share of objectives plus achievements unlocked out of those the database reports as
    /// unlockable, rounded to a whole percent and clamped to 0 to 100; lite builds always get 0.
    /// Example: 45 unlocked of 60 gives 0.75, so 75.
    /// </summary>
    public int CongratsProgress
    {
        get
        {
            if (CONST.APP_TYPE == AppType.lite)
                return 0;
            
            // Held as a float so the division below is not integer division, which would stay 0
            // until everything was unlocked.
            float totalUnlockedObj = this.TotalUnlockedObjectives() + this.TotalUnlockedAchievements();
            int totalUnlockableObj = SkateboardGameDatabase.Instance.TotalUnlockableObjectives(CONST.APP_TYPE == AppType.lite) + SkateboardGameDatabase.Instance.TotalUnlockableAchievements(CONST.APP_TYPE == AppType.lite);
            
            float progress = totalUnlockedObj / totalUnlockableObj;
            return Mathf.Clamp(Mathf.RoundToInt(progress * 100), 0, 100);
        }
    }

    /// <summary>
    /// Wider completion figure over objectives, achievements and every non-free unlockable kind,
    /// rounded and clamped the same way: 30 unlocked of 120 gives 25. UploadSaveToCloud sends it as
    /// a fraction.
    /// </summary>
    public int Progress
    {
        get
        {
            float totalUnlocked = this.TotalUnlockedObjectives() + this.TotalUnlockedAchievements() + this.TotalUnlockedLevel() + this.TotalUnlockedCharacter() + this.TotalUnlockedOutfit() + this.TotalUnlockedBoard() + this.TotalUnlockedTruck() + this.TotalUnlockedWheel() + this.TotalUnlockedShoe();
            int totalUnlockable = SkateboardGameDatabase.Instance.TotalUnlockableLevel(CONST.APP_TYPE == AppType.lite) + SkateboardGameDatabase.Instance.TotalUnlockableCharacter() + SkateboardGameDatabase.Instance.TotalUnlockableObjectives(CONST.APP_TYPE == AppType.lite) + SkateboardGameDatabase.Instance.TotalUnlockableAchievements(CONST.APP_TYPE == AppType.lite) + SkateboardGameDatabase.Instance.TotalUnlockableOutfit() + SkateboardGameDatabase.Instance.TotalUnlockableBoard() + SkateboardGameDatabase.Instance.TotalUnlockableTrucks() + SkateboardGameDatabase.Instance.TotalUnlockableWheel() + SkateboardGameDatabase.Instance.TotalUnlockableShoe();
            
            float progress = totalUnlocked / totalUnlockable;
            return Mathf.Clamp(Mathf.RoundToInt(progress * 100), 0, 100);
        }
    }

	/// <summary>
	/// Counts unlocked objectives in every level; missing entries are created as locked by the
	/// lookup.
	/// </summary>
	public int TotalUnlockedObjectives()
	{
        int totalUnlockedObjectives = 0;
        for (int i = 0; i < SkateboardGameDatabase.Instance.LevelDefinitions.Count; i++)
        {
            for (int j = 0; j < SkateboardGameDatabase.Instance.LevelDefinitions[i].ObjectiveDefinitions.Count; j++)
            {
                if (this.GetObjectiveProgress(i, j).isUnlocked)
                {
                    totalUnlockedObjectives += 1;
                }
            }
        }
        return totalUnlockedObjectives;
	}
    
    /// <summary>
    /// Each achievement must have been bound with BindAchievement first; an unbound one logs an
    /// error in IsAchievementUnlocked and counts as locked.
    /// </summary>
    public int TotalUnlockedAchievements()
    {
        int totalUnlockedAchievements = 0;
        for (int i = 0; i < SkateboardGameDatabase.Instance.Achievements.Count; i++)
        {
            SkateboardAchievement achievement = SkateboardGameDatabase.Instance.Achievements[i].GetComponent<SkateboardAchievement>();
            if (this.IsAchievementUnlocked(achievement) == true)
            {
                totalUnlockedAchievements += 1;
            }
        }
        return totalUnlockedAchievements;
    }
    
	/// <summary>
	/// FREE levels are skipped, so only levels that had to be earned or bought are counted.
	/// </summary>
	public int TotalUnlockedLevel()
	{
        int totalUnlocked = 0;
        for (int i = 0; i < SkateboardGameDatabase.Instance.LevelDefinitions.Count; i++)
        {
            if ((SkateboardGameDatabase.Instance.LevelDefinitions[i].UnlockType & eUnlockType.FREE) != eUnlockType.FREE)
            {
                if (this.GetLevelProgress(i).isUnlocked)
                {
                    totalUnlocked += 1;
                }
            }
        }
        return totalUnlocked;
	}

	/// <summary>
	/// FREE characters are skipped in the same way.
	/// </summary>
	public int TotalUnlockedCharacter()
	{
        int totalUnlocked = 0;
        for (int i = 0; i < SkateboardGameDatabase.Instance.CharacterDefinitions.Count; i++)
        {
            if ((SkateboardGameDatabase.Instance.CharacterDefinitions[i].UnlockType & eUnlockType.FREE) != eUnlockType.FREE)
            {
                if (this.GetCharacterProgress(i).isUnlocked)
                {
                    totalUnlocked += 1;
                }
            }
        }
        return totalUnlocked;
	}

	/// <summary>
	/// Walks every character's outfit list and skips FREE outfits.
	/// </summary>
	public int TotalUnlockedOutfit()
	{
        int totalUnlocked = 0;
        for (int i = 0; i < SkateboardGameDatabase.Instance.CharacterDefinitions.Count; i++)
        {
            for (int j = 0; j < SkateboardGameDatabase.Instance.CharacterDefinitions[i].OutfitDefinitions.Count; j++)
            {
                if ((SkateboardGameDatabase.Instance.CharacterDefinitions[i].OutfitDefinitions[j].UnlockType & eUnlockType.FREE) != eUnlockType.FREE)
                {
                    if (this.GetOutfitProgress(i, j).isUnlocked)
                    {
                        totalUnlocked += 1;
                    }
                }
            }
        }
        return totalUnlocked;
	}

    /// <summary>
    /// Board, shoe, truck and wheel totals all follow the same rule: non-free definitions whose
    /// progress entry is unlocked.
    /// </summary>
    public int TotalUnlockedBoard()
    {
        int totalUnlocked = 0;
        for (int i = 0; i < SkateboardGameDatabase.Instance.BoardDefinitions.Count; i++)
        {
            if ((SkateboardGameDatabase.Instance.BoardDefinitions[i].UnlockType & eUnlockType.FREE) != eUnlockType.FREE)
            {
                if (this.GetBoardProgress(i).isUnlocked)
                {
                    totalUnlocked += 1;
                }
            }
        }
        return totalUnlocked;
    }

    public int TotalUnlockedShoe()
    {
        int totalUnlocked = 0;
        for (int i = 0; i < SkateboardGameDatabase.Instance.ShoeDefinitions.Count; i++)
        {
            if ((SkateboardGameDatabase.Instance.ShoeDefinitions[i].UnlockType & eUnlockType.FREE) != eUnlockType.FREE)
            {
                if (this.GetShoeProgress(i).isUnlocked)
                {
                    totalUnlocked += 1;
                }
            }
        }
        return totalUnlocked;
    }

    public int TotalUnlockedTruck()
    {
        int totalUnlocked = 0;
        for (int i = 0; i < SkateboardGameDatabase.Instance.TruckDefinitions.Count; i++)
        {
            if ((SkateboardGameDatabase.Instance.TruckDefinitions[i].UnlockType & eUnlockType.FREE) != eUnlockType.FREE)
            {
                if (this.GetTruckProgress(i).isUnlocked)
                {
                    totalUnlocked += 1;
                }
            }
        }
        return totalUnlocked;
    }

    public int TotalUnlockedWheel()
    {
        int totalUnlocked = 0;
        for (int i = 0; i < SkateboardGameDatabase.Instance.WheelDefinitions.Count; i++)
        {
            if ((SkateboardGameDatabase.Instance.WheelDefinitions[i].UnlockType & eUnlockType.FREE) != eUnlockType.FREE)
            {
                if (this.GetWheelProgress(i).isUnlocked)
                {
                    totalUnlocked += 1;
                }
            }
        }
        return totalUnlocked;
    }

    /// <summary>
    /// The levelIndex argument is unused. Every picked-up entry is counted once, so n entries with
    /// k picked give k. Example: 5 entries with 2 picked give 2.
    /// </summary>
    public int TotalPickedItem(int levelIndex)
    {
        int totalItemsPickedUp = 0;
        for (int i = 0; i < data.pickupProgresses.Count; i++)
        {
            totalItemsPickedUp += this.data.pickupProgresses[i].isPickedUp ? 1 : 0;
        }
        return totalItemsPickedUp;
	}

	/// <summary>
	/// aLevelIndex must be valid in LevelDefinitions; this is the count
	/// CheckConditionForUnlockingNextLevel compares with 8.
	/// </summary>
	public int TotalUnlockedObjectivesForLevel(int aLevelIndex)
	{
        int totalUnlockedObjectives = 0;
        for (int i = 0; i < SkateboardGameDatabase.Instance.LevelDefinitions[aLevelIndex].ObjectiveDefinitions.Count; i++)
        {
            totalUnlockedObjectives += this.GetObjectiveProgress(aLevelIndex, i).isUnlocked ? 1 : 0;
        }
        return totalUnlockedObjectives;
	}

	/// <summary>
	/// Counts only the pickups defined for the given level, unlike TotalPickedItem, which counts
	/// every stored entry.
	/// </summary>
	public int TotalItemsPickedUpForLevel(int aLevelIndex)
	{
        int totalItemsPickedUp = 0;
        for (int i = 0; i < SkateboardGameDatabase.Instance.LevelDefinitions[aLevelIndex].PickupDefinitions.Count; i++)
        {
            totalItemsPickedUp += this.GetPickupProgress(aLevelIndex, i).isPickedUp ? 1 : 0;
        }
        return totalItemsPickedUp;
	}

    /// <summary>
    /// CalculateStat returns SpeedStats.MaxValue once the upgrade index reaches the character's
    /// UpgradeSteps count, so that is when this turns true; the other checks below do the same for
    /// their stats.
    /// </summary>
    public bool IsSpeedMaxed(int aIndex)
    {
        return this.GetCharacterSpeed(aIndex) >= SkateboardGameDatabase.Instance.CharacterDefinitions[aIndex].SpeedStats.MaxValue;
    }
    public bool IsSpinMaxed(int aIndex)
    {
        return this.GetCharacterSpin(aIndex) >= SkateboardGameDatabase.Instance.CharacterDefinitions[aIndex].SpinStats.MaxValue;
    }
    public bool IsOllieMaxed(int aIndex)
    {
        return this.GetCharacterOllie(aIndex) >= SkateboardGameDatabase.Instance.CharacterDefinitions[aIndex].OllieStats.MaxValue;
    }
    public bool IsBalanceMaxed(int aIndex)
    {
        return this.GetCharacterBalance(aIndex) >= SkateboardGameDatabase.Instance.CharacterDefinitions[aIndex].BalanceStats.MaxValue;
    }
    
    #endregion


    #region Progress

    /// <summary>
    /// Find-or-create by definition name with a linear scan. A new entry is appended to the save
    /// data, starts with the shoe the database returns for the character's wearable type when
    /// searching from -1, and is unlocked at once if the definition is FREE.
    /// </summary>
    public SkateboardCharacterProgress GetCharacterProgress(int aCharacterIndex)
    {
        string CharacterDefinitionName = SkateboardGameDatabase.Instance.CharacterDefinitions[aCharacterIndex].Name;
        for (int i = 0; i < this.data.characterProgresses.Count; i++)
        {
            if (this.data.characterProgresses[i].characterID == CharacterDefinitionName)
            {
                return this.data.characterProgresses[i];
            }
        }

        SkateboardCharacterDefinition characterDefinition = SkateboardGameDatabase.Instance.CharacterDefinitions[aCharacterIndex];
        int shoeIndex = SkateboardGameDatabase.Instance.GetNextShoeIndexOfType(SkateboardGameDatabase.Instance.CharacterDefinitions[aCharacterIndex].WearableShoeType, -1);
        SkateboardCharacterProgress characterProgress = new SkateboardCharacterProgress(CharacterDefinitionName, shoeIndex);
        if ((SkateboardGameDatabase.Instance.CharacterDefinitions[aCharacterIndex].UnlockType & eUnlockType.FREE) == eUnlockType.FREE)
        {
            characterProgress.isUnlocked = true;
        }
        this.data.characterProgresses.Add(characterProgress);
        return characterProgress;
    }

    /// <summary>
    /// Outfit entries are keyed by outfit name alone, so outfits of different characters that share
    /// a name share one entry.
    /// </summary>
    public SkateboardOutfitProgress GetOutfitProgress(int aCharacterIndex, int aOutfitIndex)
    {
        string OutfitDefinitionName = SkateboardGameDatabase.Instance.CharacterDefinitions[aCharacterIndex].OutfitDefinitions[aOutfitIndex].Name;

        for (int i = 0; i < this.data.outfitProgresses.Count; i++)
        {
            if (this.data.outfitProgresses[i].outfitID == OutfitDefinitionName)
            {
                return this.data.outfitProgresses[i];
            }
        }

        SkateboardOutfitProgress outfitProgress = new SkateboardOutfitProgress(OutfitDefinitionName);
        if ((SkateboardGameDatabase.Instance.CharacterDefinitions[aCharacterIndex].OutfitDefinitions[aOutfitIndex].UnlockType & eUnlockType.FREE) == eUnlockType.FREE)
        {
            outfitProgress.isUnlocked = true;
        }
        this.data.outfitProgresses.Add(outfitProgress);
        return outfitProgress;
    }

    /// <summary>
    /// Same find-or-create pattern as characters; FREE shoes start unlocked.
    /// </summary>
    public SkateboardShoeProgress GetShoeProgress(int aShoeIndex)
    {
        string shoeDefinitionName = SkateboardGameDatabase.Instance.ShoeDefinitions[aShoeIndex].Name;

        for (int i = 0; i < this.data.shoeProgresses.Count; i++)
        {
            if (this.data.shoeProgresses[i].shoeID == shoeDefinitionName)
            {
                return this.data.shoeProgresses[i];
            }
        }

        SkateboardShoeProgress shoeProgress = new SkateboardShoeProgress(shoeDefinitionName);
        if ((SkateboardGameDatabase.Instance.ShoeDefinitions[aShoeIndex].UnlockType & eUnlockType.FREE) == eUnlockType.FREE)
        {
            shoeProgress.isUnlocked = true;
        }
        this.data.shoeProgresses.Add(shoeProgress);
        return shoeProgress;
    }

    /// <summary>
    /// The new entry is added before UnlockLevel runs because UnlockLevel looks the level up again
    /// through this method; if it were added afterwards the lookup would miss and recurse without
    /// end. In lite builds a FREE level without the LITE flag only becomes pending.
    /// </summary>
    public SkateboardLevelProgress GetLevelProgress(int aLevelIndex)
    {
        // "Russia Vacation" and "Moscow" are 1 level
        string levelDefinitionName = SkateboardGameDatabase.Instance.LevelDefinitions[aLevelIndex].Name;
        for (int i = 0; i < this.data.levelProgresses.Count; i++)
        {
            // A new entry for that level is created only when neither of the two names is found.
            if (this.data.levelProgresses[i].levelID == levelDefinitionName || (levelDefinitionName == "Russia Vacation" && this.data.levelProgresses[i].levelID == "Moscow"))
            {
                return this.data.levelProgresses[i];
            }
        }

        SkateboardLevelProgress levelProgress = new SkateboardLevelProgress(levelDefinitionName);
        this.data.levelProgresses.Add(levelProgress);

        if ((SkateboardGameDatabase.Instance.LevelDefinitions[aLevelIndex].UnlockType & eUnlockType.FREE) == eUnlockType.FREE)
        {
            this.UnlockLevel(aLevelIndex);
        }

        return levelProgress;
    }

    /// <summary>
    /// FREE boards start unlocked; trucks and wheels below follow the same pattern.
    /// </summary>
    public SkateboardBoardProgress GetBoardProgress(int aBoardIndex)
    {
        string boardDefinitionName = SkateboardGameDatabase.Instance.BoardDefinitions[aBoardIndex].Name;

        for (int i = 0; i < this.data.boardProgresses.Count; i++)
        {
            if (this.data.boardProgresses[i].boardID == boardDefinitionName)
            {
                return this.data.boardProgresses[i];
            }
        }

        SkateboardBoardProgress boardProgress = new SkateboardBoardProgress(boardDefinitionName);
        if ((SkateboardGameDatabase.Instance.BoardDefinitions[aBoardIndex].UnlockType & eUnlockType.FREE) == eUnlockType.FREE)
        {
            boardProgress.isUnlocked = true;
        }
        this.data.boardProgresses.Add(boardProgress);
        return boardProgress;
    }
    public SkateboardTruckProgress GetTruckProgress(int aTruckIndex)
    {
        string truckDefinitionName = SkateboardGameDatabase.Instance.TruckDefinitions[aTruckIndex].Name;

        for (int i = 0; i < this.data.truckProgresses.Count; i++)
        {
            if (this.data.truckProgresses[i].truckID == truckDefinitionName)
            {
                return this.data.truckProgresses[i];
            }
        }

        SkateboardTruckProgress truckProgress = new SkateboardTruckProgress(truckDefinitionName);
        if ((SkateboardGameDatabase.Instance.TruckDefinitions[aTruckIndex].UnlockType & eUnlockType.FREE) == eUnlockType.FREE)
        {
            truckProgress.isUnlocked = true;
        }
        this.data.truckProgresses.Add(truckProgress);
        return truckProgress;
    }
    public SkateboardWheelProgress GetWheelProgress(int aWheelIndex)
    {
        string wheelDefinitionName = SkateboardGameDatabase.Instance.WheelDefinitions[aWheelIndex].Name;

        for (int i = 0; i < this.data.wheelProgresses.Count; i++)
        {
            if (this.data.wheelProgresses[i].wheelID == wheelDefinitionName)
            {
                return this.data.wheelProgresses[i];
            }
        }

        SkateboardWheelProgress wheelProgress = new SkateboardWheelProgress(wheelDefinitionName);
        if ((SkateboardGameDatabase.Instance.WheelDefinitions[aWheelIndex].UnlockType & eUnlockType.FREE) == eUnlockType.FREE)
        {
            wheelProgress.isUnlocked = true;
        }
        this.data.wheelProgresses.Add(wheelProgress);
        return wheelProgress;
    }
    
    /// <summary>
    /// Pickup entries always start not picked up, and are keyed by pickup name only, not by level.
    /// </summary>
    public SkateboardPickupProgress GetPickupProgress(int aLevelIndex, int aPickupIndex)
    {
        string pickupDefinitionName = SkateboardGameDatabase.Instance.LevelDefinitions[aLevelIndex].PickupDefinitions[aPickupIndex].Name;

        for (int i = 0; i < this.data.pickupProgresses.Count; i++)
        {
            if (this.data.pickupProgresses[i].pickupID == pickupDefinitionName)
            {
                return this.data.pickupProgresses[i];
            }
        }

        SkateboardPickupProgress pickupProgress = new SkateboardPickupProgress(pickupDefinitionName);
        this.data.pickupProgresses.Add(pickupProgress);
        return pickupProgress;
    }
    
    /// <summary>
    /// Objective entries always start locked; only UnlockObjective unlocks them.
    /// </summary>
    public SkateboardObjectiveProgress GetObjectiveProgress(int aLevelIndex, int aObjectiveIndex)
    {
        string objectiveDefinitionName = SkateboardGameDatabase.Instance.LevelDefinitions[aLevelIndex].ObjectiveDefinitions[aObjectiveIndex].Name;

        for (int i = 0; i < this.data.objectiveProgresses.Count; i++)
        {
            if (this.data.objectiveProgresses[i].objectiveID == objectiveDefinitionName)
            {
                return this.data.objectiveProgresses[i];
            }
        }

        SkateboardObjectiveProgress objectiveProgress = new SkateboardObjectiveProgress(objectiveDefinitionName);
        this.data.objectiveProgresses.Add(objectiveProgress);
        return objectiveProgress;
    }
    
    /// <summary>
    /// Matches by the achievement object's name. A found entry is handed to the achievement so it
    /// continues from its stored progress; otherwise the achievement creates a fresh entry, which
    /// is stored in the save data before being handed back so later saves include it.
    /// </summary>
    public void BindAchievement(SkateboardAchievement aAchievement)
    {
        // Try to find existing achievement progress
        for (int i = 0; i < this.data.achievementProgresses.Count; i++)
        {
            SkateboardAchievementProgress achievementProgress = this.data.achievementProgresses[i];
            if (achievementProgress.AchievementName == aAchievement.name)
            {
                aAchievement.SetAchievementProgress(achievementProgress);
                return;
            }
        }
        
        // Register new achievement progress
        SkateboardAchievementProgress newAchievementProgress = aAchievement.CreateAchievementProgress();
        this.data.achievementProgresses.Add(newAchievementProgress);
        aAchievement.SetAchievementProgress(newAchievementProgress);
    }
    
    /// <summary>
    /// A read-only lookup: unlike the Get*Progress methods it never creates an entry, so an unbound
    /// achievement logs an error and counts as locked.
    /// </summary>
    public bool IsAchievementUnlocked(SkateboardAchievement achievement)
    {
        // Try to find existing achievement progress
        for (int i = 0; i < this.data.achievementProgresses.Count; i++)
        {
            SkateboardAchievementProgress achievementProgress = this.data.achievementProgresses[i];
            if (achievementProgress.AchievementName == achievement.name)
            {
                return achievementProgress.IsUnlocked();
            }
        }
        
        Debug.LogError("Cannot find achievement progress in player profile!\n" + achievement);
        return false;
    }
    
    /// <summary>
    /// Asks each stored achievement entry to collect its EXP, passing through whether the profile's
    /// EXP should be raised; only entries already in the save data are visited.
    /// </summary>
    public void ValidateAchievements(bool aAddEXPToProfile)
    {
        for (int i = 0; i < this.data.achievementProgresses.Count; i++)
        {
            SkateboardAchievementProgress achievementProgress = this.data.achievementProgresses[i];
            achievementProgress.TryCollectEXP(aAddEXPToProfile);
        }
    }
    
    /// <summary>
    /// Same pass over stored objective entries; objectives never looked up have no entry and are
    /// skipped.
    /// </summary>
    public void ValidateObjectives(bool aAddEXPToProfile)
    {
        for (int i = 0; i < this.data.objectiveProgresses.Count; i++)
        {
            SkateboardObjectiveProgress objectiveProgress = this.data.objectiveProgresses[i];
            objectiveProgress.TryCollectEXP(aAddEXPToProfile);
        }
    }

    /// <summary>
    /// Replaces the profile with fresh data while keeping three values across the wipe: the app run
    /// count, the cloud save choice and the full-purchase flag.
    /// </summary>
    public void ResetProfile()
    {
        // Read now because PlayerPrefs.DeleteAll below removes it; it is written back right after
        // the wipe.
        int lNumberOfLaunch = PlayerPrefsExt.GetInt(CONST.KEY_APP_RUN_COUNT, 0);
        
        // Preserve cloud save choice ...
        SkateboardPlayerCloudData.eUserCloudSaveChoice previousCloudSaveChoice = this.data.cloudData.userSyncedWithCloud;
        bool previousFullPurchased = this.data.isFullPurchased;
        // Uses the current language and the default player name, so a reset profile skips the
        // system-language path that Create goes through.
        this.data = new SkateboardPlayerProfileData(Language.CurrentLanguage(), GetDefaultPlayerName());
        this.data.cloudData.userSyncedWithCloud = previousCloudSaveChoice;
        this.data.isFullPurchased = previousFullPurchased;
        // Deletes every PlayerPrefs key, not only those of the profile.
        PlayerPrefs.DeleteAll();
        
        // Add number of launches
        PlayerPrefs.SetInt(CONST.KEY_APP_RUN_COUNT, lNumberOfLaunch);

        // Runs after the data swap so the achievement manager is initialized with the new data
        // rather than the discarded object.
        RRPlugin.MiraTec.RRSingleton<SkateboardAchievementManager>.Instance.Initialize(this);

        // Save the reset profile (local + cloud if enabled)
        this.Save(Guid.NewGuid());
    }

    #endregion
    

    #region Cloud

    /// <summary>
    /// Overrides the whole save data with passed string value.
    /// The existing save data will be overwritten with this string.    
    /// </summary>
    public void OverrideSaveData(string aGameDataXML)
    {
        // The raw XML is logged only while RRCloud.s_doLogs is set.
        if (RRCloud.s_doLogs)
        {
            UnityEngine.Debug.Log("SkateboardPlayerProfile::OverrideSaveData::aGameDataXML:" + aGameDataXML);
        }
        // A null result leaves the current data untouched and only logs an error.
        SkateboardPlayerProfileData newData = aGameDataXML.FromXML<SkateboardPlayerProfileData>();
        if (newData != null)
        {
            UnityEngine.Debug.Log("Original data name: " + (data != null ? data.profileName : "null data"));
            data = newData;
            UnityEngine.Debug.Log("Overriding data with:" + data.profileName);
            // Writes straight to disk without Save, so play time, the GUID history and the cloud
            // upload are left as they are.
            this.SaveDataToDisk(data.ToXML());
            
            RRPlugin.MiraTec.RRSingleton<SkateboardAchievementManager>.Instance.Initialize(this);
            
            // Update app type only for multi app installations:
            if (CONST.APP_VERSION_TYPE == AppType.lite)
            {
                // Only in builds whose version type is lite: the app type follows the incoming
                // full-purchase flag, and reading IsFullPurchased may first migrate the legacy
                // key.
                CONST.APP_TYPE = IsFullPurchased ? AppType.full : AppType.lite;
                if (CONST.APP_TYPE == AppType.full)
                {
                    // On switching to full, the mediation controller is told so and the banner is
                    // closed, but only when mediation is implemented.
                    if (RRPlugins.GetInstance().MediationController.IsImplemented())
                    {
                        RRMediationController.IsFullVersion = true;
                        RRPlugins.GetInstance().MediationController.CloseBannerAd();
                    }
                }
            }
        }
        else
            UnityEngine.Debug.LogError("Could not override save data with :\n" + aGameDataXML);
    }
    
    /// <summary>
    /// Play time since the last stamp is added, device name and timestamp are set and the GUID is
    /// appended before the data is serialized and written. Upload follows only when the platform
    /// has cloud enabled, the caller allows it and the user's choice is yes.
    /// </summary>
    public void Save(System.Guid aSaveGuid, bool aCanUploadToCloud = true)
    {
        // Data without a cloud section gets one here, because every following step writes into it.
        if ( this.data.cloudData == null )
        {
            this.data.cloudData = new SkateboardPlayerCloudData();
        }
        
        // The whole span is added in seconds, including minutes and hours. Example: a span of
        // 2 minutes 5 seconds adds 125.
        TimeSpan elapsedTimeSinceLastSave = DateTime.Now - this.m_playTimeCounted;
        this.data.cloudData.TotalSecondsPlayed += (float)elapsedTimeSinceLastSave.TotalSeconds;
        this.data.cloudData.DeviceName = SystemInfo.deviceModel;
        this.data.cloudData.SomeDate = DateTime.Now;
        // Counting restarts from the very timestamp that was saved, so no time is counted twice.
        this.m_playTimeCounted = this.data.cloudData.SomeDate;
        this.data.cloudData.AddGUIDToHistory(aSaveGuid);
        // Serialized after all the stamps above, so the written data includes this save's GUID and
        // time.
        string saveDataXML = this.data.ToXML();
        this.SaveDataToDisk(saveDataXML);

        if (PluginDatabase.Instance.CurrentPlatformDefinition.CloudEnabled)
        {
            if (aCanUploadToCloud && this.data.cloudData.userSyncedWithCloud == SkateboardPlayerCloudData.eUserCloudSaveChoice.yes)
            {
                this.UploadSaveToCloud();
            }
        }
        // Flushes PlayerPrefs so this write and any other pending prefs reach storage.
        PlayerPrefs.Save();
    }

    /// <summary>
    /// Serializes the current data again rather than reusing the XML from Save, and sends Progress
    /// as a fraction: 25 becomes 0.25.
    /// </summary>
    public void UploadSaveToCloud()
    {
        string saveDataXML = data.ToXML();
        RRPlugin.MiraTec.RRSingleton<CloudController>.Instance.UploadCloudSave(data.profileName, saveDataXML, data.cloudData.TotalSecondsPlayed, this.Progress / 100F, data.cloudData.SaveGUIDHistory);
    }

    /// <summary>
    /// Shared by every instance; SaveDataToDisk and Load both overwrite it.
    /// </summary>
    protected static string encryptionKey = string.Empty;
    /// <summary>
    /// Writes under the fixed key PROFILES, so Load reads this data back only when it is given that
    /// key name.
    /// </summary>
    private void SaveDataToDisk(string aSaveXML)
    {
        // The crypto key is reset from the device identifier on every write, replacing whatever
        // Load set.
        encryptionKey = RRSystemInfo.deviceUniqueIdentifier;
        ObscuredPrefs.SetNewCryptoKey(encryptionKey);
        ObscuredPrefs.SetString("PROFILES", aSaveXML);
    }

    /// <summary>
    /// Stores the choice and switches the plugin's cloud mode to Disable whatever the choice is;
    /// the choice is written to disk only by the next Save.
    /// </summary>
    public void SetUserCloudSaveChoice(SkateboardPlayerCloudData.eUserCloudSaveChoice aUserCloudSaveChoice)
    {
        this.data.cloudData.userSyncedWithCloud = aUserCloudSaveChoice;
        RRPlugins.GetInstance().Cloud.Mode = RRCloud.eRRCloudMode.Disable;
    }

    public SkateboardPlayerCloudData.eUserCloudSaveChoice GetUserCloudSaveChoice()
    {
        return this.data.cloudData.userSyncedWithCloud;
    }

    #endregion


    #region Create & Load

    /// <summary>
    /// Passing LanguageCode.NONE makes the data constructor switch to the system language.
    /// </summary>
    public static SkateboardPlayerProfile Create()
    {
        return new SkateboardPlayerProfile(new SkateboardPlayerProfileData(LanguageCode.NONE, GetDefaultPlayerName()));
    }

    /// <summary>
    /// Returns null when nothing is stored, when deserialization yields null, or when it throws, in
    /// which case the error is logged with the saved text. The device lock is turned off and the
    /// crypto key set before reading, so both must suit how the value was written.
    /// </summary>
    public static SkateboardPlayerProfile Load(string aProfileKey, string encryptKey)
    {
        encryptionKey = encryptKey;

        ObscuredPrefs.lockToDevice = ObscuredPrefs.DeviceLockLevel.None;    // Because we have NOT set CryptoKey by default!
        ObscuredPrefs.SetNewCryptoKey(encryptKey);
        // The literal text null marks a missing value, so a stored value equal to that text is
        // also treated as missing.
        string savedString = ObscuredPrefs.GetString(aProfileKey, "null");
        if (savedString != "null")
        {
            SkateboardPlayerProfile profile = null;
            try
            {
                // FromXML may return null or throw; both paths end with a null profile.
                SkateboardPlayerProfileData profileData = savedString.FromXML<SkateboardPlayerProfileData>();
                if (profileData != null)
                {
                    profile = new SkateboardPlayerProfile(profileData);
                }
            }        
            catch(Exception e)
            {
                Debug.LogError(string.Format("XML deserialization error! [{0}]\nsavedString=[{1}]", e.Message, savedString));
            }   
            return profile; 
        }
        return null;
    }
    
    #endregion
    
    #region Private
    /// <summary>
    /// Index 0 or below returns the normal default and an index at or past the UpgradeSteps count
    /// returns the normal maximum. Between them the raw range is split evenly over the raw steps:
    /// raw default 20, raw max 60 and 4 raw steps give 10 per step, so index 2 gives 40.
    /// </summary>
    private float CalculateStat(int aCharacterIndex, int aUpgradeIndex, SkateboardStatDefinition aStat, SkateboardStatDefinition aRawStat)
    {
        if (aUpgradeIndex <= 0)
        {
            return aStat.DefaultValue;
        }

        if (aUpgradeIndex >= SkateboardGameDatabase.Instance.CharacterDefinitions[aCharacterIndex].UpgradeSteps.Count)
        {
            return aStat.MaxValue;
        }

        SkateboardStatDefinition statDef = aRawStat;
        List<SkateboardUpgradeStepDefinition> upgradeSteps = SkateboardGameDatabase.Instance.CharacterDefinitions[aCharacterIndex].RawUpgradeSteps;

        float baseValue = statDef.DefaultValue;
        float increment = (statDef.MaxValue - statDef.DefaultValue) / (float)upgradeSteps.Count;

        // Past the raw steps, characters with game-complete stats continue from the raw maximum
        // and spread the gap to the normal maximum over the game-complete steps: with normal max
        // 80 and 2 such steps, index 5 becomes 60 + 1 × 10 = 70.
        if (SkateboardGameDatabase.Instance.CharacterDefinitions[aCharacterIndex].HasGameCompleteStats && aUpgradeIndex > SkateboardGameDatabase.Instance.CharacterDefinitions[aCharacterIndex].RawUpgradeSteps.Count)
        {
            baseValue += statDef.MaxValue - statDef.DefaultValue;
            aUpgradeIndex -= upgradeSteps.Count;
            increment = (aStat.MaxValue - aRawStat.MaxValue) / (float)SkateboardGameDatabase.Instance.CharacterDefinitions[aCharacterIndex].GameCompleteUpgradeSteps.Count;
            statDef = aStat;
            upgradeSteps = SkateboardGameDatabase.Instance.CharacterDefinitions[aCharacterIndex].UpgradeSteps;
        }
        
        increment *= aUpgradeIndex;
        return baseValue + increment;
    }
    #endregion
    #endregion
    #endregion


    #region Cloud

    /// <summary>
    /// Cloud metadata stored inside the profile XML: play time, last save time, device, the user's
    /// upload choice and a capped history of save GUIDs.
    /// </summary>
    [Serializable]
    public class SkateboardPlayerCloudData
    {
        /// <summary>
        /// Not serialized to XML directly.
        /// Only the string date value is.
        /// </summary>
        [XmlIgnore]
        public DateTime SomeDate { get; set; }

        /// <summary>
        /// Only this string form is serialized, in a fixed invariant format, so fractional seconds
        /// are dropped and the text is the same in every culture. A value that fails to parse is
        /// logged and leaves the date as it was, which on load is the construction time.
        /// </summary>
        [XmlElement("SomeDate")]
        public string SomeDateString {
            get { return this.SomeDate.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture); }
            set {
                try {
                    this.SomeDate = DateTime.ParseExact(value, "yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);
                }
                catch(Exception e)
                {
                    Debug.LogError("RRCloudSave can't parse DateTime value:" + e.Message);
                }
            }
        }

        /// <summary>
        /// Accumulated by Save and sent with every upload.
        /// </summary>
        public float TotalSecondsPlayed = 0F;
        /// <summary>
        /// Indicates whether the save should be uploaded to the cloud.
        /// none - user is not asked yet
        /// yes  - should upload save data
        /// no   - should not upload save data
        /// </summary>
        public enum eUserCloudSaveChoice
        {
            none, yes, no
        }
        /// <summary>
        /// New cloud data defaults to yes, so uploading is on until the user chooses otherwise.
        /// </summary>
        public eUserCloudSaveChoice userSyncedWithCloud = eUserCloudSaveChoice.yes;
        /// <summary>
        /// Kept to at most 1000 entries by AddGUIDToHistory; the constructor argument only sets the
        /// starting capacity.
        /// </summary>
        public List<System.Guid> SaveGUIDHistory = new List<System.Guid>(1000);
        public string DeviceName = string.Empty;

        
        /// <summary>
        /// Sets the date to now so new data carries a valid timestamp before any save.
        /// </summary>
        public SkateboardPlayerCloudData()
        {
            this.SomeDate = DateTime.Now;
        }

        /// <summary>
        /// Returns the newest GUID; on an empty history it first creates and records one, so the
        /// call can change the data.
        /// </summary>
        public System.Guid GetCurrentGUID()
        {
            if (this.SaveGUIDHistory.Count == 0)
            {
                this.AddGUIDToHistory(System.Guid.NewGuid());
            }
            return this.SaveGUIDHistory[this.SaveGUIDHistory.Count - 1];
        }
        
        /// <summary>
        /// Drops the oldest entries until fewer than 1000 remain, then appends, so the list never
        /// exceeds 1000 and the newest GUID is always last.
        /// </summary>
        public void AddGUIDToHistory(System.Guid aGUID)
        {
            while (this.SaveGUIDHistory.Count >= 1000)
            {
                this.SaveGUIDHistory.RemoveAt(0);
            }
            this.SaveGUIDHistory.Add(aGUID);
        }
    }

    #endregion


    #region Data

    /// <summary>
    /// Plain public fields let XML serialization read and write them directly; the field
    /// initializers give the defaults of a new profile and of any field absent from a loaded save.
    /// </summary>
    [Serializable]
    public class SkateboardPlayerProfileData : RRSerializable
    {
        #region EXP

        public string profileName = string.Empty;
        /// <summary>
        /// New profiles start with 1500 EXP, both available and in total.
        /// </summary>
        public long profileEXP = DEFAULT_EXP;
        public long profileTotalEXP = DEFAULT_EXP;
        public long profileSpentEXP;
        public long careerPTS;
        public int currentCompletedSessions;

        #endregion


        #region Email

        public string email = string.Empty;
        public string facebookEmail = string.Empty;

        #endregion


        #region Selected

        public int currentCharacterIndex;
        public int currentLevelIndex;
        public int currentMultiplayerLevelIndex;
        public int currentTruckIndex;
        public int currentWheelIndex;
        public int currentBoardIndex;
        public StanceType currentStanceState;

        #endregion


        #region Tutorial & Tips

        public bool hasShownCreateProfile;
        public bool hasShownItemTips;
        public bool hasShownCharacterTips;
        public bool hasShownFireTVTips;
        public bool hasShownHostMultiplayerTips;
        public bool hasShownJoinMultiplayerTips;
        public bool hasShownTutorial;
        public bool hasShownSuperGregPopup;
        public bool hasGivenTwitterBonus;
        public bool hasGivenFacebookBonus;
        public bool hasShownSessionInfo;
        public bool hasShownRewardAvailablePopup;
        /// <summary>
        /// Stored true once the congrats screen has been handled; CanShownCongratsScreen reads it
        /// inverted.
        /// </summary>
        public bool canShownCongratsScreen;
        public bool hasShownBoardTips;

        public bool tutorialTask1Complete;
        public bool tutorialTask2Complete;
        public bool tutorialTask3Complete;
        public bool tutorialTask4Complete;
        public bool tutorialTask5Complete;
        public bool tutorialTask6Complete;
        public bool tutorialTask7Complete;

        #endregion


        #region IAP

        public bool iapDoubleEXP;
        public bool iapQuadEXP;
        public bool iapUnlimitedEXP;
        public bool iapUnlockLocations;
        public bool iapUnlockBoards;
        public bool iapUnlockCharacters;
        public bool hasBoughtFirstBundle;

        #endregion

        
        #region Options

        // SOUND
        public AudioLevel musicLevel = AudioLevel.MEDIUM;
        public AudioLevel soundLevel = AudioLevel.MEDIUM;

        // GAME
        public ToggleValue defaultLeaderboard = ToggleValue.ON;
        /// <summary>
        /// Unlike defaultLeaderboard, auto submit starts at the enum's default value.
        /// </summary>
        public ToggleValue autoSubmit;

        public SteeringSystem steeringSystem;
        public TruckLevel truckLevel = global::TruckLevel.MEDIUM;
        public ToggleValue videoSharing;
        public ToggleValue isUsingOwnMusic;

        public int uiLayoutIndex;
        public PlayingHand playingHand;

        public OpacityLevel opacity = OpacityLevel.MAX;
        public ToggleValue stickLock = ToggleValue.ON;

        // LANGUAGES
        public LanguageCode currentLanguage;

        // Lockers
        public LockerRoomState lockerRoomState;
        public BoardRoomState boardRoomState;
        
        // Units
        public UnitType unitType;

        #endregion


        #region Unlock & Version

        public bool hasUnlockedNewTrack;
        public bool hasNewScore;
        /// <summary>
        /// Written by purchases and by the IsFullPurchased migration, and carried over by
        /// ResetProfile.
        /// </summary>
        public bool isFullPurchased;
        public int unlockedItemCount;
        
        #endregion
        
        #region Character & Outfit

        /// <summary>
        /// Progress lists are filled by the Get*Progress lookups and searched by definition name,
        /// so their order carries no meaning.
        /// </summary>
        public List<SkateboardCharacterProgress> characterProgresses = new List<SkateboardCharacterProgress>();

        #endregion
        
        
        #region Shoe
        public List<SkateboardShoeProgress> shoeProgresses = new List<SkateboardShoeProgress>();
        
        #endregion
        

        #region Level

        public List<SkateboardLevelProgress> levelProgresses = new List<SkateboardLevelProgress>();

        #endregion
        
        
        #region Deck & Trucks

        public List<SkateboardBoardProgress> boardProgresses = new List<SkateboardBoardProgress>();
        public List<SkateboardTruckProgress> truckProgresses = new List<SkateboardTruckProgress>();
        public List<SkateboardWheelProgress> wheelProgresses = new List<SkateboardWheelProgress>();

        #endregion


        #region Outfit

        public List<SkateboardOutfitProgress> outfitProgresses = new List<SkateboardOutfitProgress>();

        #endregion


        #region Pickup

        /// <summary>
        /// TotalPickedItem counts every entry in this list, whatever level it belongs to.
        /// </summary>
        public List<SkateboardPickupProgress> pickupProgresses = new List<SkateboardPickupProgress>();

        #endregion


        #region Objective

        public List<SkateboardObjectiveProgress> objectiveProgresses = new List<SkateboardObjectiveProgress>();
        
        #endregion


        #region Achievement
        public List<SkateboardAchievementProgress> achievementProgresses = new List<SkateboardAchievementProgress>();

        #endregion
        

        #region Cloud

        /// <summary>
        /// Created here, and again by Save if a loaded save left it null.
        /// </summary>
        public SkateboardPlayerCloudData cloudData = new SkateboardPlayerCloudData();

        #endregion
        
        #region Default
        /// <summary>
        /// Needed for XML deserialization; it leaves every field at its initializer default.
        /// </summary>
        public SkateboardPlayerProfileData()
        {
        }

        /// <summary>
        /// Used for new and reset profiles. LanguageCode.NONE turns on the system-language default
        /// in the global Language settings and takes the resulting language; English then selects
        /// imperial units and every other language metric.
        /// </summary>
        public SkateboardPlayerProfileData(LanguageCode aLanguageCode, string aProfileName)
        {
            this.currentLanguage = aLanguageCode;
            this.profileName = aProfileName;
            if (this.currentLanguage == LanguageCode.NONE)
            {
                Language.settings.useSystemLanguagePerDefault = true;
                this.currentLanguage = Language.CurrentLanguage();
            }

            if (this.currentLanguage == LanguageCode.EN)
            {
                this.unitType = global::UnitType.IMPERIAL;
            }
            else
            {
                this.unitType = global::UnitType.METRIC;
            }

            // Video sharing is ON only when recording is EnabledByDefault for the current quality
            // level; any other setting turns it OFF.
            if (SkateboardQualitySettings.Instance.GetCurrentQuality().VideoRecording.GetValue() == eVideoRecordingSetting.EnabledByDefault)
            {
                this.videoSharing = ToggleValue.ON;
            }
            else
            {
                this.videoSharing = ToggleValue.OFF;
            }
        }
        #endregion
    }

    #endregion
}

#endregion
