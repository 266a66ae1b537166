// The start: does the engine's part for the game. It holds the scene table, boots from the first scene,
// opens the scene named on the command line once IntroLoading is reached, runs frames and reads typed
// commands from standard input between frames:
//   wait SECONDS | tap PATH | key KEYCODE [SECONDS] | text STRING | load SCENE | level MODE [INDEX] | show | scene
// End of input quits.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;

public static class Program
{
	/// <summary>
	/// Scene name -> the src controllers that carry it, one root object each, named after the controller.
	/// The level scenes of the game data carry the level's controllers. A scene with none loads empty.
	/// </summary>
	public static readonly Dictionary<string, string[]> SceneTable = new Dictionary<string, string[]>
	{
		{ "RR_Intro", new[] { "RRIntroController" } },
		{ "IntroLoading", new[] { "UISoundController" } },
		{ "main_menu", new string[0] },
		{ "character_mod", new string[0] },
		{ "skateboard_mod", new string[0] },
		{ "track_selection", new string[0] },
		{ "option_menu", new string[0] },
		{ "board_mod", new string[0] },
		{ "upgrade", new string[0] },
		{ "dummy_scene", new[] { "DummyLoader" } },
		{ "extras_menu", new[] { "ExtrasMenuHandler" } },
		{ "session_results", new[] { "SessionResultHandler" } },
		{ "skate_shop", new[] { "SkateShopHandler" } },
		{ "multi_player", new[] { "MultiPlayerUIHandler", "MultiplayerLevelController" } },
		{ "leader_board", new[] { "LeaderBoardHandler" } },
		{ "congrats", new[] { "CongratsHandler" } },
		{ "achievements", new[] { "AchievementsHandler" } },
		{ "tutorial", new[] { "TutorialHandler" } },
	};

	/// <summary>Fills the engine's scene table and puts the leaderboard server's stand-in at the game's address.</summary>
	public static void RegisterScenes()
	{
		LeaderboardServer.Register(KEYS.SCORE_URL_LIVE);
		foreach (KeyValuePair<string, string[]> scene in SceneTable) Register(scene.Key, scene.Value);
		LevelScenes.Register();
	}

	static void Register(string scene, string[] controllers)
	{
		Engine.Scenes[scene] = () =>
		{
			if (controllers.Length == 0) Console.WriteLine("[scene] " + scene + " has no controller in src: it loads empty");
			List<Component> roots = new List<Component>();
			foreach (string name in controllers)
			{
				Type type = Engine.FindType(name);
				if (type == null) Console.WriteLine("[scene] " + scene + ": " + name + " is not in the build");
				else roots.Add(new GameObject(name).AddComponent(type));
			}
			Link(roots);
		};
	}

