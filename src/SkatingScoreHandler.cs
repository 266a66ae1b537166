/*
 * Scores a skateboarding run. Each executed trick becomes a SkatingTrick whose points come from
 * base and spin points, spin count, character stat bonuses, a speed- and time-driven multiplier
 * and a repeat penalty. When the next trick starts, the finished trick's points are folded into
 * the running combo. On landing, DoTricklistPerfect multiplies the combo by the combo multiplier
 * and starts timers, and Update later banks it into the total through DelayedTricklistPerfect. A
 * bail or a fall off the balance bar wipes the combo instead. Init must run before Update, because
 * it caches the HUD components, the profile stats and INSTANCE that every other method reads.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

/// <summary>
/// SkatingScoreHandler
/// 
/// This class manages the trick list, as well as the 
/// balance stance and total score.
/// 
/// When adding new tricks, the following would need updating:
/// compute_base_score()
/// format_string()
/// TrickEnd() (If its gonna have a different stat save EX: longest grind/manual)
/// 
/// </summary>
public class SkatingScoreHandler : MonoBehaviour
{
    /// <summary>
    /// Holds character stats twice: as absolute values, and as fractions between 0 and 1 in the
    /// Percent fields. Scoring in SkatingTrick.GetPoints and the balance ramp in UpdateBalance read
    /// only the Percent fields.
    /// </summary>
    public struct CharacterNormalizedStats
    {
        public float balance;
        public float spin;
        public float ollie;
        public float speed;
        public float balancePercent;
        public float spinPercent;
        public float olliePercent;
        public float speedPercent;
    }
    
    //Some time in seconds that needs to be waited before
    //applying any points to total after last occurence of multplying point builders like flips and spins
    private const float LAST_NO_BONUS_TIME_DELAY = 0.0f;
    /// <summary>
    /// Minimum distance the skater must move from the last recorded anchor before it counts toward
    /// BalanceDistance. The anchor only moves when this threshold is reached, so slow movement
    /// still adds up in steps of at least 0.1 instead of being lost.
    /// </summary>
    private const float MIN_DISTANCE_CALCULATION = 0.1f;
    /// <summary>
    /// Fraction of the multiplier reset delay below which the X label shakes. With
    /// m_delayedMultTime at 2.5, shaking starts once less than 0.875 seconds remain.
    /// </summary>
    public const float NORMALIZED_TIME_TO_SHAKE = .35f;
	/// <summary>
	/// Raised from TrickEnd, and only for tricks that scored more than zero points.
	/// </summary>
	public static System.Action<SkatingScoreHandler.SkatingTrick> OnTrickEnd = null;
	/// <summary>
	/// Raised with the multiplied combo amount just before it is added to the total score.
	/// </summary>
	public static System.Action<long> OnComboBank = null;	
	/// <summary>
	/// Raised at the end of do_compute_base_score, after the new trick's specs, multiplier and
	/// repeat count are filled in.
	/// </summary>
	public static System.Action<SkatingScoreHandler.SkatingTrick> OnTrickStart = null;
	
	/// <summary>
	/// Seconds after landing before DelayedTricklistPerfect banks the combo.
	/// </summary>
	private const float m_delayedTrickTime = 1.0f;
	/// <summary>
	/// Seconds after landing before the combo multiplier is cleared. It is longer than the bank
	/// delay, so a new trick started within this window keeps the multiplier.
	/// </summary>
	private const float m_delayedMultTime = 2.5f;
	/// <summary>
	/// Minimum seconds between two combo multiplier increments, so tricks scored in quick
	/// succession raise it only once.
	/// </summary>
	private const float gComboMultiplierBlockDelay = 0.1f;
	public SkatingEngine gScript;
	
    private string UIpts_text = string.Empty;
    /// <summary>
    /// Banked score, capped at CONST.MAX_TOTAL_POINTS in DelayedTricklistPerfect.
    /// </summary>
    private SecuredLong gTotalScore = new SecuredLong(true);
    /// <summary>
    /// Unmultiplied sum of the points of finished tricks in the current combo. The in-progress
    /// trick is added by CurrentComboTotal.
    /// </summary>
    private SecuredLong gCurCombo = new SecuredLong(true);
    /// <summary>
    /// Multiplied combo captured at landing and held until the bank delay runs out. It is zeroed
    /// after banking or on a reset.
    /// </summary>
    private SecuredLong gComboToBank = new SecuredLong(true);
	
    /// <summary>
    /// Trick in progress. Its points move into gCurCombo when the next trick is scored, and it is
    /// then reset and refilled.
    /// </summary>
    private SkatingTrick gCurTrick = new SkatingTrick();
	
	private SkateboardPlayerProfile currentProfile = null;
	private CharacterNormalizedStats currentProfileStats = new CharacterNormalizedStats();
	
    private SkateboardScoringMessageManager m_messageManager = null;
    /// <summary>
    /// Stance reported by setStance. Switch adds 0.2 to each new trick's multiplier.
    /// </summary>
    private eStance m_stance;
    private bool hadTimeup;
    private SpriteText UIscore_total, UIscore_current, UItrick_new, UItrick_prev, UItime, UIopponent, UIopponent_score;
    
    /// <summary>
    /// Time.time stamp taken when the multiplier drops to 1 or less while its slider is active. A
    /// later frame with a larger Time.time starts the fade, and 0 means no stamp is set.
    /// </summary>
    private float m_lastNoBonusTimeMult = 0.0f;
    private SpriteText m_comboBonusText = null;
    private SpriteText m_comboMultiplierText = null;
    private SpriteText m_xMultiplierText = null;
    private UIButton m_glow = null;
    private UIButton m_glow10 = null;
    private SnowboardScoringComboSlider m_comboBonusSlider = null;
    private SnowboardScoringComboSlider m_comboMultiplierSlider = null;
    private SnowboardScoringComboSlider m_xMultiplierSlider = null;
    private Animation m_xAnimation;
    private AutoShake m_xShake = null;
    private PointsRoller UIpoints_roller;
    private SpriteText stanceText;
    public Color color_timer;
    private UIButton balanceBar;
    private UIButton balanceKnob;
	
    /// <summary>
    /// Name of a trick waiting out its scoring delay. It is scored only if the engine still reports
    /// the same stat when the delay ends.
    /// </summary>
    private string m_delayedTrickExecuted = string.Empty;
    /// <summary>
    /// True from landing until the combo is banked. While it is set, multiplier and spin updates
    /// are ignored and format_string shows no trick name.
    /// </summary>
    private bool m_delayingTrick = false;
    /// <summary>
    /// Countdown to banking the combo. It is zeroed whenever a new trick is scored.
    /// </summary>
    private float m_curDelayedTrickTime = 0.0f;
	/// <summary>
	/// Countdown to clearing the combo multiplier. It is zeroed whenever a new trick is scored.
	/// </summary>
	private float m_curDelayedMultTime = 0.0f;
    /// <summary>
    /// Countdown to delayed_compute_base_score for tricks whose specs carry a delay.
    /// </summary>
    private float m_pendingTrickExecutedTime = 0;
	
    /// <summary>
    /// Combo multiplier. 0 means no combo has been scored yet. do_compute_base_score clamps it to
    /// the range 1 to 10.
    /// </summary>
    private int gComboMultiplier = 0;
    /// <summary>
    /// Multiplier value from the last frame the X label was shown. It is compared each frame to
    /// choose the up or down animation, and it is set to 0 while there is no combo so the next rise
    /// animates.
    /// </summary>
    private int gLastComboMultiplier = 1;
    private float gComboMultiplierIncTime = 0f;
	
    /// <summary>
    /// Counts consecutive scorings of the same raw trick id. It is maintained by check_trick_repeat
    /// and cleared on a bail.
    /// </summary>
    private int repeatCount = 0;
    private string prevTrick = string.Empty;

    /// <summary>
    /// Next slot to write in trickPool. It also bounds how many slots the repeat scan in
    /// do_compute_base_score checks, and it is reset to 0 when a combo ends.
    /// </summary>
    private int trickPoolIndex = 0;
    /// <summary>
    /// Ring buffer of recent formatted trick strings, used to count repeats within a combo.
    /// </summary>
    private string[] trickPool = new string[CONST.REPEAT_POOL_SIZE];
	
	/// <summary>
	/// Formatted names already scored in the current combo. A name already in the queue does not
	/// raise the combo multiplier. The queue is cleared 4 seconds after the last trick was added,
	/// or when the combo banks.
	/// </summary>
	private Queue<string> comboTrickQueue = new Queue<string>();
	private const float waitComboTrickQueueTime = 4f;
	private float lastComboTrickQueueTime = 0;
	
    /// <summary>
    /// Seconds left to show the previous trick name. It is set to 1 by PrevTrickText.
    /// </summary>
    private float prevTrickTimer = 0.0f;
    private string gLastTrick;
    private string gCurrentTrick;
    private string gTrickString, gLastTrickString;
    /// <summary>
    /// Number of tricks counted in the current combo. It is reset by ResetTrick and
    /// ResetTrickScoreVariables.
    /// </summary>
    private int trick_count;
    /// <summary>
    /// Repeat level passed to SkatingTrick.RepeatCount, where it scales points down.
    /// </summary>
    private int trick_repeat;
    private int reset_counter;
    /// <summary>
    /// Direction the balance knob is being pushed. none makes UpdateBalance pick a random side.
    /// </summary>
    private eKnobDir knobDir;
    private float knobInterpolationSpeed;
    private float knobSpeedVelocity;
    /// <summary>
    /// Knob drift speed for the current balance. It ramps from MinBalanceSpeed toward
    /// MaxBalanceSpeed over time.
    /// </summary>
    private float knobBalanceSpeedX;
    public bool trick_landed;
	
    private System.Collections.ArrayList msgQ = new System.Collections.ArrayList();
		
	// Infinite Balance
	private bool infiniteBalance = false;
	
	/// <summary>
	/// Set in Init to the last handler initialised.
	/// </summary>
	public static SkatingScoreHandler INSTANCE = null;

    /// <summary>
    /// Anchor used to measure balance distance. Vector3.zero marks it as unset, so the first
    /// balancing frame only records a position.
    /// </summary>
    private Vector3 m_lastBalancePosition = Vector3.zero;
	/// <summary>
	/// Seconds spent in the current grind or balance. It is reset whenever the skater stops
	/// balancing.
	/// </summary>
	private float m_balanceTime = 0.0f;
    
    public SkateboardScoringMessageManager MessageManager
    {
        get { return m_messageManager; }
    }

    /// <summary>
    /// Subscribes to the objective and achievement events. OnDisable removes the same handlers, and
    /// both lists must be kept in step.
    /// </summary>
    private void OnEnable()
    {
        SkateboardObjectiveManager.FindAllPickupsCompleted += OnFindAllPickupsCompleted;
        SkateboardObjectiveManager.MinimumComboCompleted += OnMinimumComboCompleted;
        SkateboardObjectiveManager.MinimumScoreCompleted += OnMinimumScoreCompleted;
        SkateboardObjectiveManager.MinimumMultiplierCompleted += OnMinimumMultiplierCompleted;
        SkateboardObjectiveManager.MinimumTrickCompleted += OnMinimumTrickCompleted;
        SkateboardObjectiveManager.TrickCompleted += OnTrickCompleted;
        SkateboardObjectiveManager.NoBailComplete += OnNoBailCompleted;
        SkateboardObjectiveManager.SecretAreaCompleted += OnSecretAreaCompleted;
        SkateboardObjectiveManager.SecretAreaTrickCompleted += OnSecretAreaTrickCompleted;
        SkateboardObjectiveManager.SpecialGrindCompleted += OnSpecialGrindCompleted;
        SkateboardObjectiveManager.LocationCompleted += OnLocationCompleted;
        RRPlugin.MiraTec.RRSingleton<SkateboardAchievementManager>.Instance.OnAchievementUnlock += OnAchievementUnlock;

        // Registers a cheat that flips infiniteBalance, which keeps the balance knob pinned at the
        // centre in UpdateBalance.
        SkateboardCheat.AddCheat("Toggle InfiniteBalance", () =>
            {
                infiniteBalance = !infiniteBalance;
            });
    }

    private void OnDisable()
    {		
		SkateboardCheat.RemoveCheat("InfiniteBalance");
        SkateboardObjectiveManager.FindAllPickupsCompleted -= OnFindAllPickupsCompleted;
        SkateboardObjectiveManager.MinimumComboCompleted -= OnMinimumComboCompleted;
        SkateboardObjectiveManager.MinimumScoreCompleted -= OnMinimumScoreCompleted;
        SkateboardObjectiveManager.MinimumMultiplierCompleted -= OnMinimumMultiplierCompleted;
        SkateboardObjectiveManager.MinimumTrickCompleted -= OnMinimumTrickCompleted;
        SkateboardObjectiveManager.TrickCompleted -= OnTrickCompleted;
        SkateboardObjectiveManager.NoBailComplete -= OnNoBailCompleted;
        SkateboardObjectiveManager.SecretAreaCompleted -= OnSecretAreaCompleted;
        SkateboardObjectiveManager.SecretAreaTrickCompleted -= OnSecretAreaTrickCompleted;
        SkateboardObjectiveManager.SpecialGrindCompleted -= OnSpecialGrindCompleted;
        SkateboardObjectiveManager.LocationCompleted -= OnLocationCompleted;
        RRPlugin.MiraTec.RRSingleton<SkateboardAchievementManager>.Instance.OnAchievementUnlock -= OnAchievementUnlock;
    }

    /// <summary>
    /// Shown with the objective2 message type, unlike the other objective handlers, and then checks
    /// whether the next level is unlocked.
    /// </summary>
    private void OnLocationCompleted()
    {
        m_messageManager.QueueMessage(new SkateboardScoringMessage(Language.Get("ingame_msg_Objective"), SkateboardScoringMessage.eMessageType.objective2, 0, SkateboardScoringMessage.eMessageEffect.pop_and_shake));
        CheckLevelUnlock();
    }

    /// <summary>
    /// Relies on Init having set currentProfile. It queues an unlock message when the profile
    /// reports the next level's conditions are met.
    /// </summary>
    private void CheckLevelUnlock()
    {
        if (currentProfile.CheckConditionForUnlockingNextLevel())
        {
            m_messageManager.QueueMessage(new SkateboardScoringMessage(Language.Get("ingame_msg_LocationUnlocked"), SkateboardScoringMessage.eMessageType.unlock, 0, SkateboardScoringMessage.eMessageEffect.pop_and_shake));
        }
    }

    private void OnFindAllPickupsCompleted()
    {
        m_messageManager.QueueMessage(new SkateboardScoringMessage(Language.Get("ingame_msg_foundAllHidden"), SkateboardScoringMessage.eMessageType.objective, 0, SkateboardScoringMessage.eMessageEffect.pop_and_shake));
        CheckLevelUnlock();
    }

    private void OnMinimumComboCompleted()
    {
        m_messageManager.QueueMessage(new SkateboardScoringMessage(Language.Get("ingame_msg_minCombo"), SkateboardScoringMessage.eMessageType.objective, 0, SkateboardScoringMessage.eMessageEffect.pop_and_shake));
        CheckLevelUnlock();
    }

    private void OnMinimumScoreCompleted()
    {
        m_messageManager.QueueMessage(new SkateboardScoringMessage(Language.Get("ingame_msg_minScore"), SkateboardScoringMessage.eMessageType.objective, 0, SkateboardScoringMessage.eMessageEffect.pop_and_shake));
        CheckLevelUnlock();
    }

    private void OnMinimumMultiplierCompleted()
    {
        m_messageManager.QueueMessage(new SkateboardScoringMessage(Language.Get("ingame_msg_minMultiplier"), SkateboardScoringMessage.eMessageType.objective, 0, SkateboardScoringMessage.eMessageEffect.pop_and_shake));
        CheckLevelUnlock();
    }

    private void OnMinimumTrickCompleted()
    {
        m_messageManager.QueueMessage(new SkateboardScoringMessage(Language.Get("ingame_msg_minTricks"), SkateboardScoringMessage.eMessageType.objective, 0, SkateboardScoringMessage.eMessageEffect.pop_and_shake));
        CheckLevelUnlock();
    }

    private void OnNoBailCompleted()
    {
        m_messageManager.QueueMessage(new SkateboardScoringMessage(Language.Get("ingame_msg_noBail"), SkateboardScoringMessage.eMessageType.objective, 0, SkateboardScoringMessage.eMessageEffect.pop_and_shake));
        CheckLevelUnlock();
    }

    /// <summary>
    /// Queues a generic header and then the objective's own description as two separate messages.
    /// </summary>
    private void OnTrickCompleted(string description)
    {
        m_messageManager.QueueMessage(new SkateboardScoringMessage(Language.Get("ingame_msg_trick"), SkateboardScoringMessage.eMessageType.objective, 0, SkateboardScoringMessage.eMessageEffect.pop_and_shake));
        m_messageManager.QueueMessage(new SkateboardScoringMessage(description, SkateboardScoringMessage.eMessageType.objective, 0, SkateboardScoringMessage.eMessageEffect.pop_and_shake));
        CheckLevelUnlock();
    }

    private void OnSecretAreaCompleted()
    {
        m_messageManager.QueueMessage(new SkateboardScoringMessage(Language.Get("ingame_msg_secretArea"), SkateboardScoringMessage.eMessageType.objective, 0, SkateboardScoringMessage.eMessageEffect.pop_and_shake));
        CheckLevelUnlock();
    }

    private void OnSecretAreaTrickCompleted()
    {
        m_messageManager.QueueMessage(new SkateboardScoringMessage(Language.Get("ingame_msg_trickGoal"), SkateboardScoringMessage.eMessageType.objective, 0, SkateboardScoringMessage.eMessageEffect.pop_and_shake));
        CheckLevelUnlock();
    }

    private void OnSpecialGrindCompleted()
    {
        m_messageManager.QueueMessage(new SkateboardScoringMessage(Language.Get("ingame_msg_trickGoal"), SkateboardScoringMessage.eMessageType.objective, 0, SkateboardScoringMessage.eMessageEffect.pop_and_shake));
        CheckLevelUnlock();
    }
    
    /// <summary>
    /// Looks up a component under a path relative to the HUD root. Transform.FindChild returns null
    /// for a path that does not exist, so the GetComponent call then throws.
    /// </summary>
    private T GetHudComponent<T>(string path) where T : Component
    {
        return SkatingGUIHandler.INSTANCE.HUD_GO.transform.FindChild(path).GetComponent<T>();
    }
    
    /// <summary>
    /// Must run before the first Update. It sets INSTANCE, builds the stat snapshot that drives
    /// scoring, caches every HUD element and resets the score state.
    /// </summary>
    public void Init()
    {
        INSTANCE = this;
		
		// Only want to set these once, when the game is initially set up
		currentProfile = SkateboardPlayerProfileManager.Instance.GetCurrentProfile();
		if( CONST.GAME_MODE == GameMode.Tutorial )
		{
			// The tutorial character's stats are converted to fractions from its definition.
			// Balance uses the full MaxValue, while ollie, spin and speed use half of it. Each
			// absolute value is a linear mix between the global min and max, for example
			// balancePercent 0.6 with min 1 and max 3 gives 2.2.
			currentProfileStats.balancePercent = SkateboardGameDatabase.Instance.CharacterDefinitions[ PLAYER_CONST.TUTORIAL_CHARACTER_INDEX ].BalanceStats.MaxValue / 100f;
			currentProfileStats.balance = currentProfileStats.balancePercent * (SkateboardGameplayDatabase.Instance.GlobalMaxBalance - SkateboardGameplayDatabase.Instance.GlobalMinBalance) + SkateboardGameplayDatabase.Instance.GlobalMinBalance;
			
			currentProfileStats.olliePercent = SkateboardGameDatabase.Instance.CharacterDefinitions[ PLAYER_CONST.TUTORIAL_CHARACTER_INDEX ].OllieStats.MaxValue / 2 / 100f;
			currentProfileStats.ollie = currentProfileStats.olliePercent * (SkateboardGameplayDatabase.Instance.GlobalMaxOllie - SkateboardGameplayDatabase.Instance.GlobalMinOllie) + SkateboardGameplayDatabase.Instance.GlobalMinOllie;
			
			currentProfileStats.spinPercent = SkateboardGameDatabase.Instance.CharacterDefinitions[ PLAYER_CONST.TUTORIAL_CHARACTER_INDEX ].SpinStats.MaxValue / 2 / 100f;
			currentProfileStats.spin = currentProfileStats.spinPercent * (SkateboardGameplayDatabase.Instance.GlobalMaxSpin - SkateboardGameplayDatabase.Instance.GlobalMinSpin) + SkateboardGameplayDatabase.Instance.GlobalMinSpin;
			
			currentProfileStats.speedPercent = SkateboardGameDatabase.Instance.CharacterDefinitions[ PLAYER_CONST.TUTORIAL_CHARACTER_INDEX ].SpeedStats.MaxValue / 2 / 100f;
			currentProfileStats.speed = currentProfileStats.speedPercent * (SkateboardGameplayDatabase.Instance.GlobalMaxSpeed - SkateboardGameplayDatabase.Instance.GlobalMinSpeed) + SkateboardGameplayDatabase.Instance.GlobalMinSpeed;
		}
		else
		{
			currentProfileStats.balance = currentProfile.Balance;
			currentProfileStats.balancePercent = currentProfile.BalancePercent;
			
			currentProfileStats.ollie = currentProfile.Ollie;
			currentProfileStats.olliePercent = currentProfile.OlliePercent;
			
			currentProfileStats.spin = currentProfile.Spin;
			currentProfileStats.spinPercent = currentProfile.SpinPercent;
			
			currentProfileStats.speed = currentProfile.Speed;
			currentProfileStats.speedPercent = currentProfile.SpeedPercent;
		}
		
		// CharacterNormalizedStats is a struct, so gCurTrick receives a copy. This line must
		// follow the stat setup above, and later changes to currentProfileStats will not reach the
		// trick.
		gCurTrick.CurrentProfileStats = currentProfileStats;
        // A new message manager component is added to the HUD object on every Init call.
        m_messageManager = SkatingGUIHandler.INSTANCE.HUD_GO.AddComponent<SkateboardScoringMessageManager>();
        UIscore_total = GetHudComponent<SpriteText>("TOP/SCORE/UI_score");
        UIscore_current = GetHudComponent<SpriteText>("TOP/SCORE/UI_current");
        UItrick_new = GetHudComponent<SpriteText>("TOP/TRICKS/UI_trickname_new");
        UItrick_prev = GetHudComponent<SpriteText>("TOP/TRICKS/UI_trickname_previous");
        UItime = GetHudComponent<SpriteText>("TOP/UI_timer");
        m_comboBonusText = GetHudComponent<SpriteText>("COMBO/COMBOBONUS_TEXT");
        m_comboMultiplierText = GetHudComponent<SpriteText>("COMBO/MULTIPLIER_TEXT");
        m_xMultiplierText = GetHudComponent<SpriteText>("COMBO/X_PIVOT/X_TEXT");
        m_glow = GetHudComponent<UIButton>("COMBO/MULTIPLIER_TEXT/GLOW");
        m_glow10= GetHudComponent<UIButton>("COMBO/MULTIPLIER_TEXT/GLOW_10");
        
        m_comboBonusSlider = new SnowboardScoringComboSlider(m_comboBonusText, true);
        m_comboMultiplierSlider = new SnowboardScoringComboSlider(m_comboMultiplierText, true);
        m_xMultiplierSlider = new SnowboardScoringComboSlider(m_xMultiplierText, true);
        
        m_comboBonusSlider.State = SnowboardScoringComboSlider.eState.None;
        m_comboMultiplierSlider.State = SnowboardScoringComboSlider.eState.None;
        m_xMultiplierSlider.State = SnowboardScoringComboSlider.eState.None;
        
        m_xAnimation = GetHudComponent<Animation>("COMBO/X_PIVOT");
        m_xShake = GetHudComponent<AutoShake>("COMBO/X_PIVOT");
        
        // Without UI animations, a null m_xAnimation makes UpdateComboMultiplier skip the X_UP and
        // X_DOWN animations and their sounds.
        if (!SnowboardScoringComboSlider.HasUIAnimations)
        {
            m_xAnimation = null;
        }
        
        UIopponent = GetHudComponent<SpriteText>("TOP/OPPONENT/UI_opponent");
        UIopponent_score = GetHudComponent<SpriteText>("TOP/OPPONENT/UI_opponent_score");
        UIpts_text = Language.Get("ingame_pts_text");
        
        UIpoints_roller = SkatingGUIHandler.INSTANCE.HUD_GO.transform.FindChild("TOP/SCORE").gameObject.AddComponent<PointsRoller>();
        
        balanceBar = SkatingGUIHandler.INSTANCE.HUD_GO.transform.FindChild("BALANCEBAR/UI_balance_bar").GetComponent<UIButton>();
        balanceKnob = SkatingGUIHandler.INSTANCE.HUD_GO.transform.FindChild("BALANCEBAR/UI_balance_bar_knob").GetComponent<UIButton>();
        // Fetched before setStance is called below, because setStance writes to this label.
        stanceText = GetHudComponent<SpriteText>("TOP/STANCE_TEXT");

        gCurTrick.Reset();
        gCurCombo.Data = 0;
        gComboMultiplier = 0;
        gCurrentTrick = "none";
        gLastTrick = "none";
        gTrickString = gLastTrickString = string.Empty;
        trick_landed = false;
        hadTimeup = false;
        UIscore_total.Text = "000000";
        UIscore_current.Text = "00000";
        NewTrickText = string.Empty;
        PrevTrickText = string.Empty;
        UItime.Text = "00:00";
        UIopponent.Text = string.Empty;
        UIopponent_score.Text = string.Empty;
        setStance(eStance.Regular);
        // Captures the timer label's colour from the scene so that TimeText can restore it on
        // every set.
        color_timer = UItime.color;
        trick_count = 0;
        trick_repeat = 0;
        knobBalanceSpeedX = 0.001f;
		
        if (CONST.GAME_MODE == GameMode.MultiPlayer)
        {
            UIopponent.Text = OnlineConnectionManager.multiplayerOpponent.OpponentName;
        }
    }

    /// <summary>
    /// Hides the combo labels until UpdateComboMultiplier sees a multiplier above 1.
    /// </summary>
    public void StartGame()
    {
        SetComboTextVisible(false);
    }

    // Update is called once per frame
    void Update()
    {	
        // While paused nothing runs, so all countdowns and the balance knob freeze.
        if (gScript.gPause)
        {
            return; 
        }

        // UpdateBalance can bail the combo through DoTricklistFail during the same frame.
        // UpdateScoreTimer then adds its multiplier growth to the freshly reset trick.
        UpdateComboMultiplier();
        UpdatePrevTrickTimer();
        UpdateBalance();
        UpdateScoreTimer();
        UIpoints_roller.UpdatePoints();
        UpdateDelayedTrickTime();
        UpdateForcedMessages();
    }
    
    private void SetComboTextVisible(bool bIsVisible)
    {
        m_comboBonusText.gameObject.SetActive(bIsVisible);
        m_comboMultiplierText.gameObject.SetActive(bIsVisible);
        m_xMultiplierText.gameObject.SetActive(bIsVisible);
    } 

    /// <summary>
    /// Picks the pinned HUD message in priority order: waiting for the multiplayer opponent, then
    /// time up (the tutorial shows nothing here), then the balance prompt, otherwise none. It runs
    /// every frame, so the message follows state changes immediately.
    /// </summary>
    private void UpdateForcedMessages()
    {
        if (CONST.GAME_MODE == GameMode.MultiPlayer && MultiplayerController.LocalState == MultiplayerController.eMultiplayerState.introskip)
        {
            m_messageManager.ForcedMessage = new SkateboardScoringMessage(Language.Get("ingame_msg_WaitForOpponent"), SkateboardScoringMessage.eMessageType.timeup, 0, SkateboardScoringMessage.eMessageEffect.none);
        }
        else if (CONST.GAME_STATE == GameState.ENDING)
        {
            if (CONST.GAME_MODE != GameMode.Tutorial)
            {
                m_messageManager.ForcedMessage = new SkateboardScoringMessage(Language.Get("ingame_msg_TimeUp"), SkateboardScoringMessage.eMessageType.timeup, 0, SkateboardScoringMessage.eMessageEffect.none);
                m_comboBonusText.Hide(true);
                m_comboMultiplierText.Hide(true);
                m_xMultiplierText.Hide(true);
            }
            else
            {
                m_messageManager.ForcedMessage = null;
            }
        }
        else if (gScript.IsGrind || gScript.IsBalance)
        {
            m_messageManager.ForcedMessage = new SkateboardScoringMessage(Language.Get("ingame_msg_Balance"), SkateboardScoringMessage.eMessageType.balance, 0, SkateboardScoringMessage.eMessageEffect.none);
        }
        else
        {
            m_messageManager.ForcedMessage = null;
        }
    }

    /// <summary>
    /// Runs three independent countdowns: a delayed trick score, the multiplier reset and the combo
    /// bank. If a delayed trick is dropped because the engine's stat changed, the bank and reset
    /// timers that compute_base_score started keep running and still fire.
    /// </summary>
    private void UpdateDelayedTrickTime()
    {
        if (m_pendingTrickExecutedTime > 0.0f)
        {
            m_pendingTrickExecutedTime -= Time.deltaTime;
            if (m_pendingTrickExecutedTime <= 0.0f)
            {
                delayed_compute_base_score();	
                m_pendingTrickExecutedTime = 0.0f;
            }		
        }
        if (m_curDelayedMultTime > 0.0f)
        {
            m_curDelayedMultTime -= Time.deltaTime;
            if (m_curDelayedMultTime <= 0.0f)
            {
                m_curDelayedMultTime = 0.0f;
                ResetTrickScoreVariables();
            }
        }
        if (m_curDelayedTrickTime > 0.0f)
        {
            m_curDelayedTrickTime -= Time.deltaTime;
            if (m_curDelayedTrickTime <= 0.0f)
            {
                DelayedTricklistPerfect();
                m_curDelayedTrickTime = 0.0f;
            }
        }
    }

    /// <summary>
    /// Counts down only while the current trick has no points, so the previous trick's name stays
    /// visible as long as a new trick is scoring.
    /// </summary>
    private void UpdatePrevTrickTimer()
    {
        if (prevTrickTimer > 0.0f)
        {
            if (gCurTrick.GetPoints() == 0)
            {
                prevTrickTimer -= Time.deltaTime;
                if (prevTrickTimer <= 0.0f)
                {
                    prevTrickTimer = 0.0f;
                    PrevTrickText = string.Empty;
                }
            }
        }
    }

    /// <summary>
    /// Grows the current trick's multiplier each frame by a per-second rate for its type. For
    /// example, a rate of 0.5 held for 2 seconds adds 1.0. The default branch covers grinds or
    /// balances whose trick type is not one of the listed cases.
    /// </summary>
    private void UpdateScoreTimer()
    {
        switch (gScript.TrickType)
        {
            case eTrickType.grind:
                IncreaseTrickMultiplier(Time.deltaTime * CONST.GRIND_SCORE_MULT_PER_SECOND);
                break;
            case eTrickType.grab:
                IncreaseTrickMultiplier(Time.deltaTime * CONST.GRAB_SCORE_MULT_PER_SECOND);
                break;
            case eTrickType.manual:
                IncreaseTrickMultiplier(Time.deltaTime * CONST.MANUAL_SCORE_MULT_PER_SECOND);
                break;
            case eTrickType.plant:
                IncreaseTrickMultiplier(Time.deltaTime * CONST.PLANT_SCORE_MULT_PER_SECOND);
                break;
            default:
                if (gScript.IsGrind)
                {
                    IncreaseTrickMultiplier(Time.deltaTime * CONST.GRIND_SCORE_MULT_PER_SECOND);
                }
                else if (gScript.IsBalance)
                {
                    IncreaseTrickMultiplier(Time.deltaTime * CONST.MANUAL_SCORE_MULT_PER_SECOND);
                }
                break;
        }
    }

    /// <summary>
    /// Runs the balance minigame for grinds and balances. The knob drifts sideways at a speed that
    /// ramps with time, input steers it, and leaving the bar's half-width bails the trick. The same
    /// method also tracks how far the skater has travelled for the current trick.
    /// </summary>
    private void UpdateBalance()
    {
        balanceBar.gameObject.SetActive(gScript.IsGrind || gScript.IsBalance);
        balanceKnob.gameObject.SetActive(gScript.IsGrind || gScript.IsBalance);
        // When not balancing, the knob is re-centred and all ramp and steering state is cleared,
        // so the next balance starts from rest.
        if (!gScript.IsGrind && !gScript.IsBalance)
        {
            m_balanceTime = 0;
            m_lastBalancePosition = Vector3.zero;
            balanceKnob.transform.position =
                new Vector3(0, balanceKnob.transform.position.y, balanceKnob.transform.position.z);
            knobBalanceSpeedX = 0;
            knobDir = eKnobDir.none;
            knobSpeedVelocity = 0;
            knobInterpolationSpeed = 0;
            return;
        }
        m_balanceTime += Time.deltaTime;

        if (m_lastBalancePosition == Vector3.zero)
        {
            m_lastBalancePosition = gScript.transform.position;
            gCurTrick.BalanceDistance = 0;
        }
        else
        {
            // Distance is added only when the skater has moved at least MIN_DISTANCE_CALCULATION
            // from the anchor, and only then does the anchor move.
            var diff = gScript.transform.position - m_lastBalancePosition;
            var delta = diff.magnitude;
            if (delta >= MIN_DISTANCE_CALCULATION)
            {
                gCurTrick.BalanceDistance += delta;
                m_lastBalancePosition = gScript.transform.position;
            }
        }
		
		// Start with default multiplier
		float balanceMultiplier = 1.0f;
		float maxTimeToMaxSpeed = 0f;
		// Trick types not listed keep a multiplier of 1 and a zero ramp time. With a zero ramp
		// time the curve input is 1, so the ramp is at full speed immediately.
		switch( gScript.TrickType )
		{
			case eTrickType.plant:
				balanceMultiplier = SkateboardGameplayDatabase.Instance.BalanceTimeMultPlant;
				maxTimeToMaxSpeed = SkateboardGameplayDatabase.Instance.MinMaxPlantDelay;
				break;
			
			case eTrickType.manual:
				balanceMultiplier = SkateboardGameplayDatabase.Instance.BalanceTimeMultManual;
				maxTimeToMaxSpeed = SkateboardGameplayDatabase.Instance.MinMaxManualDelay;
				break;
			
			case eTrickType.grind:
				balanceMultiplier = SkateboardGameplayDatabase.Instance.BalanceTimeMultGrind;
				maxTimeToMaxSpeed = SkateboardGameplayDatabase.Instance.MinMaxGrindDelay;
				break;
		}

        // The knob stays still for DelayBeforeBalanceAccel seconds, and then ramp time is counted
        // from zero.
        var balanceTime = Mathf.Max(m_balanceTime - SkateboardGameplayDatabase.Instance.DelayBeforeBalanceAccel, 0);
        if (balanceTime > 0)
        {
			// Scales the ramp length by the balance stat. For example, balancePercent 0.5, a stat
			// multiplier of 2 and GlobalMaxBalance 1 give 0.5 + 0.5 × 2 = 1.5. With
			// maxTimeToMaxSpeed 2, the curve input reaches 1 after 3 seconds of ramp.
			float maxBalanceSpeed = currentProfileStats.balancePercent + (1 - currentProfileStats.balancePercent) * SkateboardGameplayDatabase.Instance.MinMaxBalanceCharacterStatMultiplier;
			maxBalanceSpeed *= SkateboardGameplayDatabase.Instance.GlobalMaxBalance;
			float normalizedTime = 1;
			if ( maxTimeToMaxSpeed > 0 )
			{
				normalizedTime = balanceTime / ( maxTimeToMaxSpeed * maxBalanceSpeed );
			}

            normalizedTime = SkateboardGameplayDatabase.Instance.BalanceCurve.Evaluate(Mathf.Clamp01(normalizedTime));
            // Blends from MinBalanceSpeed to MaxBalanceSpeed by the curve output. An output of
            // 0.25 gives 0.25 × Max + 0.75 × Min.
            knobBalanceSpeedX = normalizedTime * SkateboardGameplayDatabase.Instance.MaxBalanceSpeed + (Mathf.Clamp01(1 - normalizedTime) * SkateboardGameplayDatabase.Instance.MinBalanceSpeed);
			
			// Speed up divided by trick category ( balance, manual, grind, etc )
			knobBalanceSpeedX *= balanceMultiplier;
        }
        else
        {
            knobBalanceSpeedX = 0;
        }
		
		// For plants, BalanceDistance holds the ramp seconds past the start delay instead of a
		// distance.
		if( gScript.IsPlant && gCurTrick != null )
		{
			gCurTrick.BalanceDistance = balanceTime;
		}

        // Input priority: buttons or the stick through RRInput with a 0.25 axis threshold, then
        // accelerometer tilt, then the on-screen left and right buttons.
        float inputDir = 0;
        if (RRInput.Instance.IsInputAvailable())
        {
            if (RRInput.Instance.GetKey(RRInput.eKey.Action0) || RRInput.Instance.GetAxis(RRInput.eAxis.Axis0) < -.25f)
            {
                inputDir = -1;
            }
            else if (RRInput.Instance.GetKey(RRInput.eKey.Action2) || RRInput.Instance.GetAxis(RRInput.eAxis.Axis0) > .25f)
            {
                inputDir = 1;
            }
        }
        else if (CONST.STERRING_TYPE == SteeringSystem.TILT)
        {
            inputDir = Input.acceleration.x;
        }
        else if (gScript.button_L)
        {
            inputDir = -1;
        }
        else if (gScript.button_R)
        {
            inputDir = 1;
        }

        // Input inside the deadzone keeps the previous direction. Reversing direction zeroes the
        // SmoothDamp velocity, so the turn starts from rest instead of carrying momentum.
        if (inputDir < -SkateboardGameplayDatabase.Instance.BalanceTiltDeadzone)
        {
            if (knobDir == eKnobDir.right)
            {
                knobSpeedVelocity = 0;
            }

            knobDir = eKnobDir.left;
        }
        else if (inputDir > SkateboardGameplayDatabase.Instance.BalanceTiltDeadzone)
        {
            if (knobDir == eKnobDir.left)
            {
                knobSpeedVelocity = 0;
            }

            knobDir = eKnobDir.right;
        }

        // Random.Range with integers excludes its upper bound, so dir falls in -5 to 4. Values 1
        // to 4 (4 in 10) push left, and the other 6 in 10 push right.
        if (knobDir == eKnobDir.none)
        {
            var dir = UnityEngine.Random.Range(-5, 5);

            if (dir > 0)
            {
                knobDir = eKnobDir.left;
            }
            else
            {
                knobDir = eKnobDir.right;
            }
        }

        if (gScript.IsGrind || gScript.IsBalance)
        {
            var newBalanceBarBarPos = 0f;

            // The knob keeps moving while it lies within half the bar width, scaled by
            // CONST.DELTA_RATIO. Once past that, the balance or grind is released and the combo
            // bails.
            if (Mathf.Abs(balanceKnob.transform.position.x) < (balanceBar.width / 2.0f * CONST.DELTA_RATIO))
            {
                switch (knobDir)
                {
                    case eKnobDir.left:
                        // Eases the steering value toward -1 (left) or +1 (right). The
                        // interpolation time is expressed in sixtieths of a second.
                        knobInterpolationSpeed = Mathf.SmoothDamp(
                            knobInterpolationSpeed,
                            -1.0f,
                            ref knobSpeedVelocity,
                            SkateboardGameplayDatabase.Instance.BalanceKnobDirectionInterpTime * (1.0f / 60.0f));
                        break;

                    case eKnobDir.right:
                        knobInterpolationSpeed = Mathf.SmoothDamp(
                            knobInterpolationSpeed,
                            1.0f, 
                            ref knobSpeedVelocity,
                            SkateboardGameplayDatabase.Instance.BalanceKnobDirectionInterpTime * (1.0f /  60.0f));
                        break;
                }

                // Multiplying by Time.deltaTime × 60 makes the step equal one 60 fps frame's
                // worth, whatever the frame rate.
                newBalanceBarBarPos = balanceKnob.transform.position.x + 
                    (knobInterpolationSpeed * knobBalanceSpeedX) * Time.deltaTime * 60 * CONST.DELTA_RATIO;
                
                if (infiniteBalance)
                {
                    newBalanceBarBarPos = 0;
                }

                balanceKnob.transform.position = new Vector3(newBalanceBarBarPos, balanceKnob.transform.position.y, balanceKnob.transform.position.z);
            }
            else
            {
                if (gScript.IsBalance)
                {
                    gScript.release_balance_grind("balance", 1);
                }
                else if (gScript.IsGrind)
                {
                    gScript.release_balance_grind("grind", 1);
                }

                DoTricklistFail();
            }
        }
    }

    /// <summary>
    /// Drives the combo HUD each frame. It shows the multiplier and its glow above 1, animates
    /// rises and drops, shakes while the reset countdown nears its end, fades the combo labels
    /// after the multiplier falls, and clears the combo trick queue after inactivity.
    /// </summary>
    private void UpdateComboMultiplier()
    {
		// Counts down from waitComboTrickQueueTime after each trick is added to the queue. It goes
		// below zero once, which triggers the clear near the end of this method.
		if( lastComboTrickQueueTime >= 0)
		{
			lastComboTrickQueueTime -= Time.deltaTime;
		}
		
        if (gComboMultiplier > 1)
		{
			SetComboTextVisible(true);
			
			m_lastNoBonusTimeMult = 0.0f;
			
			m_xMultiplierText.Text = string.Format("{0}X", gComboMultiplier.ToString() );
			
			// 10 is the clamp ceiling in do_compute_base_score, so this glow marks the maximum.
			if( gComboMultiplier != 10 )
			{
				m_glow.gameObject.SetActive(true);
				m_glow10.gameObject.SetActive(false);
			}
			else
			{
				m_glow.gameObject.SetActive(false);
				m_glow10.gameObject.SetActive(true);
			}

            // Shakes when less than NORMALIZED_TIME_TO_SHAKE of the reset countdown remains and
            // the skater is not balancing. Tricks that are still in progress never shake.
            if (m_curDelayedMultTime / m_delayedMultTime < NORMALIZED_TIME_TO_SHAKE &&
                !gScript.IsGrind && !gScript.IsBalance && m_curDelayedMultTime > 0)
            {
                m_xShake.Shake();
            }
            else
            {
                m_xShake.StopShake();
            }
			
			if( gLastComboMultiplier != gComboMultiplier )
			{
				if (m_xAnimation != null)
				{
					if (gLastComboMultiplier < gComboMultiplier)
					{
						if (!m_xMultiplierText.IsHidden())
						{
							UISoundController.GetInstance().PlaySoundById(UISound.MULTIPLIER_GAIN);
							m_xAnimation.Stop();
							m_xAnimation.Play("X_UP", PlayMode.StopAll);
						}
					}
					else
					{
						if (!m_xMultiplierText.IsHidden())
						{
							UISoundController.GetInstance().PlaySoundById(UISound.MULTIPLIER_LOST);
							m_xAnimation.Stop();
							m_xAnimation.Play("X_DOWN", PlayMode.StopAll);
						}
					}
				}
				gLastComboMultiplier = gComboMultiplier;
			}
			if (m_comboMultiplierSlider.State == SnowboardScoringComboSlider.eState.None)
			{
				m_comboMultiplierSlider.State = SnowboardScoringComboSlider.eState.SlidingIn;
			}
			if (m_comboBonusSlider.State == SnowboardScoringComboSlider.eState.None)
			{				
				m_comboBonusSlider.State = SnowboardScoringComboSlider.eState.SlidingIn;
			}
			if (m_xMultiplierSlider.State == SnowboardScoringComboSlider.eState.None)
			{				
				m_xMultiplierSlider.State = SnowboardScoringComboSlider.eState.SlidingIn;
			}
		}
		else
		{
			gLastComboMultiplier = 0;
			if (m_comboMultiplierSlider.State == SnowboardScoringComboSlider.eState.Active)
			{
				// The first frame at or below 1 only stamps the time. A later frame with a larger
				// Time.time starts the fade.
				if (m_lastNoBonusTimeMult == 0.0f)
				{
					m_lastNoBonusTimeMult = Time.time;
				}
				else if (m_lastNoBonusTimeMult < Time.time)
				{
					m_lastNoBonusTimeMult = 0.0f;
				
					m_comboMultiplierSlider.State = SnowboardScoringComboSlider.eState.Fade;
				}
			}
			
			// Once the multiplier slider leaves Active, the bonus and X labels fade with it.
			// Losing the multiplier forfeits the combo display.
			if (m_comboMultiplierSlider.State != SnowboardScoringComboSlider.eState.Active)
			{
				//If was active but it lost multiplier, then it forfeits combo
				if (m_comboBonusSlider.State == SnowboardScoringComboSlider.eState.Active)
				{
					m_comboBonusSlider.State = SnowboardScoringComboSlider.eState.Fade;				
					UISoundController.GetInstance().PlaySoundById(UISound.MULTIPLIER_LOST);
				}
				
				if (m_xMultiplierSlider.State == SnowboardScoringComboSlider.eState.Active)
				{
					m_xMultiplierSlider.State = SnowboardScoringComboSlider.eState.Fade;				
				}
			}
		
		}
		// No new trick for 4 seconds, so repeated names may raise the multiplier again.
		if(comboTrickQueue.Count > 0 && lastComboTrickQueueTime < 0f)
		{
			comboTrickQueue.Clear();
			lastComboTrickQueueTime = 0;
		}
        // The sliders advance every frame so their slide-in and fade states animate.
        m_comboBonusSlider.Update();
        m_comboMultiplierSlider.Update();
        m_xMultiplierSlider.Update();
    }
    
    public string OpponentScoreText
    {
        set
        {
            UIopponent_score.Text = value;
        }
    }

    public string NewTrickText {
        get
        {
            return UItrick_new.Text;
        }
        set
        {
            UItrick_new.Text = value;
        }
    }

    /// <summary>
    /// A non-empty name shows for 1 second, counted only while the current trick has no points. An
    /// empty name stops the timer.
    /// </summary>
    public string PrevTrickText {
        set
        {
            UItrick_prev.Text = value;
            if (value != string.Empty)
            {
                prevTrickTimer = 1.0f;
            }
            else
            {
                prevTrickTimer = 0.0f;
            }
        }
    }
    
    /// <summary>
    /// Resets the colour as well as the text, so any colour change made elsewhere lasts only until
    /// the next update.
    /// </summary>
    public string TimeText
    {
        set
        {
            UItime.color = color_timer;
            UItime.Text = value;
        }
    }

    public long TotalScore
    {
        get { return gTotalScore.Data; }
        set { gTotalScore.Data = value; }
    }

    /// <summary>
    /// Increments on consecutive identical trick ids, and resets to 0 on a different one.
    /// </summary>
    private void check_trick_repeat(string trickName)
    {
        if (trickName == prevTrick)
        {
            repeatCount++;
        }
        else
        {
            repeatCount = 0;
        }
        prevTrick = trickName;
    }

    /// <summary>
    /// Clears the pool's strings but not trickPoolIndex, and also empties the combo trick queue. It
    /// is called on a bail.
    /// </summary>
    private void ClearTrickPools()
    {
        for (int i = 0; i < CONST.REPEAT_POOL_SIZE; i++)
        {
            trickPool[i] = string.Empty;
        }
		comboTrickQueue.Clear();
    }

    /// <summary>
    /// Entry point when the engine executes a trick. A zero delay scores it now. Otherwise it is
    /// remembered for delayed_compute_base_score, and for tricks with points the bank and reset
    /// timers start too. For example, a delay of 0.2 scores the trick 0.2 seconds later if it is
    /// still active.
    /// </summary>
    public void compute_base_score(string trickExecuted)
    {
        m_delayedTrickExecuted = string.Empty;
        var trickSpecs = TRICKS.GetPoints(trickExecuted);
        
        if (trickSpecs.delay == 0)
        {
            do_compute_base_score(trickExecuted);
        }
        else
        {
            if (trickSpecs.points > 0)
            {
                m_curDelayedTrickTime = m_delayedTrickTime;				
				m_curDelayedMultTime = m_delayedMultTime;
            }

            m_delayedTrickExecuted = trickExecuted;
            m_pendingTrickExecutedTime = trickSpecs.delay;			
        }


    }

    /// <summary>
    /// Scores the delayed trick only if the engine's current stat still names it. Otherwise it
    /// drops the trick without scoring.
    /// </summary>
    private void delayed_compute_base_score()
    {
        if ((gScript.MyStat == m_delayedTrickExecuted) && 
            (m_delayedTrickExecuted != string.Empty))
        {
            do_compute_base_score(m_delayedTrickExecuted);
        }
        else
        {
            m_delayedTrickExecuted = string.Empty;
        }
    }

    /// <summary>
    /// Closes the previous trick into the combo and starts the new one. It computes the repeat
    /// level, the speed-based multiplier and the combo multiplier step, refreshes the HUD and
    /// raises OnTrickStart.
    /// </summary>
    private void do_compute_base_score(string trickExecuted)
    {
        TrickSpecs trickSpecs = TRICKS.GetPoints(trickExecuted);

        m_delayingTrick = false;
		
		// Records statistics and raises OnTrickEnd for the outgoing trick before it is reset
		// below.
		TrickEnd();

        // The finished trick's points join the unmultiplied combo sum. The combo multiplier is
        // applied only in CurrentComboTotal.
        gCurCombo.Data += gCurTrick.GetPoints();
        gCurTrick.Reset();

        // Chaining a trick cancels any pending bank and multiplier reset, so the combo continues.
        m_curDelayedTrickTime = 0;
        m_curDelayedMultTime = 0;
        trick_landed = false;

        check_trick_repeat(trickExecuted);

        gCurrentTrick = trickSpecs.localizedName;

        trick_count++;

        if (CONST.GAME_MODE == GameMode.ArcadeMode)
        {
            if (SkateboardObjectiveManager.MinimumTrickCheck != null)
            {
                SkateboardObjectiveManager.MinimumTrickCheck(trick_count);
            }
        }

        // From the second trick on, the outgoing trick's name moves to the previous-name label.
        if (trick_count > 1)
        {
            gLastTrick = gTrickString;
            PrevTrickText = gTrickString;
        }

        gLastTrickString = gTrickString;

        format_string();

        // Each matching slot adds 1 to trick_repeat, on top of its current value. For example, a
        // name already present twice raises it by 2.
        bool isInPool = false;
        for (int i = 0; i < trickPoolIndex; i++)
        {
            if (trickPool[i] == gTrickString)
            {
                isInPool = true;
                trick_repeat++;
            }
        }

        // Outside the pool, an immediate repeat of the last string raises the level by 1, up to 4.
        // Any other trick clears it.
        if (!isInPool)
        {
            if (gLastTrickString == gTrickString)
            {
                trick_repeat = Mathf.Min(trick_repeat + 1, 4);
            }
            else
            {
                trick_repeat = 0;
            }
        }

        if (gScript.TrickType != eTrickType.plant)
        {
            // Mathf.Lerp clamps its t to 0 to 1, so raw lies in 0 to 1.5 and norm equals the
            // smaller of raw and 1. For example, MySpeed 0.5 gives 0.75, and MySpeed 0.8 gives raw
            // 1.2, so norm is 1. Full multiplier is reached from speed 2/3 upward. Plants always
            // get 1.
            var raw = Mathf.Lerp(0, 1.5f, gScript.MySpeed);
            var norm = Mathf.Lerp(0, 1, raw >= 1.5f ? 1 : raw);

            gCurTrick.TrickMultiplier = norm;
        }
        else
        {
            gCurTrick.TrickMultiplier = 1;
        }

        if (m_stance == eStance.Switch)
        {
            gCurTrick.TrickMultiplier += 0.2f;
        }

        gCurTrick.TrickType = trickSpecs.trickType;
        gCurTrick.SpecialTrick = trickSpecs.specialTrick;
        gCurTrick.TrickBasePoints.Data = trickSpecs.points;
        gCurTrick.TrickSpinPoints.Data = trickSpecs.spinPoints;
        gCurTrick.RepeatCount = trick_repeat;
        gCurTrick.LocalizedText = gTrickString;

        // Writes the ring buffer and wraps the index at CONST.REPEAT_POOL_SIZE.
        trickPool[trickPoolIndex] = gTrickString;
        trickPoolIndex = (trickPoolIndex + 1) % CONST.REPEAT_POOL_SIZE;

        // The multiplier steps up only if the combo already has points, the block delay has
        // passed, the name is new to this combo, and the skater is moving or planting. A combo's
        // first trick therefore leaves it at 0, and the clamp below lifts it to 1.
        if (gCurCombo.Data > 0 && Time.time >= gComboMultiplierIncTime + gComboMultiplierBlockDelay && 	
            (!comboTrickQueue.Contains(gTrickString)))
        {
            if (gScript.MySpeed > 0 || gScript.IsPlant)
            {
                gComboMultiplier++;
                gComboMultiplierIncTime = Time.time;
            }
        }

        gComboMultiplier = Mathf.Clamp(gComboMultiplier, 1, 10);

        // Every scored name is added to the queue, including duplicates, and the 4 second clear
        // timer restarts.
        comboTrickQueue.Enqueue(gTrickString);

        Debug.Log("Trick Queue: " + comboTrickQueue.Count);

        lastComboTrickQueueTime = waitComboTrickQueueTime;

        ComputeCurrentTrick();
		
        // Raise trick start event
		if( OnTrickStart != null )
	    {
		    OnTrickStart( gCurTrick );
	    }
    }

    /// <summary>
    /// Builds the HUD trick label. Grabs and flip tricks prefix the spin in degrees, for example
    /// spinCount 2 gives "360 " plus the name. Other types get a leading space. The label is empty
    /// while delaying, for the placeholder "none", or for plain AIR with no spin.
    /// </summary>
    public void format_string()
    {
        var tg = string.Empty;
        string spin = string.Empty;

        switch (gCurTrick.TrickType)
        {
            case eTrickType.grab:
            case eTrickType.trick:
                if (gScript.spinCount > 0)
                {
                    spin = (gScript.spinCount * 180).ToString();
                }

                break;
        }

        if (!m_delayingTrick)
        {
            if (((gCurrentTrick != "AIR") || (gScript.spinCount != 0)) &&
                (gCurrentTrick != "none"))
            {
                tg = spin + " " + gCurrentTrick;
            }
        }
		
        gTrickString = tg;
        NewTrickText = tg;
    }

    /// <summary>
    /// Discards the whole combo without banking it. The roller shows zero current points against
    /// the unchanged total. The repeat pool and the combo trick queue are left as they are.
    /// </summary>
    public void ResetTrick()
    {
        m_delayingTrick = false;
        m_curDelayedTrickTime = 0;
        m_curDelayedMultTime = 0;
        gCurrentTrick = "none";
        gCurTrick.Reset();
        gCurCombo.Data = 0;
        gComboToBank.Data = 0;
        gComboMultiplier = 0;
        trick_count = 0;
        UIpoints_roller.SetCurrentCombo(0, gTotalScore.Data);
    }
	
	/// <summary>
	/// (combo sum + in-progress points) × combo multiplier, capped at CONST.MAX_TRICK_POINTS. For
	/// example, 1200 and 300 at ×3 give 4500. The result is 0 while the multiplier is still 0.
	/// </summary>
	public long CurrentComboTotal
	{
		get
		{
			return (long)Mathf.Min( (float)((gCurCombo.Data + gCurTrick.GetPoints()) * gComboMultiplier), (float)CONST.MAX_TRICK_POINTS);
		}
	}
    
    /// <summary>
    /// Refreshes the points roller with the multiplied combo. Each call made while no named trick
    /// is active counts toward trick_count. With more than one trick and points in the combo sum,
    /// it queues the trick combo message carrying the current total.
    /// </summary>
    private void ComputeCurrentTrick()
    {
        if (gCurrentTrick == "none")
        {
            trick_count++;
        }
		
        var points = CurrentComboTotal;
        UIpoints_roller.SetCurrentCombo(points, gTotalScore.Data + points);

        //Adding TrickCombo
        if (trick_count > 1 && points > 0 && gCurCombo.Data > 0)
        {
            m_messageManager.QueueMessage(new SkateboardScoringMessage(Language.Get("ingame_msg_trickcombo"), SkateboardScoringMessage.eMessageType.special_trick, CurrentComboTotal, SkateboardScoringMessage.eMessageEffect.pop));
        }
    }

    /// <summary>
    /// Banks the combo captured at landing. It picks a praise tier by threshold, checking the
    /// highest first, updates the best combo and objectives, adds the amount to the capped total,
    /// and rolls the HUD points. It then closes the last trick and clears the per-combo state.
    /// </summary>
    private void DelayedTricklistPerfect()
    {
        m_curDelayedTrickTime = 0;
        m_delayingTrick = false;

        if (gComboToBank.Data > 0)
        {
            bool bSendComboMessage = true;
            string message = string.Empty;

            if (gComboToBank.Data >= CONST.MIN_MONSTER_SCORE)
            {
                message = Language.Get("ingame_msg_MonsterCombo");
            }
            else if (gComboToBank.Data >= CONST.MIN_MEGA_SCORE)
            {
                message = Language.Get("ingame_msg_MegaCombo");
            }
            else if (gComboToBank.Data >= CONST.MIN_SICK_SCORE)
            {
                message = Language.Get("ingame_msg_Sick");
            }
            else if (gComboToBank.Data >= CONST.MIN_AWESOME_SCORE)
            {
                message = Language.Get("ingame_msg_Awesome");
            }
            else
            {
                bSendComboMessage = false;
            }

            if (bSendComboMessage)
            {
                // Drops queued messages of lower priority than balance so the praise message shows
                // promptly.
                m_messageManager.ClearMessagesLowerThanType(SkateboardScoringMessage.eMessageType.balance);
                m_messageManager.QueueMessage(new SkateboardScoringMessage(message, SkateboardScoringMessage.eMessageType.trick_completed, gComboToBank.Data, SkateboardScoringMessage.eMessageEffect.pop_and_shake));
            }

        }

        // Save Best Combo
        if (gComboToBank.Data > SkatingScore.BEST_COMBO.Data)
        {
            SkatingScore.BEST_COMBO.Data = gComboToBank.Data;
        }

        if (CONST.GAME_MODE == GameMode.ArcadeMode)
        {
            if (SkateboardObjectiveManager.MinimumMultiplierCheck != null)
            {
                SkateboardObjectiveManager.MinimumMultiplierCheck(gComboMultiplier);
            }
        }

        if (gComboToBank.Data >= PLAYER_CONST.MIN_COMBO_ACHI_SCORE && CONST.GAME_MODE == GameMode.ArcadeMode)
        {
            if (SkateboardObjectiveManager.MinimumComboCheck != null)
            {
                SkateboardObjectiveManager.MinimumComboCheck(gComboToBank.Data);
            }
        }

        if ((gComboToBank.Data > 0))
        {
			// Raise combo bank event
			if( OnComboBank != null )
			{
			    OnComboBank(gComboToBank.Data);
			}
			
            // Adds the bank, or uses CONST.MAX_TOTAL_POINTS if the sum would reach or pass it.
            gTotalScore.Data = ((gTotalScore.Data + gComboToBank.Data) < CONST.MAX_TOTAL_POINTS) ? (gTotalScore.Data + gComboToBank.Data) : CONST.MAX_TOTAL_POINTS;
            UISoundController.GetInstance().PlaySoundById(UISound.POINT_ADDED);
            if ((gTotalScore.Data >= PLAYER_CONST.MIN_ACHI_SCORE && CONST.GAME_MODE == GameMode.ArcadeMode))
            {
                if (SkateboardObjectiveManager.MinimumScoreCheck != null)
                {
                    SkateboardObjectiveManager.MinimumScoreCheck(gTotalScore.Data);
                }
            }
            SkatingScore.TOTAL_SCORE.Data = gTotalScore.Data;
            UIpoints_roller.SetCurrentCombo(gComboToBank.Data, gTotalScore.Data);
            UIpoints_roller.Roll();
        }

        // gCurTrick still holds the landed trick here, because DoTricklistPerfect does not reset
        // it, so its statistics and OnTrickEnd fire now.
        TrickEnd();

		comboTrickQueue.Clear();
        // The bank timer fires with the reset countdown still running, so this call keeps the
        // multiplier. The later reset from UpdateDelayedTrickTime clears it.
        ResetTrickScoreVariables();
        gComboToBank.Data = 0;
        PrevTrickText = gTrickString;

    }

    /// <summary>
    /// Runs only for tricks with points. Grinds record the longest slide or grind, and manuals the
    /// longest manual, as the rounded BalanceDistance. The trick is then passed to the arcade trick
    /// objective and to OnTrickEnd.
    /// </summary>
    private void TrickEnd()
    {
        if (gCurTrick.GetPoints() > 0)
        {
            switch (gCurTrick.TrickType)
            {
                case eTrickType.grind:
                    if (gScript.rail_script.isSliding)
                    {
                        SkatingScore.LONGEST_SLIDE = Mathf.Max(SkatingScore.LONGEST_SLIDE, Mathf.RoundToInt(gCurTrick.BalanceDistance));
                    }
                    else
                    {
                        SkatingScore.LONGEST_GRIND = Mathf.Max(SkatingScore.LONGEST_GRIND, Mathf.RoundToInt(gCurTrick.BalanceDistance));
                    }
                    break;

                case eTrickType.manual:
                    SkatingScore.LONGEST_MANU = Mathf.Max(SkatingScore.LONGEST_MANU, Mathf.RoundToInt(gCurTrick.BalanceDistance));
                    break;
            }

            if (CONST.GAME_MODE == GameMode.ArcadeMode)
            {
                if (SkateboardObjectiveManager.TrickCheck != null)
                {
                    SkateboardObjectiveManager.TrickCheck(this.gCurTrick);
                }
            }
			
			if( OnTrickEnd != null )
			{
			    OnTrickEnd(gCurTrick);
			}
        }
    }

    /// <summary>
    /// Clears the per-combo trick state. The multiplier is zeroed only once its reset countdown has
    /// expired, which lets a quick follow-up trick keep it. Resetting trickPoolIndex makes the next
    /// repeat scan start empty.
    /// </summary>
    private void ResetTrickScoreVariables()
    {
        if (m_curDelayedMultTime <= 0f)
        {
            gComboMultiplier = 0;
        }
		
        gCurTrick.Reset();
        gCurCombo.Data = 0;
        gCurrentTrick = "none";
        trick_count = 0;
        NewTrickText = string.Empty;

        trickPoolIndex = 0;
    }

    /// <summary>
    /// Called on landing. With nothing to bank it only tidies up, promoting a visible name to the
    /// previous label. Otherwise it counts a landed trick, freezes scoring and captures the
    /// multiplied combo. It also starts the bank and reset countdowns, which UpdateDelayedTrickTime
    /// finishes.
    /// </summary>
    public void DoTricklistPerfect()
    {
        if (CurrentComboTotal == 0)
        {
            if (NewTrickText.Trim() != string.Empty)
            {
                PrevTrickText = gTrickString;
            }
            ResetTrickScoreVariables();
            return;
        }
        else if (trick_count > 0)
        {
            trick_landed = true;
            SkatingScore.TRICK_LANDED++;
        }

        m_delayingTrick = true;
        gComboToBank.Data = CurrentComboTotal;
        m_curDelayedTrickTime = m_delayedTrickTime;
        m_curDelayedMultTime = m_delayedMultTime;
    }

    /// <summary>
    /// Called on a bail. If tricks were counted it records the bail, announces the points lost with
    /// the amount that would have banked, and clears all repeat tracking. With no tricks it just
    /// clears both labels. In both cases the combo is wiped unbanked.
    /// </summary>
    public void DoTricklistFail()
    {
        if (trick_count > 0)
        {
            SkatingScore.TRICK_BAILED++;
            if (CurrentComboTotal > 0)
            {
                m_messageManager.ClearMessagesLowerThanType(SkateboardScoringMessage.eMessageType.points_lost);
                m_messageManager.QueueMessage(new SkateboardScoringMessage(Language.Get("ingame_msg_PointsLost"), SkateboardScoringMessage.eMessageType.points_lost, CurrentComboTotal, SkateboardScoringMessage.eMessageEffect.pop_and_shake));
            }
			repeatCount = 0;
			trick_repeat = 0;
			prevTrick = string.Empty;
			ClearTrickPools();
        }
        else
        {
            NewTrickText = string.Empty;
            PrevTrickText = string.Empty;
        }

        ResetTrick();

        trick_landed = true;
    }
    
    /// <summary>
    /// Wipes the combo and both labels without counting a bail or showing a loss message.
    /// </summary>
    public void DoTricklistReset()
    {
        NewTrickText = string.Empty;
        PrevTrickText = string.Empty;

        ResetTrick();

        trick_landed = true;
    }

    /// <summary>
    /// Ignored while a landed combo waits to bank, so its value stays frozen. Otherwise it adds to
    /// the current trick's multiplier and refreshes the HUD.
    /// </summary>
    public void IncreaseTrickMultiplier(float aIncrease)
    {
        if (m_delayingTrick)
        {
            return;
        }

        gCurTrick.TrickMultiplier = gCurTrick.TrickMultiplier + aIncrease;
        ComputeCurrentTrick();
    }

    /// <summary>
    /// Sets the spin count that GetPoints multiplies by spin points. It is ignored while delaying.
    /// </summary>
    public void SetTrickSpinCount(int aSpinCount)
    {
        if (m_delayingTrick)
        {
            return;
        }

        gCurTrick.TrickSpins.Data = aSpinCount;
        ComputeCurrentTrick();
    }

    /// <summary>
    /// Finishes scoring at the end of a run. An unlanded combo with points is landed, and any
    /// waiting bank is forced at once instead of waiting for its timers. In arcade mode a run
    /// without bails reports to the no-bail objective.
    /// </summary>
    public void end_game()
    {
        if (!m_delayingTrick && CurrentComboTotal > 0)
        {
            DoTricklistPerfect();
        }

        if (m_delayingTrick)
        {
            m_curDelayedTrickTime = 0;
            m_curDelayedMultTime = 0;
            DelayedTricklistPerfect();
        }

        Debug.Log("end_game");

        if (CONST.GAME_MODE == GameMode.ArcadeMode)
        {
            if ((SkatingScore.TRICK_BAILED == 0) && (SkateboardObjectiveManager.NoBailCheck != null))
            {
                SkateboardObjectiveManager.NoBailCheck(0);
            }
        }

        UIpoints_roller.SetCurrentCombo(0, gTotalScore.Data);
    }

    public void setStance(eStance stance)
    {
        m_stance = stance;

        switch (stance)
        {
            case eStance.Regular:
                stanceText.Text = Language.Get("ingame_regular_text");
                break;
            case eStance.Switch:
                stanceText.Text = Language.Get("ingame_switch_text");
                break;
            case eStance.Goofy:
                stanceText.Text = Language.Get("ingame_goofy_text");
                break;
        }
    }

    /// <summary>
    /// Counts party letters up to 5. Reaching the fifth letter shows the completion message, and
    /// the others show the single-letter message.
    /// </summary>
    public void OnPartyLetterPickup(int aPartyLetterIndex)
    {
        SkatingGUIHandler.INSTANCE.OnItemPickup(aPartyLetterIndex);

        SkatingScore.PARTY_LETTER_COUNT = Mathf.Min(SkatingScore.PARTY_LETTER_COUNT + 1, 5);

        if (SkatingScore.PARTY_LETTER_COUNT == 5)
        {
            m_messageManager.QueueMessage(new SkateboardScoringMessage(Language.Get("ingame_msg_party_letter"), SkateboardScoringMessage.eMessageType.pickup, 0, SkateboardScoringMessage.eMessageEffect.pop_and_shake));
        }
        else
        {
            m_messageManager.QueueMessage(new SkateboardScoringMessage(Language.Get("ingame_msg_party_1letter"), SkateboardScoringMessage.eMessageType.pickup, 0, SkateboardScoringMessage.eMessageEffect.pop_and_shake));
        }
    }

    private void OnAchievementUnlock(SkateboardAchievement aAchievement)
    {
        m_messageManager.QueueMessage(new SkateboardScoringMessage(Language.Get("ingame_msg_achievement_completed"), SkateboardScoringMessage.eMessageType.achievement, 0, SkateboardScoringMessage.eMessageEffect.pop_and_shake));
    }
	
	private enum eKnobDir
    {
        none,
        left,
        right
    }
	
	/// <summary>
	/// One trick's scoring inputs. GetPoints recomputes the value from them on every call.
	/// </summary>
	public class SkatingTrick
	{
		
		public CharacterNormalizedStats CurrentProfileStats;
		
		public SecuredLong TrickBasePoints = new SecuredLong(true);
		public SecuredLong TrickSpinPoints = new SecuredLong(true);
		public SecuredLong TrickSpins = new SecuredLong(true);
		public int RepeatCount;
		public float TrickMultiplier = 1f;
		public float BalanceDistance; 
		public string LocalizedText = string.Empty;
		public eTrickType TrickType = eTrickType.none;
		public eSpecialTrick SpecialTrick = eSpecialTrick.none;
		
		/// <summary>
		/// Spin points × spins are added to base points. For example, 100 + 50 × 2 = 200. Grabs and
		/// flip tricks scale by 1 + spins × TrickSpinMultiplier, so 0.5 gives 400. A stat bonus of,
		/// say, 1.2 gives 480, and TrickMultiplier 1.5 gives 720. RepeatCount 1 out of a maximum of
		/// 4 keeps 75%, which gives 540, truncated to a long.
		/// </summary>
		public long GetPoints()
		{
			float pts = TrickBasePoints.Data;
			
			pts += (float)TrickSpinPoints.Data * (float)TrickSpins.Data;
			
			switch (TrickType)
			{
                case eTrickType.grab:
                case eTrickType.trick:
					pts *= 1 + (TrickSpins.Data * SkateboardGameplayDatabase.Instance.TrickSpinMultiplier);
					break;
			}
			
			
			float statBonus = 1;
			statBonus += CurrentProfileStats.speedPercent * SkateboardGameplayDatabase.Instance.TrickSpeedStatMultiplier;
			
			if( TrickType == eTrickType.manual || TrickType == eTrickType.grind || TrickType == eTrickType.plant )
			{
				statBonus += CurrentProfileStats.balancePercent * SkateboardGameplayDatabase.Instance.TrickBalanceStatMultiplier;
			}
			
			if( TrickType == eTrickType.trick || TrickType == eTrickType.grab )
			{
				statBonus += CurrentProfileStats.olliePercent * SkateboardGameplayDatabase.Instance.TrickOllieStatMultiplier;
			}
			
			pts *= statBonus;
			
			pts *= TrickMultiplier;
			
			// A maximum of 0 turns the repeat penalty off and avoids dividing by zero. A
			// RepeatCount at or above the maximum scores 0.
			if( SkateboardGameplayDatabase.Instance.MaxTrickRepeatCount > 0 )
			{
				pts *= 1 - Mathf.Clamp01( RepeatCount * ( 1f / SkateboardGameplayDatabase.Instance.MaxTrickRepeatCount ) );
			}
			
			return (long)pts;
		}
		
		/// <summary>
		/// Clears the numeric inputs only. LocalizedText, TrickType, SpecialTrick and the stat
		/// snapshot keep their values until the next trick overwrites them.
		/// </summary>
		public void Reset()
		{
			TrickBasePoints.Data = 0;
			TrickSpinPoints.Data = 0;
			TrickSpins.Data = 0;
			TrickMultiplier = 1;
			RepeatCount = 0;
			BalanceDistance = 0;
		}
	}
}
