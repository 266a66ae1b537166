/*
 * Runs the skate shop and purchase handling on a new install for every test. The static
 * constructor picks a root prefs folder for the class, and each instance points GAME_PREFS_DIR at
 * a fresh subfolder before resetting, reloading prefs and booting. Purchases are faked with
 * RRIAP.SucceedPurchaseForTest, using store keys that Id looks up in PluginDatabase. Results are
 * read off the profile and the shop's texts. Dispose restores the app type, the congrats target
 * and the prefs variable read when the instance was built.
 */
using System;
using System.IO;
using System.Linq;
using RRPlugin;
using UnityEngine;
using Xunit;
using static View;

/// <summary>The skate shop (scene skate_shop) and the purchase results that PluginController applies.</summary>
public class ShopTests : IDisposable
{
	static readonly string s_prefsDir = Path.Combine(Path.GetTempPath(), "shop-tests-" + Guid.NewGuid().ToString("N"));
	readonly AppType m_appType = CONST.APP_TYPE;
	/// <summary>
	/// Read before the constructor replaces it with a subfolder, so Dispose puts back the value it
	/// had when the instance was created.
	/// </summary>
	readonly string m_prefsDir = Environment.GetEnvironmentVariable("GAME_PREFS_DIR");
	readonly string m_congratsNext = CongratsHandler.NEXT_SCENE;

	static ShopTests()
	{
		Environment.SetEnvironmentVariable("GAME_PREFS_DIR", s_prefsDir);
	}

	/// <summary>Each test starts the app on a new install (a prefs folder of its own) and boots it.</summary>
	public ShopTests()
	{
		// A subfolder per test means PlayerPrefs.Reload finds nothing saved, as on a new install.
		Environment.SetEnvironmentVariable("GAME_PREFS_DIR", Path.Combine(s_prefsDir, Guid.NewGuid().ToString("N")));
		Engine.Reset();
		PlayerPrefs.Reload();
		Program.RegisterScenes();
		Program.Boot();
	}

	public void Dispose()
	{
		Engine.Reset();
		CONST.APP_TYPE = m_appType;
		CongratsHandler.NEXT_SCENE = m_congratsNext;
		Environment.SetEnvironmentVariable("GAME_PREFS_DIR", m_prefsDir);
	}

	/// <summary>
	/// Maps an enum key to the store product ID that the purchase hook expects.
	/// </summary>
	static string Id(IAPKeys.ProductKeys aKey) { return PluginDatabase.Instance.GetProductDefinition(aKey).ProductKey; }

	/// <summary>Opens the shop from the main menu and closes the first-purchase tip.</summary>
	static void OpenShop()
	{
		Program.Load(CONST.MAIN_MENU);
		Program.Load(CONST.SKATE_SHOP);
		Program.Run("tap POPUP_LARGE/BTN_CLOSE");
	}

	[Fact]
	public void UnpaidPurchasesInTheShopAddNothingAndUnlockTheShopAgain()
	{
		OpenShop();
		long exp = Profile.ProfileEXP;
		// N0 groups digits, e.g. 12345 shows as "12,345 EXP".
		Assert.Equal(string.Format("{0:N0} EXP", exp), Text("PROFILE_INFO/PTS"));
		Assert.Equal("$1.99", Text("BTN_PACK_1/PRICE"));
		Assert.Null(GameObject.Find("BUTTONS/BTN_FREE_EXP"));

		// A confirmed pack whose purchase never completes must leave input unblocked.
		foreach (string pack in new[] { "BTN_PACK_1", "BTN_PACK_7" })
		{
			Program.Run("tap " + pack);
			Program.Run("tap BUTTONS/BTN_SMALL_CONFIRM");
			Assert.False(UIManager.instance.blockInput);
		}
		Program.Run("tap BTN_PACK_2");
		Assert.True(PopUpController.GetInstance().IsPopupActive());
		// Cancelling the confirmation adds nothing and sets no unlock flag.
		Program.Run("tap BUTTONS/BTN_SMALL_CANCEL");
		Assert.Equal(exp, Profile.ProfileEXP);
		Assert.False(Profile.IAPUnlockLocations || Profile.HasBoughtFirstBundle);

		Program.Run("tap BUTTONS/BTN_BACK");
		Engine.Run(1);
		Assert.Equal(CONST.MAIN_MENU, Application.loadedLevelName);
	}

	[Fact]
	public void BackFromTheShopAfterCongratsGoesToTheSceneBeforeCongrats()
	{
		// As the session results send the player on to the shop through congrats.
		CongratsHandler.NEXT_SCENE = CONST.SKATE_SHOP;
		Program.Load(CONST.MAIN_MENU);
		Program.Load(CONST.CONGRATS);
		Program.Run("tap BTN_CONTINUE");
		Engine.Run(1);
		Assert.Equal(CONST.SKATE_SHOP, Application.loadedLevelName);

		Program.Run("tap POPUP_LARGE/BTN_CLOSE");
		Program.Run("tap BUTTONS/BTN_BACK");
		Engine.Run(1);
		// Back goes to the scene loaded before congrats, not to congrats itself.
		Assert.Equal(CONST.MAIN_MENU, Application.loadedLevelName);
	}

