/*
 * Builds each component on new objects, fills in its fields while the root object is inactive,
 * wakes it, and then steps the engine clock or calls the component directly before checking what
 * it shows or reports. The constructor resets the engine, registers the scenes and boots before
 * every test, and Dispose resets again, so objects made by one test are gone before the next one
 * starts. The static constructor points the preferences folder at a new temporary directory before
 * the first test of the class runs.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.Events;
using Xunit;

/// <summary>The small components, each put on objects as a view carries them and run by the engine.</summary>
public class ComponentTests : IDisposable
{
	static ComponentTests()
	{
		// The GUID makes the folder new for each run of the test process, so preferences saved by
		// an earlier run are not read here.
		Environment.SetEnvironmentVariable("GAME_PREFS_DIR", Path.Combine(Path.GetTempPath(), "component-tests-" + Guid.NewGuid().ToString("N")));
	}

	public ComponentTests()
	{
		// Resetting before registering and booting means the boot works on an empty engine rather
		// than on whatever an earlier test left.
		Engine.Reset();
		Program.RegisterScenes();
		Program.Boot();
	}

	public void Dispose()
	{
		Engine.Reset();
	}

	/// <summary>An object with the given components; a root starts inactive, to be woken when the test has set their fields.</summary>
	static GameObject Make(string name, Transform parent, params Type[] components)
	{
		GameObject go = new GameObject(name);
		// A child takes its active state from its parent, so only a root needs deactivating; one
		// SetActive(true) on the root later wakes the whole tree.
		if (parent == null) go.SetActive(false);
		else go.transform.parent = parent;
		// Components added to an inactive object do not wake yet, which gives the test time to set
		// their fields before they first run.
		foreach (Type t in components) go.AddComponent(t);
		return go;
	}

	[Fact]
	public void FadesReachTheirAlphaAndReportTheirEnd()
	{
		UIButton fadeIn = Make("FADE_IN", null, typeof(UIButton)).GetComponent<UIButton>();
		// The half-second delay keeps this button fully transparent for the first 0.5 s, which the
		// first check below relies on.
		fadeIn.gameObject.AddComponent<FadeIn>().fadeDelay = 0.5f;
		UIButton fadeOut = Make("FADE_OUT", null, typeof(UIButton)).GetComponent<UIButton>();
		fadeOut.gameObject.AddComponent<FadeOut>();
		UIButton fadeInOut = Make("FADE_IN_OUT", null, typeof(UIButton), typeof(MeshRenderer)).GetComponent<UIButton>();
		fadeInOut.gameObject.AddComponent<FadeInOut>().destroyOnEnd = false;
		SkateboardTutorialHUDFadeInOut hud = Make("TUTORIAL_FADE_IN_OUT", null, typeof(UIButton), typeof(MeshRenderer)).AddComponent<SkateboardTutorialHUDFadeInOut>();
		// Stays null until the tutorial fade calls onComplete; the check after 0.5 s shows that it
		// does not fire before its 1 s fade ends.
		eFadeState? reported = null;
		hud.onComplete = s => reported = s;
		foreach (Component c in new Component[] { fadeIn, fadeOut, fadeInOut, hud }) c.gameObject.SetActive(true);

		hud.SetFadeIn(1f);
		Engine.Run(0.5f);
		// FadeIn is still inside its 0.5 s delay, while FadeOut has gone about halfway, which
		// points to a fade of about one second.
		Assert.Equal(0f, fadeIn.color.a);
		Assert.InRange(fadeOut.color.a, 0.45f, 0.55f);
		Assert.Null(reported);
		Engine.Run(0.6f);
		// At 1.1 s FadeIn is 0.6 s past its delay, so it sits near 0.6, and FadeOut has reached 0.
		Assert.InRange(fadeIn.color.a, 0.5f, 0.7f);
		Assert.Equal(0f, fadeOut.color.a);
		Assert.Equal(eFadeState.In, reported);
		// The tutorial fade writes its alpha into the renderer's material colour as well.
		Assert.Equal(1f, hud.GetComponent<Renderer>().material.GetColor("_Color").a);

		// FadeInOut fades out over its 3 s, then back in, until it is told to end.
		Engine.Run(2f);
		Assert.Equal(1f, fadeIn.color.a);
		// At 3.1 s FadeInOut has reached 0 to two decimals; after 3 s more it is back at 1.
		Assert.Equal(0f, fadeInOut.color.a, 2);
		Engine.Run(3f);
		Assert.Equal(1f, fadeInOut.color.a, 2);
		// Turning destroyOnEnd on while the fade cycles makes the next end remove the object;
		// Unity's overloaded equality then makes the destroyed component compare equal to null.
		fadeInOut.GetComponent<FadeInOut>().destroyOnEnd = true;
		Engine.Run(3.1f);
		Assert.True(fadeInOut == null);
	}

	[Fact]
	public void PointsRollerRollsTheComboIntoTheTotal()
	{
		GameObject score = Make("SCORE", null);
		SpriteText current = Make("UI_current", score.transform, typeof(SpriteText)).GetComponent<SpriteText>();
		SpriteText total = Make("UI_score", score.transform, typeof(SpriteText)).GetComponent<SpriteText>();
		PointsRoller roller = score.AddComponent<PointsRoller>();
		score.SetActive(true);

		// The second argument already includes the combo, so the total text starts at 10900 − 900
		// = 10,000, grouped with a comma.
		roller.SetCurrentCombo(900, 10900);
		Assert.Equal("900", current.Text);
		Assert.Equal("10,000", total.Text);
		roller.Roll();
		// Ten updates move 200 points from the combo to the total.
		for (int i = 0; i < 10; i++) roller.UpdatePoints();
		// At 30 frames a second the combo drains in 1.5 s: 20 points a frame.
		Assert.Equal("700", current.Text);
		Assert.Equal("10,200", total.Text);
		// At 20 points an update, 900 points drain in 45 updates, so 50 updates in all empty the
		// combo and leave the full 10,900.
		for (int i = 0; i < 40; i++) roller.UpdatePoints();
		Assert.Equal("0", current.Text);
		Assert.Equal("10,900", total.Text);
	}

	[Fact]
	public void ArrowsStepTheirToggleOrTextAndWrap()
	{
		GameObject toggle = Make("TOGGLE", null, typeof(UIStateToggleBtn));
		toggle.GetComponent<UIStateToggleBtn>().states = new[] { "EASY", "MEDIUM", "HARD", "DISABLED" };
		GameObject left = Make("ARROW_L", toggle.transform, typeof(UIButton), typeof(ToggleButtonArrowL));
		GameObject right = Make("ARROW_R", toggle.transform, typeof(UIButton), typeof(ToggleButtonArrowR));
		// Both arrows are set to call a method named onClick when tapped; the state changes
		// through that call.
		left.GetComponent<UIButton>().methodToInvoke = right.GetComponent<UIButton>().methodToInvoke = "onClick";
		GameObject multi = Make("MULTI", null, typeof(UIButton));
		Make("HOVER", multi.transform, typeof(SpriteText));
		SpriteText normal = Make("NORMAL", multi.transform, typeof(SpriteText)).GetComponent<SpriteText>();
		GameObject multiLeft = Make("UILeftButton", multi.transform, typeof(UIButton));
		GameObject multiRight = Make("UIRightButton", multi.transform, typeof(UIButton));
		multi.AddComponent<UIButtonExtentionMulti>().LocalizedStrings = new[] { "A", "B", "C" };
		toggle.SetActive(true);
		multi.SetActive(true);
		// One frame lets the woken components start before the first tap.
		Engine.Frame();

		// Each tap is followed by a frame, so the toggle's state is read after the tap has been
		// handled.
		Func<GameObject, int> tap = arrow =>
		{
			UIManager.instance.Tap(arrow);
			Engine.Frame();
			return toggle.GetComponent<UIStateToggleBtn>().StateNum;
		};
		// Left from the first state wraps to the last one before DISABLED; right wraps to the first.
		Assert.Equal(2, tap(left));
		Assert.Equal(1, tap(left));
		Assert.Equal(2, tap(right));
		Assert.Equal(0, tap(right));

		// The multi button starts on the first string; left from it wraps to the last one.
		Assert.Equal("A", normal.Text);
		UIManager.instance.Tap(multiLeft);
		Assert.Equal("C", normal.Text);
		// Right from C wraps back to A, and a tap on the button itself steps forward once more,
		// ending on B; no frame runs between these taps, so the text changes within each tap.
		UIManager.instance.Tap(multiRight);
		UIManager.instance.Tap(multi);
		Assert.Equal("B", normal.Text);
	}

	[Fact]
	public void ItemMenuControllersShowTheItemAndTweenTheSwap()
	{
		// The menus that show these previews are not in src, so the previews are plain views made here.
		string folder = Path.Combine(Path.GetTempPath(), "item-views-" + Guid.NewGuid().ToString("N")) + "/";
		SkateboardGameDatabase db = SkateboardGameDatabase.Instance;
		// Every board and level definition gets a view path under BOARDS or LEVELS built from its
		// menu prefab name, and two brand views are added.
		string[] boards = db.BoardDefinitions.Select(d => "BOARDS/" + d.BoardMenuPrefabName).ToArray();
		string[] levels = db.LevelDefinitions.Select(d => "LEVELS/" + d.LevelMenuPrefabName).ToArray();
		foreach (string view in boards.Concat(levels).Concat(new[] { "BRANDS/BRAND_BLAST", "BRANDS/BRAND_OSIRIS" }))
		{
			Directory.CreateDirectory(Path.GetDirectoryName(folder + view));
			// Each file is one line that names the object after the last part of its path and
			// gives it a local position of (1,2,0); the shown copies are later found by that name
			// plus "_1280(Clone)".
			File.WriteAllText(folder + view + "_1280.prefab", Path.GetFileName(view) + " : Transform(localPosition=1,2,0)\n");
		}
		string basePath = CONST.UI_PREFAB_BASE_PATH;
		// The base path is a static shared by every test, so it is saved first and restored in
		// finally, and the folder deleted, even when an assertion fails.
		CONST.UI_PREFAB_BASE_PATH = folder;
		try
		{
			GameObject menu = new GameObject("MENU");
			BoardController board = menu.AddComponent<BoardController>();
			LevelController level = menu.AddComponent<LevelController>();
			BrandController brand = menu.AddComponent<BrandController>();
			// With no tween, the items are placed at once at the position their files give.
			board.DisplayBoard(0, false, 0f, 0f);
			level.DisplayLevel(0, false, 0f, 0f);
			brand.DisplayBrand(eBrandType.BLAST, false, 0f, 0f);
			Func<string, GameObject> shown = name => GameObject.Find(Path.GetFileName(name) + "_1280(Clone)");
			Assert.Equal(new Vector3(1f, 2f, 0f), shown(boards[0]).transform.localPosition);
			Assert.Equal(CONST.DELTA_RATIO, shown(levels[0]).transform.localScale.x);

			// The old item slides to the offset and goes; the new one comes from there to its place.
			board.DisplayBoard(1, true, 6f, 0.5f);
			level.DisplayLevel(-1, true, 6f, 0.5f);
			brand.DisplayBrand(eBrandType.OSIRIS, true, 8f, 0.5f);
			// The new board starts at the 6 offset on y, while the new brand starts at its 8
			// offset on x.
			Assert.Equal(6f, shown(boards[1]).transform.localPosition.y);
			Assert.Equal(8f, shown("BRAND_OSIRIS").transform.localPosition.x);
			Engine.Run(0.25f);
			// Halfway through the 0.5 s tween, the old board lies between its place at 2 and the
			// offset.
			Assert.InRange(shown(boards[0]).transform.localPosition.y, 2.5f, 8f);
			Engine.Run(0.3f);
			// At 0.55 s the tween is over: the old previews are destroyed and the new ones sit at
			// the file's position, y 2 for the board and x 1 for the brand.
			Assert.Null(shown(boards[0]));
			Assert.Null(shown(levels[0]));
			Assert.Null(shown("BRAND_BLAST"));
			Assert.Equal(2f, shown(boards[1]).transform.localPosition.y, 3);
			Assert.Equal(1f, shown("BRAND_OSIRIS").transform.localPosition.x, 3);

			// A second swap before the first one's tween ends takes the item in between away too.
			board.DisplayBoard(0, true, 6f, 0.5f);
			// This swap starts while board 1 is still coming in from the offset.
			board.DisplayBoard(2, true, 6f, 0.5f);
			Engine.Run(0.6f);
			Assert.Null(shown(boards[0]));
			Assert.Null(shown(boards[1]));
		}
		finally
		{
			CONST.UI_PREFAB_BASE_PATH = basePath;
			Directory.Delete(folder, true);
		}
	}

	[Fact]
	public void SkateTriggerFiresForItsLayersOnceOrAfterItsDelay()
	{
		GameObject once = Make("TRIGGER_ONCE", null, typeof(SkateTrigger));
		GameObject always = Make("TRIGGER_ALWAYS", null, typeof(SkateTrigger));
		// TriggerType and AlwaysDelayTime are private, so they are set by reflection before the
		// object wakes.
		FieldInfo type = typeof(SkateTrigger).GetField("TriggerType", BindingFlags.Instance | BindingFlags.NonPublic);
		type.SetValue(always.GetComponent<SkateTrigger>(), SkateTrigger.eTriggerType.alwaysDelay);
		typeof(SkateTrigger).GetField("AlwaysDelayTime", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(always.GetComponent<SkateTrigger>(), 1f);
		int fired = 0;
		foreach (GameObject trigger in new[] { once, always })
		{
			foreach (string action in new[] { "TriggerEnterAction", "TriggerExitAction" })
			{
				((UnityEvent)typeof(SkateTrigger).GetField(action, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(trigger.GetComponent<SkateTrigger>())).AddListener(() => fired++);
			}
			trigger.SetActive(true);
			// Waking the trigger puts its object on layer 13.
			Assert.Equal(13, trigger.layer);
		}
		// The skater is a box collider named proxy_main on layer 18; the other collider keeps the
		// default layer.
		Collider skater = new GameObject("proxy_main", typeof(BoxCollider)).GetComponent<Collider>();
		skater.gameObject.layer = 18;
		Collider other = new GameObject("other", typeof(BoxCollider)).GetComponent<Collider>();

		// SendMessage calls the trigger's handlers by name without any physics step, so the test
		// decides each touch.
		once.SendMessage("OnTriggerEnter", other);
		Assert.Equal(0, fired);
		once.SendMessage("OnTriggerEnter", skater);
		once.SendMessage("OnTriggerExit", skater);
		once.SendMessage("OnTriggerEnter", skater);
		// The first skater enter fires; the exit and the second enter after it add nothing, so
		// this trigger fires one time in all.
		Assert.Equal(1, fired);

		// The delay counts from time 0 too, so the first touch must come after it.
		Engine.Run(1.1f);
		// The enter at 1.1 s fires, the exit at the same instant is held back by the 1 s delay,
		// and the exit after 1.1 s more fires.
		always.SendMessage("OnTriggerEnter", skater);
		always.SendMessage("OnTriggerExit", skater);
		Assert.Equal(2, fired);
		Engine.Run(1.1f);
		always.SendMessage("OnTriggerExit", skater);
		Assert.Equal(3, fired);
	}

	[Fact]
	public void TextControllerWrapsOrCutsTheSpriteTextIntoItsTextMesh()
	{
		GameObject title = Make("TITLE_TEXT", null, typeof(SpriteText));
		title.transform.localScale = Vector3.one * 10f;
		SpriteText sprite = title.GetComponent<SpriteText>();
		sprite.maxWidth = 3f;
		RRTextController controller = title.AddComponent<RRTextController>();
		controller.m_effect = RRTextController.eFontEffect.outline4;
		title.SetActive(true);
		TextMesh mesh = title.GetComponent<TextMesh>();

		sprite.Text = "the quick brown fox jumps";
		// Line breaks are shown as bars; a wrapped line keeps its trailing space, as in "the " and
		// "fox ".
		Assert.Equal("the |quick|brown|fox |jumps", mesh.text.Replace("\n", "|"));
		Assert.InRange(controller.TextWidth, 0.1f, controller.MaxWidth);
		Transform effect = title.transform.Find("EFFECT");
		// The outline4 effect makes four copies under an EFFECT child, and the last copy carries
		// the same text as the main mesh.
		Assert.Equal(4, effect.childCount);
		Assert.Equal(mesh.text, effect.GetChild(3).GetComponent<TextMesh>().text);

		controller.m_wrapMode = RRTextController.eWrapMode.cutend;
		sprite.Text = "the quick brown fox";
		// The text is set again after each mode change; cutend keeps the start and adds "...",
		// while cutbeginning keeps the end with no marker.
		Assert.Equal("the qu...", mesh.text);
		controller.m_wrapMode = RRTextController.eWrapMode.cutbeginning;
		sprite.Text = "the quick brown fox";
		Assert.Equal("wn fox", mesh.text);
	}

	[Fact]
	public void LightMapDataSendsTheSpanBetweenItsLocators()
	{
		new GameObject("LOC_START").transform.position = new Vector3(10f, 0f, 20f);
		new GameObject("LOC_END").transform.position = new Vector3(30f, 0f, 60f);
		ShaderLightMapData data = Make("CHAR_LIGHTMAP", null).AddComponent<ShaderLightMapData>();
		data.locatorStartName = "LOC_START";
		data.locatorEndName = "LOC_END";
		ShaderLMDataStructure? sent = null;
		LightMapShaderEventHandler receive = (sender, d) => sent = d;
		// The event is static, so the handler is removed right after the run and no later test
		// receives it.
		ShaderLightMapData.OnLightMapShaderInitialized += receive;
		data.gameObject.SetActive(true);
		// A short run lets the woken component find its locators and raise the event.
		Engine.Run(0.1f);
		ShaderLightMapData.OnLightMapShaderInitialized -= receive;
		Assert.Equal(new Vector4(10f, 0f, 20f, 0f), sent.Value.lmWorldPos);
		// The position is LOC_START as (10,0,20,0), and the size is end minus start: (30−10, 0,
		// 60−20) = (20,0,40,0).
		Assert.Equal(new Vector4(20f, 0f, 40f, 0f), sent.Value.lmWorldSize);
	}
}
