/*
 * Runs the skate shop screen, which sells EXP bundles and unlock items through in-app purchases
 * and offers free EXP through rewarded video and an offer wall. Start finds the profile, button
 * and buy-text panels under the prefab, wires the buttons and price labels, then runs a queue of
 * startup popups. A pack button leads through OnBuy and an optional confirm popup to PurchaseItem,
 * which locks input until a plugin purchase event or a 10 second timeout calls CleanUpShop. Every
 * EXP gain is added to m_cashGainAmount, shown as a "+" label and then counted into the profile
 * EXP text frame by frame in Update. ConfigButtons must run before ConfigBuyExp, which reads
 * whether the free-EXP button was left active.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Text;
using System.Xml.XPath;
using LanvoFen;
using GameAnalyticsSDK;

using RRPlugin;
using RRMediation;
using static RRCore;
using RRMessaging;

/// <summary>
/// Screen controller for the shop; input, popup, purchase and mediation callbacks are hooked up
/// only while the component is enabled.
/// </summary>
public class SkateShopHandler : UIController
{
	public enum eShopState
	{
		EXPTab,
		ItemTab
	}
	
	/// <summary>
	/// Only read by ConfigBuyExp to choose the title key; it starts on the EXP tab.
	/// </summary>
	private eShopState currentState = eShopState.EXPTab;
	
	private GameObject profileGO;
	private GameObject buttonsGO;
	private GameObject panelBuyExpGO;
	private GameObject offerBtn;
	
	/// <summary>
	/// Roll-up state for Update: amountToRoll is what is still left to count, incrementEXP is the
	/// per-frame step and currentEXP is how much has been counted so far.
	/// </summary>
	private float amountToRoll = 0;
	private float incrementEXP = 0;
	private float currentEXP = 0;
	/// <summary>
	/// Set by HideCashGain and cleared by Update once amountToRoll reaches zero; while it is true,
	/// Update rewrites both EXP labels every frame.
	/// </summary>
	private bool isCalculatingEXP = false;
	
	private SpriteText expSubTextExt;
	private SpriteText expText;
	
	private GameObject packages;
	private GameObject _buy1, _buy2, _buy3, _buy4, _buy5, _buy6, _buy7, _buy8;
	private SpriteText textSubtitle;
	private SpriteText shopDesc;
	private SpriteText shopDescFreeExp;
	
	/// <summary>
	/// Remembered by OnBuy so that OnPurchaseConfirm, which the confirm popup calls with no
	/// arguments, and OnPurchaseDone know which product was chosen.
	/// </summary>
	private IAPKeys.ProductKeys lastSelectedBundle;
	
	/// <summary>
	/// Navigation entry that was highlighted when a popup opened, restored by OnPopupDone.
	/// </summary>
	private UIButtonNavigation m_lastNav = null;
	
	/// <summary>
	/// Set only when the player asks for a video, so that a video-ready or video-failed event
	/// arriving at any other time does nothing.
	/// </summary>
	private bool m_wantedToWatch;
	
	/// <summary>
	/// Language keys for each product's display name, used in the purchase confirm message; each
	/// key that OnBuy1 to OnBuy8 pass has an entry here.
	/// </summary>
	private Dictionary<IAPKeys.ProductKeys, string> m_IAPPopupIDs = new Dictionary<IAPKeys.ProductKeys, string>();
	
	/// <summary>
	/// Pending EXP gain that has not yet been counted into the profile label; several gains within
	/// three seconds add up here.
	/// </summary>
	private SecuredInt m_cashGainAmount = default(SecuredInt);
	
	public override void Awake()
	{
		// The dictionary is filled before base.Awake, so it is ready before any later lifecycle
		// call can reach OnBuy.
		m_IAPPopupIDs[IAPKeys.ProductKeys.bundle_poser] = "in_app_popop_poseur_bundle";
		m_IAPPopupIDs[IAPKeys.ProductKeys.bundle_amateur] = "in_app_popop_amateur_bundle";
		m_IAPPopupIDs[IAPKeys.ProductKeys.bundle_novice] = "in_app_popop_novice_bundle";
		m_IAPPopupIDs[IAPKeys.ProductKeys.bundle_semipro] = "in_app_popop_semipro_bundle";
		m_IAPPopupIDs[IAPKeys.ProductKeys.bundle_pro] = "in_app_popop_pro_bundle";
		m_IAPPopupIDs[IAPKeys.ProductKeys.bundle_master] = "in_app_popop_master_bundle";
		m_IAPPopupIDs[IAPKeys.ProductKeys.bundle_legend] = "in_app_popop_legend_bundle";
		m_IAPPopupIDs[IAPKeys.ProductKeys.bundle_halloffame] = "in_app_popop_halloffame_bundle";
		m_IAPPopupIDs[IAPKeys.ProductKeys.iap_upgrade_item] = "in_app_popop_upgrade_item_7";
		m_IAPPopupIDs[IAPKeys.ProductKeys.iap_doubleexp_items] = "in_app_popop_doubleexp_items_1";
		m_IAPPopupIDs[IAPKeys.ProductKeys.iap_quadexp_items] = "in_app_popop_quadexp_items_2";
		m_IAPPopupIDs[IAPKeys.ProductKeys.iap_unlimitedexp_items] = "in_app_popop_unlimitedexp_items_3";
		m_IAPPopupIDs[IAPKeys.ProductKeys.iap_allunlocked] = "in_app_popop_unlockriders_items_6";
		m_IAPPopupIDs[IAPKeys.ProductKeys.iap_unlockallrentals] = "in_app_popop_unlocklocation_items_4";
		m_IAPPopupIDs[IAPKeys.ProductKeys.iap_unlockallboards] = "in_app_popop_unlockboards_items_5";
		
		CONST.GAME_STATE = GameState.UI;
		// Set before base.Awake so the base class sees this screen's prefab name when it runs.
		prefabName = "SKATE_SHOP_";
		base.Awake();
	}
	
	public override void Start()
	{
		base.Start();
		
		// On displays with overscan, the title and bottom bar are moved inward before any child
		// lookups.
		if(RRDeviceDatabase.Instance.CurrentDefinition.HasOverscan()) {
			AdaptElementsForTV();
		}
		
		profileGO = Utils.FindChildByName(prefabGO, "PROFILE_INFO");
		buttonsGO = Utils.FindChildByName(prefabGO, "BUTTONS");
		panelBuyExpGO = Utils.FindChildByName(prefabGO, "PANEL_BUY_EXP");
		
		// Order matters: ConfigProfile caches the EXP labels used by UpdateCashGain, and
		// ConfigButtons decides whether the free-EXP button is shown before ConfigBuyExp reads
		// that state.
		ConfigProfile();
		ConfigButtons();
		ConfigBuyExp();
		ConfigPrices();
		
		if(CONST.APP_TYPE == CONST.APP_TYPE_FREE && !isTV) {
			// Show The VG Ad
			TryShowBannerAd(true);
		}
		
		// With ads available, the top black bar and the title are hidden, presumably to leave room
		// for the banner.
		if(AreAdsAvailable()) {
			GameObject go = Utils.FindChildByName(prefabGO, "BLACK_TOP");
			go.SetActive(false);
			
			go = Utils.FindChildByName(prefabGO, "TITLE_TEXT");
			go.SetActive(false);
		}
		
		// The startup popups run one at a time: each queued check either shows a popup whose
		// callback is NextPopup or calls NextPopup itself, so the next check starts only when the
		// previous one is done.
		m_popupQueue.Enqueue(CheckVersion);
		m_popupQueue.Enqueue(CheckFirstTimePurchase);
		m_popupQueue.Enqueue(CheckPendingReward);
		NextPopup();
	}
	
	private void AdaptElementsForTV()
	{
		AdaptTitleForTV("UI_Camera");
		AdaptBottomBarForTV("UI_Camera");
	}
	
	/// <summary>
	/// Shows the double-EXP tip until the profile records a first bundle purchase; the popup's
	/// "NextPopup" callback resumes the startup queue when it is closed.
	/// </summary>
	void CheckFirstTimePurchase()
	{
		if(currentProfile.HasBoughtFirstBundle == false) {
			PopUpController.GetInstance().ShowLargeInfoPopup(Language.Get("popup_shop_doubleexp_tip"), Language.Get(EN_LANG.TIPS_TITLE), this, "NextPopup");
		} else {
			NextPopup();
		}
	}
	
	/// <summary>
	/// Each subscription made here has a matching removal in OnDisableImpl, so a disabled shop
	/// receives no input, purchase or ad callbacks.
	/// </summary>
	protected override void OnEnableImpl() {
		
		RRInput.Instance.BindNavigateEvent(OnChangeNavigation);
		RRInput.Instance.BindOkEvent(OnItemSelect);
		RRInput.Instance.BindCancelEvent(OnControllerBack);
		RRInput.Instance.BindDeviceBackEvent(OnControllerBack);
		RRInput.Instance.BindUpdateEvent(OnXperiaUpdate);
		
		PopUpController.onPopupOpen += OnPopupOpen;
		PopUpController.onPopupDone += OnPopupDone;
		
		PluginController.purchaseItemDoneEvent += OnPurchaseDone;
		PluginController.cleanUpShopEvent += OnCleanUpShop;
		PluginController.purchaseItemCancelEvent += OnPurchaseCancel;
		PluginController.purchaseItemFailedEvent += OnPurchaseFailed;
		
		// Mediation events are hooked only if the mediation controller exists; when it is missing,
		// rewarded video and offer-wall callbacks never arrive.
		if (RRMediationController.INSTANCE != null)
		{
			RRMediationController.INSTANCE.rewardReceivedEvent += HandleUserReward;
			RRMediationController.INSTANCE.pendingRewardReceivedEvent += CheckPendingReward;
			
			RRMediationController.INSTANCE.videoAdReadyEevent += HandleVideoAdReady;
			RRMediationController.INSTANCE.videoAdRequestFailedEevent += HandleVideoAdFailed;
			
			RRMediationController.INSTANCE.offerRequestFailedEevent += HandleOfferWallFailed;
			RRMediationController.INSTANCE.offerRequestFinishedEevent += HandleOfferWallFinished;
			
			RRMediationController.INSTANCE.videoAdRequestCancelledEvent += MediationController_videoAdRequestCancelledEvent;
			
			RRMediationController.INSTANCE.getBannerTypeForScene += INSTANCE_getBannerTypeForScene;
		}
	}
	
	protected override void OnDisableImpl() {
		
		RRInput.Instance.UnbindNavigateEvent(OnChangeNavigation);
		RRInput.Instance.UnbindOkEvent(OnItemSelect);
		RRInput.Instance.UnbindCancelEvent(OnControllerBack);
		RRInput.Instance.UnbindDeviceBackEvent(OnControllerBack);
		RRInput.Instance.UnbindUpdateEvent(OnXperiaUpdate);
		
		PluginController.purchaseItemDoneEvent -= OnPurchaseDone;
		PluginController.cleanUpShopEvent -= OnCleanUpShop;
		PluginController.purchaseItemCancelEvent -= OnPurchaseCancel;
		PluginController.purchaseItemFailedEvent -= OnPurchaseFailed;
		
		PopUpController.onPopupOpen -= OnPopupOpen;
		PopUpController.onPopupDone -= OnPopupDone;
		
		// Turns off any activity spinner left from a purchase or video request, so it does not
		// stay on after the screen goes away.
		if(RRPlugins.GetInstance().ActivityView.IsImplemented())
		{
			RRPlugins.GetInstance().ActivityView.SetActivityViewEnabled(false, 0);
		}
		
		if (RRMediationController.INSTANCE != null)
		{
			RRMediationController.INSTANCE.rewardReceivedEvent -= HandleUserReward;
			RRMediationController.INSTANCE.pendingRewardReceivedEvent -= CheckPendingReward;
			
			RRMediationController.INSTANCE.videoAdReadyEevent -= HandleVideoAdReady;
			RRMediationController.INSTANCE.videoAdRequestFailedEevent -= HandleVideoAdFailed;
			
			RRMediationController.INSTANCE.offerRequestFailedEevent -= HandleOfferWallFailed;
			RRMediationController.INSTANCE.offerRequestFinishedEevent -= HandleOfferWallFinished;
			
			RRMediationController.INSTANCE.videoAdRequestCancelledEvent -= MediationController_videoAdRequestCancelledEvent;
			
			RRMediationController.INSTANCE.getBannerTypeForScene -= INSTANCE_getBannerTypeForScene;
		}
	}
	
	/// <summary>
	/// Picks the banner size from the resolution text, tested in order, so "1136" gives the iphone4
	/// banner even on TV. TV is checked only when none of the three strings match, and large
	/// devices fall back to iphone4.
	/// </summary>
	eSceneAdSize INSTANCE_getBannerTypeForScene ()
	{
		if( CONST.GetResolutionText() == "960" ) return eSceneAdSize.VG_Banner_postShuffler;
		else if( CONST.GetResolutionText() == "1024" ) return eSceneAdSize.VG_Banner_preShuffler;
		else if( CONST.GetResolutionText() == "1136" ) return eSceneAdSize.VG_Banner_iphone4;
		else if( isTV ) return eSceneAdSize.VG_Banner_postShuffler;
		
		if (RREtcetera.isLargeDevice())
		 {
            return eSceneAdSize.VG_Banner_iphone4;
       }
		return eSceneAdSize.VG_Banner_postShuffler;
	}
	
	/// <summary>
	/// Adds a positive gain to the pending total and shows it as "+N". Each call cancels and
	/// restarts the three second HideCashGain timer, so with gains of 100 and then 200 one second
	/// apart, "+300" is counted up four seconds after the first. Zero or negative amounts are
	/// ignored.
	/// </summary>
	void UpdateCashGain(long amount)
	{
		if(amount > 0)
		{
			m_cashGainAmount.Data += (int)amount;
			expSubTextExt.Hide(false);
			expSubTextExt.Text = "+" + string.Format(Language.Get("profile_exp_text"),
					 m_cashGainAmount.Data.ToString("N0", Language.GetCultureForCurrentLanguage()));
			CancelInvoke("HideCashGain");
			Invoke("HideCashGain", 3f);
		}
	}
	
	/// <summary>
	/// Starts the roll-up in Update with the whole pending amount still to be counted.
	/// </summary>
	void HideCashGain()
	{
		isCalculatingEXP = true;
		amountToRoll =  m_cashGainAmount.Data;
	}
	
	/// <summary>
	/// Counts the pending gain into the EXP label in steps of one ninetieth of it per frame. For a
	/// gain of 900 each step is 10, and the label goes from ProfileEXP minus 900 up to ProfileEXP
	/// over about 90 frames. The step is recomputed from m_cashGainAmount every frame.
	/// </summary>
	public override void Update() {
		if(isCalculatingEXP)
		{
			incrementEXP = m_cashGainAmount.Data/90f;
			amountToRoll -= incrementEXP;
			currentEXP += incrementEXP;
			expSubTextExt.Text = "+" + string.Format(Language.Get("profile_exp_text"),
					 m_cashGainAmount.Data.ToString("N0", Language.GetCultureForCurrentLanguage()));
			expText.Text = string.Format(Language.Get("profile_exp_text"),
					 (currentProfile.ProfileEXP - m_cashGainAmount.Data + currentEXP).ToString("N0", Language.GetCultureForCurrentLanguage()));
			
			PlaySoundById(UISound.EXP_TRICKLE);
			// When nothing is left to roll, all roll-up state is reset and ConfigProfile redraws
			// the labels from the profile, which removes any floating-point leftovers from the
			// count.
			if(amountToRoll <= 0)
			{
				amountToRoll = 0;
				currentEXP = 0;
				incrementEXP = 0;
				m_cashGainAmount.Data = 0;
				isCalculatingEXP = false;
				expSubTextExt.SendMessage("Hide" , true);
				ConfigProfile();
			}
		}
	}
	
	/// <summary>
	/// Writes the name and EXP labels from the current profile and caches expText and expSubTextExt
	/// for the roll-up. It is safe to call again, because the bump effect is added only if the EXP
	/// label does not already have one.
	/// </summary>
	protected override void ConfigProfile() {
		GameObject go = null;
		SpriteText st = null;
		FontBumpEffect fontBump = null;
		
		go = Utils.FindChildByName(profileGO, "NAME");
		st = go.GetComponent<SpriteText>();
		st.Text = string.Format(Language.Get("profile_name_text"), currentProfile.ProfileName);
		
		go = Utils.FindChildByName(profileGO, "PTS");
		expText = go.GetComponent<SpriteText>();
		expText.Text = string.Format(Language.Get("profile_exp_text"), currentProfile.ProfileEXP.ToString("N0", Language.GetCultureForCurrentLanguage()));
		
		go = Utils.FindChildByName(profileGO, "EXP");
		expSubTextExt = go.GetComponent<SpriteText>();
		// The "+" gain label starts hidden; UpdateCashGain shows it again.
		expSubTextExt.SendMessage("Hide" , true);
		
		if(go.GetComponent<FontBumpEffect>() == null) {
			fontBump = go.AddComponent<FontBumpEffect>();
			fontBump.m_looping = true;
			fontBump.m_direction = FontBumpEffect.eBumpDirection.ALL;
			fontBump.m_bumpScale = 0.075f;
			fontBump.m_totalBumpTime = .5f;
		}
	}
	
	private void ConfigButtons() {
		GameObject go = null;
		UIButton uiBtn = null;
		
		// Binds each button to a method by name, through UIButton's method string, and keeps the
		// pack buttons for navigation, pricing and graying.
		packages = Utils.FindChildByName(buttonsGO, "PACKAGES");
		
		// BUTTONS
		go = Utils.FindChildByName(buttonsGO, "BTN_BACK");
		uiBtn = go.GetComponent<UIButton>();
		uiBtn.scriptWithMethodToInvoke = this;
		uiBtn.methodToInvoke = "OnBack";
		uiBtn.touchScaleFactor = new Vector3(2, 2, 1f);
		
		GameObject back = go;
		
		go = Utils.FindChildByName(buttonsGO, "BTN_PACK_1");
		uiBtn = go.GetComponent<UIButton>();
		uiBtn.scriptWithMethodToInvoke = this;
		uiBtn.methodToInvoke = "OnBuy1";
		_buy1 = go;
		
		go = Utils.FindChildByName(buttonsGO, "BTN_PACK_2");
		uiBtn = go.GetComponent<UIButton>();
		uiBtn.scriptWithMethodToInvoke = this;
		uiBtn.methodToInvoke = "OnBuy2";
		_buy2 = go;
		
		go = Utils.FindChildByName(buttonsGO, "BTN_PACK_3");
		uiBtn = go.GetComponent<UIButton>();
		uiBtn.scriptWithMethodToInvoke = this;
		uiBtn.methodToInvoke = "OnBuy3";
		_buy3 = go;
		
		go = Utils.FindChildByName(buttonsGO, "BTN_PACK_4");
		uiBtn = go.GetComponent<UIButton>();
		uiBtn.scriptWithMethodToInvoke = this;
		uiBtn.methodToInvoke = "OnBuy4";
		_buy4 = go;
		
		go = Utils.FindChildByName(buttonsGO, "BTN_PACK_5");
		uiBtn = go.GetComponent<UIButton>();
		uiBtn.scriptWithMethodToInvoke = this;
		uiBtn.methodToInvoke = "OnBuy5";
		_buy5 = go;
		
		go = Utils.FindChildByName(buttonsGO, "BTN_PACK_6");
		uiBtn = go.GetComponent<UIButton>();
		uiBtn.scriptWithMethodToInvoke = this;
		uiBtn.methodToInvoke = "OnBuy6";
		_buy6 = go;
		
		go = Utils.FindChildByName(buttonsGO, "BTN_PACK_7");
		uiBtn = go.GetComponent<UIButton>();
		uiBtn.scriptWithMethodToInvoke = this;
		uiBtn.methodToInvoke = "OnBuy7";
		_buy7 = go;
		
		go = Utils.FindChildByName(buttonsGO, "BTN_PACK_8");
		uiBtn = go.GetComponent<UIButton>();
		uiBtn.scriptWithMethodToInvoke = this;
		uiBtn.methodToInvoke = "OnBuy8";
		_buy8 = go;
		
		offerBtn = buttonsGO.transform.FindChild("BTN_FREE_EXP").gameObject;
		uiBtn = offerBtn.GetComponent<UIButton>();
		uiBtn.scriptWithMethodToInvoke = this;
		uiBtn.methodToInvoke = "OnMoreExp";
		
		// moreExp is the same object as offerBtn. The button is hidden when there is no mediation
		// controller or it has no reward support.
		GameObject moreExp = offerBtn.gameObject;
		if(RRMediationController.INSTANCE != null)
		{
			if(!RRMediationController.INSTANCE.HasRewardSupport())
			{
				offerBtn.SetActive(false);
			}	
		}
		else
		{
			offerBtn.SetActive(false);
		}
		
		
		// Controller navigation graph: packs 1–4 and 5–8 form two rows of four, with each pack
		// linked to its row neighbours and to the pack four places away. Back is reachable from
		// packs 1, 5 and the lower row, and free EXP from the upper row. A null array means there
		// is nothing in that direction, and the string is the method OnItemSelect sends.
		AddNavButton(back, null, null, new GameObject[] {_buy5}, null, "OnBack", NavigationAction.HighLightItem, NavigationAction.HighLightItem);
		AddNavButton(_buy1, new GameObject[] {back}, new GameObject[] {_buy2}, new GameObject[] {moreExp}, new GameObject[] {_buy5}, "OnBuy1", NavigationAction.HighLightItem, NavigationAction.HighLightItem);
		AddNavButton(_buy2, new GameObject[] {_buy1}, new GameObject[] {_buy3}, new GameObject[] {moreExp}, new GameObject[] {_buy6}, "OnBuy2", NavigationAction.HighLightItem, NavigationAction.HighLightItem);
		AddNavButton(_buy3, new GameObject[] {_buy2}, new GameObject[] {_buy4}, new GameObject[] {moreExp}, new GameObject[] {_buy7}, "OnBuy3", NavigationAction.HighLightItem, NavigationAction.HighLightItem);
		AddNavButton(_buy4, new GameObject[] {_buy3}, null, new GameObject[] {moreExp}, new GameObject[] {_buy8}, "OnBuy4", NavigationAction.HighLightItem, NavigationAction.HighLightItem);
		AddNavButton(_buy5, new GameObject[] {back}, new GameObject[] {_buy6}, new GameObject[] {_buy1}, new GameObject[] {back}, "OnBuy5", NavigationAction.HighLightItem, NavigationAction.HighLightItem);
		AddNavButton(_buy6, new GameObject[] {_buy5}, new GameObject[] {_buy7}, new GameObject[] {_buy2}, new GameObject[] {back}, "OnBuy6", NavigationAction.HighLightItem, NavigationAction.HighLightItem);
		AddNavButton(_buy7, new GameObject[] {_buy6}, new GameObject[] {_buy8}, new GameObject[] {_buy3}, new GameObject[] {back}, "OnBuy7", NavigationAction.HighLightItem, NavigationAction.HighLightItem);
		AddNavButton(_buy8, new GameObject[] {_buy7}, null, new GameObject[] {_buy4}, new GameObject[] {back}, "OnBuy8", NavigationAction.HighLightItem, NavigationAction.HighLightItem);
		AddNavButton(moreExp, null, null, null, new GameObject[] {_buy4}, "OnMoreExp", NavigationAction.HighLightItem, NavigationAction.HighLightItem);
	}
	
	/// <summary>
	/// Caches the subtitle and the two description labels and fills in their texts. It then shows
	/// the plain description when the free-EXP button is hidden and the free-EXP variant when it is
	/// visible. It is re-run when the app resumes.
	/// </summary>
	private void ConfigBuyExp() {
		GameObject go = null;
		SpriteText st = null;
		
		go = Utils.FindChildByName(panelBuyExpGO, "TEXT_TITLE");
		st = go.GetComponent<SpriteText>();
		st.Text = Language.Get(currentState == eShopState.EXPTab ? EN_LANG.BUY_EXP_TITLE : "skate_shop_title_buy_items_sub");
		textSubtitle = st;
		
		
		GameObject go1 = Utils.FindChildByName(panelBuyExpGO, "PANEL_BUY_TEXT", true);
		shopDesc = go1.GetComponent<SpriteText>();
		
		GameObject go2 = Utils.FindChildByName(panelBuyExpGO, "PANEL_BUY_TEXT_FREE_EXP", true);
		shopDescFreeExp = go2.GetComponent<SpriteText>();
		
		textSubtitle.Text = Language.Get("skate_shop_title_buy_exp_sub");
		shopDesc.Text = Language.Get("skate_shop_purchase_exp_point");
		shopDescFreeExp.Text = Language.Get("skate_shop_purchase_exp_point");
		
		if(RRMediationController.INSTANCE != null)
		{
			if(!offerBtn.activeSelf)
			{
				go1.SetActive(true);
				go2.SetActive(false);
			}
			else
			{
				go1.SetActive(false);
				go2.SetActive(true);
			}
		}
		else
		{
			go1.SetActive(true);
			go2.SetActive(false);					
		}
	}

    /// <summary>
    /// Writes the store's formatted price into the child "PRICE" label. An empty price string falls
    /// back to a localized purchase label; a missing label or text component only logs a warning.
    /// </summary>
    private void SetPurchaseItemPrice(GameObject bundleGameObject, IAPKeys.ProductKeys aProductKey)
    {
        GameObject priceLabelGO = Utils.FindChildByName(bundleGameObject, "PRICE", true);

        if (priceLabelGO != null)
        {
            SpriteText priceText = priceLabelGO.GetComponent<SpriteText>();
            if (priceText != null)
            {
                string priceString = RRPlugins.GetInstance().IAP.GetFormattedPrice(PluginDatabase.Instance.GetProductDefinition(aProductKey).ProductKey);
                priceText.text = priceString != string.Empty ? priceString : Language.Get("in_app_popup_title_purchase");
            }
            else
            {
                Debug.LogWarning("the price label doesn't contain a SpriteText component.");
            }
        }
        else
        {
            Debug.LogWarning("NO 'PRICE' label set for this item.");
        }
    }

    /// <summary>
    /// Each button's product here must match the key the matching OnBuyN passes, or the shown price
    /// and the purchased product would differ.
    /// </summary>
    private void ConfigPrices()
    {
        SetPurchaseItemPrice(_buy1, IAPKeys.ProductKeys.bundle_amateur);
        SetPurchaseItemPrice(_buy2, IAPKeys.ProductKeys.bundle_semipro);
        SetPurchaseItemPrice(_buy3, IAPKeys.ProductKeys.bundle_pro);
        SetPurchaseItemPrice(_buy4, IAPKeys.ProductKeys.bundle_master);
        SetPurchaseItemPrice(_buy5, IAPKeys.ProductKeys.bundle_legend);
        SetPurchaseItemPrice(_buy6, IAPKeys.ProductKeys.bundle_halloffame);
        SetPurchaseItemPrice(_buy7, IAPKeys.ProductKeys.iap_unlockallrentals);
        SetPurchaseItemPrice(_buy8, IAPKeys.ProductKeys.iap_allunlocked);
    }
	
	/// <summary>
	/// Goes back to the scene stored in PlayerPrefs, or to the main menu if none is stored. If that
	/// scene is the congrats screen, it uses the scene the congrats screen itself came from.
	/// </summary>
	public void OnBack() {
		PlaySoundById(UISound.BACK_SOUND);
		UISoundController.GetInstance().PlayUIMusic(false);
		
		string prevScene = PlayerPrefs.GetString(CONST.KEY_PREV_SCENE, CONST.MAIN_MENU);
		if(prevScene == CONST.CONGRATS)
		{
			prevScene = CongratsHandler.PREV_SCENE;
		}
		
		// The banner is shown again for any destination except the main menu.
		if(RRMediationController.IsVaild() && prevScene != CONST.MAIN_MENU)
		{
			RRMediationController.INSTANCE.ShowBannerAd();
		}
		
		StartCoroutine(LoadLevelByName(prevScene));
	}
	
	/// <summary>
	/// Remembers the product and asks for confirmation with its name and price. If the store gives
	/// no formatted price, the confirm popup is skipped and the purchase starts at once.
	/// </summary>
	private void OnBuy(IAPKeys.ProductKeys bundleKey)
	{
		PlaySoundById(UISound.CLICK_SOUND);
		lastSelectedBundle = bundleKey;
		
		string formattedPrice = RRPlugins.GetInstance().IAP.GetFormattedPrice(PluginDatabase.Instance.GetProductDefinition(lastSelectedBundle).ProductKey);
		if (formattedPrice == string.Empty)
		{
			OnPurchaseConfirm();
		}
		else
		{
			string msg = string.Format(Language.Get("in_app_popup_desc_purchase_confirm"), Language.Get(m_IAPPopupIDs[bundleKey]), formattedPrice);
			PopUpController.GetInstance().ShowSmallConfirmPopup(msg, Language.Get("track_select_btn_purchase"), this, "OnPurchaseConfirm");
		}
	}
	
	/// <summary>
	/// Called by the confirm popup through the "OnPurchaseConfirm" string, and directly by OnBuy
	/// when there is no price.
	/// </summary>
	private void OnPurchaseConfirm()
	{
		PurchaseItem(PluginDatabase.Instance.GetProductDefinition(lastSelectedBundle).ProductKey);
	}

    /// <summary>
    /// Each OnBuyN is blocked with a locked sound once the profile has unlimited EXP, and this also
    /// holds for the unlock items on buttons 7 and 8.
    /// </summary>
    private void OnBuy1()
    {
        if (currentProfile.IAPUnlimitedEXP)
        {
            PlaySoundById(UISound.LOCKED_SOUND);
        }
        else
        {
            OnBuy(IAPKeys.ProductKeys.bundle_amateur);
        }
    }

    private void OnBuy2()
    {
        if (currentProfile.IAPUnlimitedEXP)
        {
            PlaySoundById(UISound.LOCKED_SOUND);
        }
        else
        {
			OnBuy(IAPKeys.ProductKeys.bundle_semipro);
        }
    }

    private void OnBuy3()
    {
        if (currentProfile.IAPUnlimitedEXP)
        {
            PlaySoundById(UISound.LOCKED_SOUND);
        }
        else
        {
			OnBuy(IAPKeys.ProductKeys.bundle_pro);
        }
    }

    private void OnBuy4()
    {
        if (currentProfile.IAPUnlimitedEXP)
        {
            PlaySoundById(UISound.LOCKED_SOUND);
        }
        else
        {
			OnBuy(IAPKeys.ProductKeys.bundle_master);
        }
    }

    private void OnBuy5()
    {
        if (currentProfile.IAPUnlimitedEXP)
        {
            PlaySoundById(UISound.LOCKED_SOUND);
        }
        else
        {
			OnBuy(IAPKeys.ProductKeys.bundle_legend);
        }
    }

    private void OnBuy6()
    {
        if(currentProfile.IAPUnlimitedEXP) {
            PlaySoundById(UISound.LOCKED_SOUND);
        } else {
			OnBuy(IAPKeys.ProductKeys.bundle_halloffame);
        }
    }

    private void OnBuy7()
    {
        if (currentProfile.IAPUnlimitedEXP)
        {
            PlaySoundById(UISound.LOCKED_SOUND);
        }
        else
        {
			OnBuy(IAPKeys.ProductKeys.iap_unlockallrentals);
        }
    }

    private void OnBuy8()
    {
        if (currentProfile.IAPUnlimitedEXP)
        {
            PlaySoundById(UISound.LOCKED_SOUND);
        }
        else
        {
			OnBuy(IAPKeys.ProductKeys.iap_allunlocked);
        }
    }
	
	/// <summary>
	/// Grays all eight pack buttons once unlimited EXP is owned; nothing is done otherwise, so
	/// buttons are never changed back to their normal color here.
	/// </summary>
	void SyncShopButtons()
	{			
		if(currentProfile.IAPUnlimitedEXP) 
		{
			SetButtonGray(_buy1);
			SetButtonGray(_buy2);
			SetButtonGray(_buy3);
			SetButtonGray(_buy4);
			SetButtonGray(_buy5);
			SetButtonGray(_buy6);
			SetButtonGray(_buy7);
			SetButtonGray(_buy8);
		}
	}
	
	private void SetButtonGray(GameObject rootGo)
	{
		SetButtonColor(rootGo, Color.gray);
	}
	
	/// <summary>
	/// Tints the button's renderer and the text controllers on its NORMAL and NORMAL/TITLE
	/// children. NORMAL is switched on for the tint and then set back to its earlier
	/// activeInHierarchy state.
	/// </summary>
	private void SetButtonColor(GameObject rootGo, Color col)
	{
		// RECOLOR THE BUTTON
		UIButton uiBtn = rootGo.GetComponent<UIButton>();
		
		uiBtn.GetComponent<Renderer>().material.color = col;
		GameObject go1 = rootGo.transform.Find("NORMAL").gameObject;
		GameObject go2 = go1.transform.Find("TITLE").gameObject;
		
		bool isGoActive = go1.activeInHierarchy;
		go1.SetActive(true);
		go1.GetComponent<RRTextController>().SetColor(col);
		go1.SetActive(isGoActive);
		
		go2.GetComponent<RRTextController>().SetColor(col);
	}
	
	/// <summary>
	/// Locks input and shows the spinner, then logs the click to analytics before asking the IAP
	/// plugin for one unit of the product. The result comes back through the purchase events hooked
	/// in OnEnableImpl.
	/// </summary>
	private void PurchaseItem(string productId)
	{
		ShowBuyOverLay();
		
		Dictionary<string, string> eventParams = new Dictionary<string, string>();
		eventParams.Add("In-App_Clicked", productId);
		
		RRPlugins.GetInstance().Analytics.LogEventWithParameters("SkateshopIn-AppClicked", eventParams);
		
		RRPlugins.GetInstance().IAP.PurchaseProduct(productId, 1);
	}
	
	/// <summary>
	/// Besides the spinner and the input lock, it schedules CleanUpShop after 10 seconds so the
	/// screen recovers even if no purchase event ever comes back.
	/// </summary>
	private void ShowBuyOverLay() {
		Debug.Log("SkateShopHandler::ShowBuyOverLay");
		
		if(RRPlugins.GetInstance().ActivityView.IsImplemented())
		{
			RRPlugins.GetInstance().ActivityView.SetActivityViewEnabled(true, 10);
		}
		
		UIManager.instance.LockInput();
		
		Invoke("CleanUpShop", 10);
	}
	
	/// <summary>
	/// Cancels the pending 10 second CleanUpShop, so a plugin callback that arrives earlier stops a
	/// second run, and releases the input lock.
	/// </summary>
	private void CleanUpShop()
	{
		Debug.Log("SkateShopHandler::CleanUpShop(");
		
		if(RRPlugins.GetInstance().ActivityView.IsImplemented())
		{
			RRPlugins.GetInstance().ActivityView.SetActivityViewEnabled(false, 0);
		}
		
		CancelInvoke("CleanUpShop");
		UIManager.instance.ClearInputLock();
	}

    /// <summary>
    /// Product price in cents for GameAnalytics business events, for example 199 for 1.99 USD. Any
    /// product not listed gives 0.
    /// </summary>
    private static int GetUSDCost(IAPKeys.ProductKeys aProductKey)
	{
		switch(aProductKey) {
		case IAPKeys.ProductKeys.bundle_amateur:				return 199;
		case IAPKeys.ProductKeys.bundle_semipro:				return 399;
		case IAPKeys.ProductKeys.bundle_pro:					return 499;
		case IAPKeys.ProductKeys.bundle_master:					return 999;
		case IAPKeys.ProductKeys.bundle_halloffame:				return 4999;
		case IAPKeys.ProductKeys.bundle_legend:					return 2499;
		case IAPKeys.ProductKeys.iap_unlockallrentals:				return 999;
		case IAPKeys.ProductKeys.iap_allunlocked:					return 999;
		default:
		return 0;
		}
	}
	
	/// <summary>
	/// A positive amount is treated as EXP and counted up on screen. Zero or less is treated as an
	/// unlock: the profile labels are redrawn and an achievement check is queued. The logged cost
	/// comes from lastSelectedBundle, not from productId.
	/// </summary>
	void OnPurchaseDone(string productId, int amount) {
		int cost = GetUSDCost(lastSelectedBundle);
		if(amount > 0) {
			UpdateCashGain(amount);
			GameAnalytics.NewBusinessEvent("USD", cost, "EXP", productId, "SkateShop");
			// The resource event tags the EXP source with the profile's completed session count.
			GameAnalytics.NewResourceEvent(GAResourceFlowType.Source, "EXP", amount, "PURCHASE", "Sessions: " + currentProfile.CurrentCompletedSessions.ToString());
		} else {
			ConfigProfile();
			GameAnalytics.NewBusinessEvent("USD", cost, "UNLOCK", productId, "SkateShop");
			GameAnalytics.NewResourceEvent(GAResourceFlowType.Source, "UNLOCK", cost, "PURCHASE", "Sessions: " + currentProfile.CurrentCompletedSessions.ToString());
			m_popupQueue.Enqueue(CheckAchievements);
			NextPopup();
		}
	}
	
	/// <summary>
	/// Plugin request to end the purchase state; the buttons are re-grayed first in case unlimited
	/// EXP was just bought.
	/// </summary>
	void OnCleanUpShop()
	{
		SyncShopButtons();
		CleanUpShop();
	}
	
	/// <summary>
	/// Awards the objective and achievement EXP collected during the popup queue, after converting
	/// it through GetEXPAmount. Both counters are zeroed so the same EXP is not added twice the
	/// next time the queue completes.
	/// </summary>
	protected override void OnQueueComplete()
	{
		int awardedEXP = currentProfile.GetEXPAmount(objectiveEXP + achievementEXP);
		currentProfile.ProfileEXP += awardedEXP;
		currentProfile.ProfileTotalEXP += awardedEXP;
		UpdateCashGain(awardedEXP);
		objectiveEXP = 0;
		achievementEXP = 0;
		
		// Restores controller navigation now that the queue's popups are closed.
		OnPopupDone();
		
		if(RRMediationController.INSTANCE != null && RRMediationController.INSTANCE.HasRewardSupport())
		{
			RRMediationController.INSTANCE.RequestPendingReward();
		}
	}
	
	/// <summary>
	/// Cancel and failure end the purchase state in the same way as a normal cleanup.
	/// </summary>
	void OnPurchaseCancel() {
		SyncShopButtons();
		CleanUpShop();
	}
	
	void OnPurchaseFailed() {
		SyncShopButtons();
		CleanUpShop();
	}
	
	/// <summary>
	/// Ends the purchase state and tells the player that the in-app request failed.
	/// </summary>
	void productListRequestFailed(string error) {
		Debug.Log("productListRequestFailed: " + error);
		CleanUpShop();
		PopUpController.GetInstance().ShowSmallInfoPopup(Language.Get("popup_inapp_error_text"), Language.Get("popup_warning_title"), null, null, false);
	}
	
	void alertButtonClicked(string text)
	{
	}
	
	#region Lifecycle Events	
	/// <summary>
	/// When the app resumes, ConfigBuyExp runs again so the description matches the current state
	/// of the free-EXP button.
	/// </summary>
	public void OnApplicationPause(bool aIsPaused)
	{
		if (!aIsPaused)
		{
			ConfigBuyExp();
		}
	}	
	#endregion 
	
	#region ControllerInput Methods	
	/// <summary>
	/// Handles both the controller cancel button and the device back button. An event already
	/// marked dirty is ignored.
	/// </summary>
	private void OnControllerBack(ref eInputEvent evt)
	{
		if(evt.isDirty == false)
		{
			OnBack();
		}
	}
	
	/// <summary>
	/// Runs the callback name stored with the highlighted navigation entry, such as "OnBuy3",
	/// through SendMessage.
	/// </summary>
	private void OnItemSelect(ref eInputEvent evt)
	{
		if(evt.isDirty == false && CanUseCurrentNav && CanBeActiveNav())
		{
			SendMessage(currentNav.CallBack);
		}
	}
	
	/// <summary>
	/// Moves the highlight to the neighbour in the given direction, taken from the graph built in
	/// ConfigButtons. It only logs when there is no neighbour that way.
	/// </summary>
	private void OnChangeNavigation(RRInput.eInputNavigation direction, ref eInputEvent evt)
	{
		if(CanUseCurrentNav && CanBeActiveNav() && navButtonList.Count > 0)
		{
			UIButtonNavigation nav = GetNavigationObject(currentNav.owner, direction);
			if (nav !=null)
			{
				SetUIControlState(currentNav.owner, false);
				currentNav = nav;
				SetUIControlState(currentNav.owner, true);
			}
			else
			{
				print("OnChangeNavigation -> " + direction + " no Nav!");
			}
		}
	}
	#endregion
	
	#region Popup related methods
	/// <summary>
	/// Saves the highlighted entry and removes the highlight, so that the popup gets the controller
	/// input.
	/// </summary>
	private void OnPopupOpen() {
		m_lastNav = currentNav;
		ItemDeselect();
	}
	
	/// <summary>
	/// Restores the saved highlight only when no popup is still open and a controller is active.
	/// Without a saved entry, the next available one is picked.
	/// </summary>
	private void OnPopupDone()
	{
		if (PopUpController.GetInstance() != null && !PopUpController.GetInstance().IsPopupActive() && RRInput.AnyActiveController())
		{
			if (m_lastNav !=null)
			{
				SetNavBy(m_lastNav.owner);
			}
			else
			{
				FindNextNav();
			}
		}
	}
	#endregion
	
	#region MediaHound Video Ad Callback
	/// <summary>
	/// Requests an offer ahead of time and then opens the reward popup, whose two buttons call
	/// OnWatchVideo and OnShowOfferWall by name.
	/// </summary>
	private void OnMoreExp()
	{
		PlaySoundById(UISound.CLICK_SOUND);
		
		CheckLocationPermission();
		
		if(RRMediationController.INSTANCE != null)
		{
			RRMediationController.INSTANCE.RequestOffer();
		}
		
		PopUpController.GetInstance().ShowRewardPopup(this, "OnWatchVideo", "OnShowOfferWall");
	}
	
	/// <summary>
	/// Marks that a video was asked for, then locks input and shows a spinner. It plays a video
	/// that is already loaded at once, or requests one whose ready event will play it. Input is
	/// freed after five seconds whatever happens.
	/// </summary>
	private void OnWatchVideo()
	{
		PlaySoundById(UISound.CLICK_SOUND);

		if(RRMediationController.INSTANCE != null)
		{
			
			m_wantedToWatch = true;
			UIManager.instance.LockInput();
			if(RRPlugins.GetInstance().ActivityView.IsImplemented())
			{
				RRPlugins.GetInstance().ActivityView.SetActivityViewEnabled(true, 5);
			}
			
			if(RRMediationController.INSTANCE.IsVideoAdLoaded())
			{
				HandleVideoAdReady();	
			}
			else
			{
				RRMediationController.INSTANCE.RequestRichMedia(true);
			}
			
			Invoke("ClearVideoInputLock", 5);
		}
	}
	
	private void OnShowOfferWall()
	{
		PlaySoundById(UISound.CLICK_SOUND);
		UISoundController.GetInstance().StopUIMusic(false);
		
		if(RRMediationController.INSTANCE != null)
		{
			RRMediationController.INSTANCE.ShowOffer();
		}
	}
	
	/// <summary>
	/// Plays the video only if the player asked for one. The flag is cleared first, so repeated
	/// ready events play it only once.
	/// </summary>
	private void HandleVideoAdReady()
	{
		if(m_wantedToWatch && RRPlugins.GetInstance().MediationController != null)
		{
			m_wantedToWatch = false;
			if (RRMediationController.INSTANCE != null)
			{
				UIManager.instance.UnlockInput(false);
				if(RRPlugins.GetInstance().ActivityView.IsImplemented())
				{
					RRPlugins.GetInstance().ActivityView.SetActivityViewEnabled(false, 0);
				}
				UISoundController.GetInstance().PauseUIMusic(false);
				
				Dictionary<string, string> eventParams = new Dictionary<string, string>();
				eventParams.Add("RewardPopup_VideoStatus", "VideoAdLoaded");
				
				RRPlugins.GetInstance().Analytics.LogEventWithParameters("RewardPopup", eventParams);
				
				RRMediationController.INSTANCE.ShowVideoAd();
			}
		}
	}
	
	/// <summary>
	/// Only reports a failure to the player if a video was actually requested; it then clears the
	/// flag, the lock and the spinner.
	/// </summary>
	private void HandleVideoAdFailed()
	{
		if(m_wantedToWatch)
		{
			m_wantedToWatch = false;
			UIManager.instance.UnlockInput(false);
			UISoundController.GetInstance().PlayUIMusic(false);
			
			if(RRPlugins.GetInstance().ActivityView.IsImplemented())
			{
				RRPlugins.GetInstance().ActivityView.SetActivityViewEnabled(false, 0);
			}
			
			Dictionary<string, string> eventParams = new Dictionary<string, string>();
			eventParams.Add("RewardPopup_VideoStatus", "VideoAdFailed");
			RRPlugins.GetInstance().Analytics.LogEventWithParameters("RewardPopup", eventParams);
			
			PopUpController.GetInstance().ShowInfoPopup(Language.Get("reward_video_player_novideo"), Language.Get(EN_LANG.FAILED_TEXT), null, null, false);
		}
	}
	
	/// <summary>
	/// The player cancelled the video request: clears the request flag, resumes music, frees input
	/// and tries to show the banner again.
	/// </summary>
	void MediationController_videoAdRequestCancelledEvent ()
	{
		m_wantedToWatch = false;
		UISoundController.GetInstance().PlayUIMusic(false);
		ClearVideoInputLock();
		
		TryShowBannerAd(false);
	}
	
	public void HandleOfferWallFailed()
	{
		PopUpController.GetInstance().ShowInfoPopup(Language.Get("popup_inapp_error_text"), Language.Get("popup_failed_title"), null, null, false);
	}
	
	public void HandleOfferWallFinished()
	{
		UISoundController.GetInstance().PlayUIMusic(false);
		TryShowBannerAd(false);
	}
	
	private void ClearVideoInputLock()
	{
		UIManager.instance.UnlockInput(false);
		UIManager.instance.ClearInputLock();
	}
	
	/// <summary>
	/// Converts the raw reward through GetEXPAmount, adds it to both profile EXP totals, counts it
	/// up on screen and shows the converted amount in a success popup.
	/// </summary>
	protected void HandleUserReward(int reward)
	{
		reward = currentProfile.GetEXPAmount(reward);
		
		Debug.Log("Received reward of " + reward);
		currentProfile.ProfileEXP += reward;
		currentProfile.ProfileTotalEXP += reward;
		
		GameAnalytics.NewResourceEvent(GAResourceFlowType.Source, "EXP", reward, "REWARD", "REWARDVIDEO");
		
		UISoundController.GetInstance().PlayUIMusic(false);
		
		UpdateCashGain(reward);

		PopUpController.GetInstance().ShowSmallInfoPopup(string.Format(Language.Get("popup_experience_points_text"), reward.ToString("N0", Language.GetCultureForCurrentLanguage())), Language.Get("popup_sucessful_title"), this, null, false);
	}
	#endregion
}
