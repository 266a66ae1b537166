using UnityEngine;
using System;
using System.Collections;

public class DummyLoader : MonoBehaviour {
    private bool isLoading;

    // Update is called once per frame
    void Update() {
        if(isLoading == false)
        {
            // The flag makes the load start once only, on the first frame.
            isLoading = true;
            string currentScene = PlayerPrefs.GetString(CONST.KEY_CURRENT_SCENE, CONST.MAIN_MENU);
            StartCoroutine(LoadLevelByName(currentScene));
        }
    }
    
    public IEnumerator LoadLevelByName( string levelName )
	{
        // Force garbage collector, to avoid sporadic crashes with new sanitize thread
        GC.Collect();

        // Wait until very thing is finished
        AsyncOperation async = Resources.UnloadUnusedAssets();
        yield return async;
		
		// Levels get multitouch and, when the quality setting asks for it, the low-res variant;
		// the suffix check keeps it from being added twice.
		if(PLAYER_CONST.IsLevel( levelName ))
		{
			UIManager.isMultitouchEnabled = true;

			if (SkateboardQualitySettings.Instance.GetCurrentQuality().LowResScenes.GetValue(CONST.GAME_MODE) && 
			    !levelName.Contains (LevelGraphics.LOWRES_NAME_SUFFIX)) 
			{
				levelName+= LevelGraphics.LOWRES_NAME_SUFFIX;
			}
		} else {
			UIManager.isMultitouchEnabled = false;
		}

        Application.LoadLevel(levelName);
    }
}