	[Fact]
	public void APaidEXPBundleIsDoubledTheFirstTimeAndTheShopRollsItUp()
	{
		OpenShop();
		long exp = Profile.ProfileEXP;
		RRIAP.SucceedPurchaseForTest(Id(IAPKeys.ProductKeys.BUNDLE_KEY_2));
		// The first bundle is doubled, so a 20000 pack adds 40000.
		Assert.Equal(exp + 2 * 20000, Profile.ProfileEXP);
		Program.Run("tap POPUP_SMALL/BTN_CLOSE");
		// Seven seconds let the profile counter roll up to the new total.
		Engine.Run(7);
		Assert.Equal(string.Format("{0:N0} EXP", exp + 40000), Text("PROFILE_INFO/PTS"));

		RRIAP.SucceedPurchaseForTest(Id(IAPKeys.ProductKeys.BUNDLE_KEY_4));
		// The second bundle is not doubled, so its 45000 is added as is.
		Assert.Equal(exp + 40000 + 45000, Profile.ProfileEXP);
	}

	[Fact]
	public void UnlockPacksUnlockTheirItemsAndALiteBuildOnlyItsLiteTracks()
	{
		RRIAP.SucceedPurchaseForTest(Id(IAPKeys.ProductKeys.iap_unlockallrentals));
		RRIAP.SucceedPurchaseForTest(Id(IAPKeys.ProductKeys.unlock_boards));
		RRIAP.SucceedPurchaseForTest(Id(IAPKeys.ProductKeys.iap_allunlocked));

		Assert.True(Profile.IAPUnlockLocations && Profile.IAPUnlockBoards && Profile.IAPUnlockCharacters);
		// On this build, which starts as lite, level 1 is not unlocked; it is marked pending
		// instead.
		Assert.False(Profile.IsLevelUnlocked(1));
		Assert.True(Profile.GetLevelProgress(1).isUnlockPending);
		// All calls IsBoardUnlocked on each index from 0 to the last board.
		Assert.True(Enumerable.Range(0, SkateboardGameDatabase.Instance.BoardDefinitions.Count).All(Profile.IsBoardUnlocked));
		Assert.True(Enumerable.Range(0, SkateboardGameDatabase.Instance.CharacterDefinitions.Count).All(Profile.IsCharacterUnlocked));
	}

	[Fact]
	public void EXPProductsSetTheirFlagsAndUnlimitedEXPLocksTheShopPacks()
	{
		OpenShop();
		RRIAP.SucceedPurchaseForTest(Id(IAPKeys.ProductKeys.double_exp_bundle));
		RRIAP.SucceedPurchaseForTest(Id(IAPKeys.ProductKeys.quad_exp_bundle));
		Assert.True(Profile.IAPDoubleEXP && Profile.IAPQuadEXP);
		Assert.False(Profile.IAPUnlimitedEXP);

		RRIAP.SucceedPurchaseForTest(Id(IAPKeys.ProductKeys.unlimited_exp_bundle));
		// The unlimited bundle sets EXP to 9999999 and counts as the first bundle bought.
		Assert.Equal(9999999, Profile.ProfileEXP);
		Assert.True(Profile.IAPUnlimitedEXP && Profile.HasBoughtFirstBundle);
		Program.Run("tap POPUP_SMALL/BTN_CLOSE");

		// Once EXP is unlimited, a pack opens no popup and its button renders gray.
		Program.Run("tap BTN_PACK_1");
		Assert.False(PopUpController.GetInstance().IsPopupActive());
		Assert.Equal(Color.gray, GameObject.Find("BTN_PACK_1").GetComponent<Renderer>().material.color);
	}

	[Fact]
	public void TheLiteToFullUpgradeMakesTheGameFullAndANewBootKeepsIt()
	{
		// A new install boots as the lite build.
		Assert.Equal(AppType.lite, CONST.APP_TYPE);
		RRIAP.SucceedPurchaseForTest(CONST.GetLiteToPaidId);
		Assert.True(Profile.IsFullPurchased);
		Assert.Equal(AppType.full, CONST.APP_TYPE);

		// The app ends and starts again as the lite build it is.
		Engine.Reset();
		PlayerPrefs.Reload();
		// The restart forces lite again; Boot reads the saved full purchase and switches the app
		// back to full.
		CONST.APP_TYPE = AppType.lite;
		Program.Boot();
		Assert.True(Profile.IsFullPurchased);
		Assert.Equal(AppType.full, CONST.APP_TYPE);
	}
}
