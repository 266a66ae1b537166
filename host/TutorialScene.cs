// The tutorial scene's own objects, on top of the level placeholders (LevelScenes): the glowing area that the
// first task rides through (a trigger ahead of the start) and the spawn points of the seven tasks.
using UnityEngine;

public static class TutorialScene
{
	public static void Build()
	{
		GameObject glow = new GameObject("TutorialNavGlow");
		glow.transform.localPosition = new Vector3(0f, 1f, 40f);
		BoxCollider area = glow.AddComponent<BoxCollider>();
		area.isTrigger = true;
		area.size = new Vector3(20f, 4f, 4f);
		glow.AddComponent<SkateboardTutorialTrigger>();
		// A skater spawns 5 below its task marker, as at the level's start markers.
		for (int i = 2; i <= 7; i++) new GameObject("taskPosition0" + i).transform.localPosition = new Vector3(0f, 5f, 0f);
	}
}
