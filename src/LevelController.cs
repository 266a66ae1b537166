/*
 * Swaps the level menu prefab shown for a level index. The current prefab becomes the last one,
 * which either springs to the tween offset and is destroyed once the tween time has passed, or is
 * destroyed at once. A new prefab is then loaded by index and resized. When tweening, it springs
 * from the offset back to its own local height.
 */
using UnityEngine;

public class LevelController : MultiPrefabController
{
    public void DisplayLevel(int aLevelIndex, bool aTween, float aTweenOffset, float aTweenSimulationTime)
    {
        if (m_currentPrefab != null)
        {
            if (m_lastPrefab != null)
            {
                // Cancels the pending delayed destroy before destroying now, so that a timer from
                // an earlier swap cannot later destroy the prefab stored below.
                CancelInvoke("DestroyLastPrefab");
                DestroyLastPrefab();
            }
            m_lastPrefab = m_currentPrefab;
            
            if(aTween)
            {
                iTween.MoveTo(m_currentPrefab, iTween.Hash("y", aTweenOffset, "islocal", true, "time", aTweenSimulationTime, "easeType", "spring"));
                // The delay equals the tween time, so the old prefab is removed once its move-out
                // finishes.
                this.Invoke("DestroyLastPrefab", aTweenSimulationTime);
            }
            else
            {
                DestroyLastPrefab();
            }
        }

        // An index outside the list, such as -1, leaves no current prefab. ResizeGameObject is
        // still called with null.
        if (aLevelIndex > -1 && aLevelIndex < SkateboardGameDatabase.Instance.LevelDefinitions.Count)
            m_currentPrefab = Instantiate(Resources.Load(CONST.UI_PREFAB_BASE_PATH + "LEVELS/" + SkateboardGameDatabase.Instance.LevelDefinitions[aLevelIndex].LevelMenuPrefabName + "_" + CONST.GetResolutionText())) as GameObject;
        else
            m_currentPrefab = null;

        UIController.ResizeGameObject(m_currentPrefab);

        if (m_currentPrefab != null && aTween)
        {
            // The new prefab starts at the offset height and springs back to the height it was
            // loaded with.
            var finalV3 = m_currentPrefab.transform.localPosition;
            m_currentPrefab.transform.localPosition = new Vector3(m_currentPrefab.transform.localPosition.x, aTweenOffset, m_currentPrefab.transform.localPosition.z);
            iTween.MoveTo(m_currentPrefab, iTween.Hash("y", finalV3.y, "islocal", true, "time", aTweenSimulationTime, "easeType", "spring"));
        }
    }    
}
