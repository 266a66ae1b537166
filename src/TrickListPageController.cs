/*
 * Loads one trick list page prefab at a time from Resources and destroys the previous one first.
 * The load path is built from the page number, the input mode and the screen resolution.
 */
using UnityEngine;

public class TrickListPageController : MultiPrefabController
{
    /// <summary>
    /// Values 0 to 5 load a page and anything else leaves no page. For example, 3 in gamepad mode
    /// loads "TRICK LIST/TRICK_LIST_PAGE_3_GAMEPAD_" plus the resolution text, under the UI prefab
    /// path.
    /// </summary>
    public void DisplayTrickListPage(int aPageIndex)
    {
        if (m_currentPrefab != null)
        {
            // The current prefab is handed to m_lastPrefab so that DestroyLastPrefab removes it.
            m_lastPrefab = m_currentPrefab;
            DestroyLastPrefab();
        }

        if (aPageIndex > -1 && aPageIndex < 5 + 1)
        {
			switch(CONST.GetInputMode())
			{	
				case eUIInputMode.TOUCH:	
        			m_currentPrefab = Instantiate(Resources.Load(CONST.UI_PREFAB_BASE_PATH + "TRICK LIST/TRICK_LIST_PAGE_" + 
					aPageIndex.ToString() + "_" + CONST.GetResolutionText()) as GameObject) as GameObject;
				break;
				case eUIInputMode.GAMEPAD:
					m_currentPrefab = Instantiate(Resources.Load(CONST.UI_PREFAB_BASE_PATH + "TRICK LIST/TRICK_LIST_PAGE_" + 
					aPageIndex.ToString() + "_GAMEPAD_" + CONST.GetResolutionText()) as GameObject) as GameObject;
				break;
				case eUIInputMode.KEYBOARD:
					m_currentPrefab = Instantiate(Resources.Load(CONST.UI_PREFAB_BASE_PATH + "TRICK LIST/TRICK_LIST_PAGE_" + 
					aPageIndex.ToString() + "_KEYBOARD_" + CONST.GetResolutionText()) as GameObject) as GameObject;
				break;
				default:
					m_currentPrefab = Instantiate(Resources.Load(CONST.UI_PREFAB_BASE_PATH + "TRICK LIST/TRICK_LIST_PAGE_" + 
					aPageIndex.ToString() + "_KEYBOARD_" + CONST.GetResolutionText()) as GameObject) as GameObject;
				break;
			}
	    }
        else
        {
            m_currentPrefab = null;
        }

        UIController.ResizeGameObject(m_currentPrefab);
    }	
}