	/// <summary>
	/// As a scene file does: a serialized field of one scene controller whose type is another controller
	/// of the scene refers to it (e.g. MultiPlayerUIHandler.m_multiplayerLevelController).
	/// </summary>
	static void Link(List<Component> roots)
	{
		foreach (Component owner in roots)
		{
			foreach (FieldInfo f in owner.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
			{
				if (!f.IsPublic && f.GetCustomAttribute<SerializeField>() == null) continue;
				Component target = roots.FirstOrDefault(c => c != owner && f.FieldType.IsInstanceOfType(c));
				if (target != null && f.GetValue(owner) == null) f.SetValue(owner, target);
			}
		}
	}

	public static int Main(string[] args)
	{
		RegisterScenes();
		Boot();
		if (args.Length > 0) Load(args[0]);
		string line;
		while ((line = Console.ReadLine()) != null)
		{
			line = line.Trim();
			if (line.Length == 0 || line.StartsWith("#")) continue;
			Console.WriteLine("> " + line);
			Run(line);
		}
		Engine.Quit();
		return 0;
	}

	/// <summary>
	/// Opens the first scene and runs frames until the intro hands over to IntroLoading. Each boot is
	/// a new start of the app: where this process has booted before (a test boots more than once),
	/// CONST's once-a-process set-up flag is cleared and the UI path that it extends is put back.
	/// </summary>
	public static void Boot()
	{
		FieldInfo globalInit = typeof(CONST).GetField("isGlobalInit", BindingFlags.NonPublic | BindingFlags.Static);
		if ((bool)globalInit.GetValue(null))
		{
			globalInit.SetValue(null, false);
			CONST.UI_PREFAB_BASE_PATH = "Prefabs/UI/";
		}
		Engine.LoadSceneNow(CONST.INTRO_SCENE);
		for (int i = 0; i < 300 && Application.loadedLevelName != CONST.INTRO_LOADING; i++) Engine.Frame();
	}

	/// <summary>
	/// Opens a scene as the game's menus do: the scene to open is written to KEY_CURRENT_SCENE and
	/// dummy_scene is loaded, whose DummyLoader loads it. It stands in for the menus of the scenes
	/// that are not in src.
	/// </summary>
	public static void Load(string scene)
	{
		PlayerPrefs.SetString(CONST.KEY_PREV_SCENE, Application.loadedLevelName);
		PlayerPrefs.SetString(CONST.KEY_CURRENT_SCENE, scene);
		Engine.LoadScene(CONST.DUMMY_SCENE);
		for (int i = 0; i < 30 && Application.loadedLevelName != scene; i++) Engine.Frame();
		Engine.Frame();
	}

	/// <summary>Runs one typed command.</summary>
	public static void Run(string line)
	{
		string[] parts = line.Split(new[] { ' ' }, 2);
		string arg = parts.Length > 1 ? parts[1].Trim() : "";
		switch (parts[0])
		{
			case "wait":
				Engine.Run(float.Parse(arg, System.Globalization.CultureInfo.InvariantCulture));
				break;
			case "tap":
				GameObject target = GameObject.Find(arg);
				Console.WriteLine(target != null && (UIManager.instance.Tap(target) || Click(target)) ? "tapped " + arg : "nothing to tap at " + arg);
				Engine.Frame();
				break;
			case "key":
				string[] k = arg.Split(' ');
				float seconds = k.Length > 1 ? float.Parse(k[1], System.Globalization.CultureInfo.InvariantCulture) : 0f;
				int frames = Mathf.Max(1, Mathf.RoundToInt(seconds / Time.frameStep));
				Input.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), k[0], true), frames);
				for (int i = 0; i <= frames; i++) Engine.Frame();
				break;
			case "text":
				Console.WriteLine(TouchScreenKeyboard.Type(arg) ? "typed " + arg : "no keyboard is open");
				Engine.Frame();
				break;
			case "load":
				Load(arg);
				Console.WriteLine("scene " + Application.loadedLevelName);
				break;
			case "level":
				LevelScenes.Play(arg);
				Console.WriteLine("scene " + Application.loadedLevelName);
				break;
			case "show":
				Console.WriteLine("scene " + Application.loadedLevelName);
				foreach (string text in Texts()) Console.WriteLine("  " + text);
				break;
			case "scene":
				Console.WriteLine("scene " + Application.loadedLevelName);
				break;
			default:
				Console.WriteLine("unknown command: " + parts[0]);
				break;
		}
	}

	/// <summary>A touch on an object that is not a UI control but has a collider, as the engine sends it.</summary>
	static bool Click(GameObject target)
	{
		if (!target.activeInHierarchy || target.GetComponent<Collider>() == null) return false;
		target.SendMessage("OnMouseUpAsButton", SendMessageOptions.DontRequireReceiver);
		return true;
	}

	/// <summary>The text of every active SpriteText and TextMesh, with the path of its object.</summary>
	public static IEnumerable<string> Texts()
	{
		foreach (SpriteText st in UnityEngine.Object.FindObjectsOfType<SpriteText>())
		{
			if (!st.IsHidden() && !string.IsNullOrEmpty(st.Text)) yield return Path(st.transform) + ": " + st.Text;
		}
		foreach (TextMesh tm in UnityEngine.Object.FindObjectsOfType<TextMesh>())
		{
			if (tm.GetComponent<SpriteText>() == null && !string.IsNullOrEmpty(tm.text)) yield return Path(tm.transform) + ": " + tm.text;
		}
	}

	static string Path(Transform t)
	{
		return t.parent == null ? t.name : Path(t.parent) + "/" + t.name;
	}
}
