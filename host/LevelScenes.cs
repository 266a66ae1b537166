// The level scenes: an engine scene each (the levelSceneName of the level data, and its low-res name), which
// is not written. It is built here from the components that src puts on a level and blank placeholders of
// what the gameplay code looks up by name: the camera, the environment root with one intro camera, the
// collision root with a flat ground, the stop-fall box, the rails data with one rail, the respawn points,
// the start positions, the skater's proxies and the lightmap locators. The tutorial is a level too: its
// screen (the scene table's controllers) runs on top of the same placeholders.
using System;
using UnityEngine;

public static class LevelScenes
{
	/// <summary>The level's own controllers, one root object each, named after the controller.</summary>
	static readonly string[] s_controllers = { "SkateLevelInfo", "GameController", "GameIntroHandler", "SkatingGUIHandler", "SkatingScoreHandler", "SkatePartyLetterManager" };

	/// <summary>Registers every level scene of the game data, and puts the level under the tutorial's screen.</summary>
	public static void Register()
	{
		foreach (SkateboardLevelDefinition level in SkateboardGameDatabase.Instance.LevelDefinitions)
		{
			Engine.Scenes[level.LevelSceneName] = Build;
			Engine.Scenes[level.LevelSceneName + LevelGraphics.LOWRES_NAME_SUFFIX] = Build;
		}
		Action tutorialScreen;
		Engine.Scenes.TryGetValue(CONST.TUTORIAL, out tutorialScreen);
		Engine.Scenes[CONST.TUTORIAL] = () =>
		{
			Build();
			TutorialScene.Build();
			if (tutorialScreen != null) tutorialScreen();
		};
	}

	/// <summary>
	/// The host's `level MODE [INDEX]`: does what the level selection (a scene with no controller in src) does
	/// before it leaves, the game mode and the profile's current level, then opens the level's scene; in the
	/// Tutorial mode it opens the tutorial, as the menus' tutorial button does.
	/// </summary>
	public static void Play(string arg)
	{
		string[] parts = arg.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
		CONST.GAME_MODE = (GameMode)Enum.Parse(typeof(GameMode), parts[0], true);
		int index = parts.Length > 1 ? int.Parse(parts[1]) : 0;
		SkateboardPlayerProfileManager.Instance.GetCurrentProfile().CurrentLevelIndex = index;
		Program.Load(CONST.GAME_MODE == GameMode.Tutorial ? CONST.TUTORIAL : SkateboardGameDatabase.Instance.LevelDefinitions[index].LevelSceneName);
	}

	static void Build()
	{
		GameObject camera = Obj("Main Camera", null, 0f, 5f, -10f);
		camera.tag = "MainCamera";
		camera.AddComponent<Camera>();

		Obj("intro_cam01", Obj("environment", null).transform, 0f, 10f, -20f);
		BoxCollider ground = Obj("floor_ground", Obj("collision", null).transform).AddComponent<BoxCollider>();
		ground.center = new Vector3(0f, -0.5f, 0f);
		ground.size = new Vector3(2000f, 1f, 2000f);
		Obj("stopfallbox_box", null, 0f, -50f, 0f);
		// One rail ahead of the start: its nodes, of which a grind runs between the inner ones.
		Transform rails = Obj("raildata", null).transform;
		for (int i = 0; i < 6; i++) Obj("rail0" + (i + 1), rails, 0f, 1f, 12f * i);
		Obj("restart01", Obj("restart", null).transform);

		// A skater spawns 5 below its start marker.
		foreach (string name in new[] { "startPosition01", "startPosition02", "taskPosition01", "proxy_start_node" }) Obj(name, null, 0f, 5f, 0f);
		foreach (string name in new[] { "proxy_surface_rot", "proxy_surface_rotation", "proxy_switch_pointer", "proxy_balance", "proxy_r360", "proxy_node_follow" }) Obj(name, null);
		// The skater's body: the terrain mapper looks down from above it, the side boxes look left and right.
		Transform main = Obj("proxy_main", null).transform;
		Obj("proxy_terrainmapper", main, 0f, 5f, 0f).transform.localEulerAngles = new Vector3(90f, 0f, 0f);
		Obj("proxy_colbox_f", main, 0f, 0f, 0.8f);
		Obj("proxy_colbox_b", main, 0f, 0f, -0.4f).transform.localEulerAngles = new Vector3(0f, 180f, 0f);
		Obj("proxy_colbox_l", main).transform.localEulerAngles = new Vector3(0f, -90f, 0f);
		Obj("proxy_colbox_r", main).transform.localEulerAngles = new Vector3(0f, 90f, 0f);
		Obj("proxy_campos_end", main, 0f, 3f, -8f);
		Transform cambox = Obj("proxy_cambox_root", null).transform;
		foreach (string name in new[] { "proxy_cambox_tail", "proxy_campos_1", "proxy_campos_2", "proxy_campos_3" }) Obj(name, cambox);

		Obj("Char_Lmap_controller", null);
		Obj("Loc_LMw_Start", null, -1000f, 0f, -1000f);
		Obj("Loc_LMw_End", null, 1000f, 0f, 1000f);

		foreach (string name in s_controllers)
		{
			GameObject go = new GameObject(name);
			// The party letters' spots, 150 apart, under their manager; the first one lies ahead of the start.
			for (int i = 0; name == "SkatePartyLetterManager" && i < SkatePartyLetterManager.TOTAL_PARTY_LETTERS; i++)
			{
				GameObject spot = Obj("partyletter0" + (i + 1), go.transform, 0f, 1f, 20f + 150f * i);
				BoxCollider trigger = spot.AddComponent<BoxCollider>();
				trigger.isTrigger = true;
				trigger.size = new Vector3(4f, 4f, 4f);
				spot.AddComponent<SkatePartyLetter>();
			}
			go.AddComponent(Engine.FindType(name));
		}
	}

	static GameObject Obj(string name, Transform parent, float x = 0f, float y = 0f, float z = 0f)
	{
		GameObject go = new GameObject(name);
		go.transform.parent = parent;
		go.transform.localPosition = new Vector3(x, y, z);
		return go;
	}
}
