/*
 * Swaps the board model shown in a menu. The previous board becomes m_lastPrefab and is removed,
 * either at once or after a spring tween slides it to a y offset. The new board is loaded from
 * Resources and, when tweening, slides in from that same offset to its prefab position.
 */
using UnityEngine;

public class BoardController : MultiPrefabController
{
	public void DisplayBoard(int aBoardIndex, bool aTween, float aTweenOffset, float aTweenSimulationTime)
	{
		if (m_currentPrefab != null)
		{
			// A board still waiting from an earlier swap is destroyed now and its timer cancelled,
			// so at most one outgoing board exists.
			if (m_lastPrefab != null)
			{
				CancelInvoke("DestroyLastPrefab");
				DestroyLastPrefab();
			}
			m_lastPrefab = m_currentPrefab;
			if (aTween)
			{
				iTween.MoveTo(m_currentPrefab, iTween.Hash("y", aTweenOffset,
					                                       "islocal", true,
					                                       "time", aTweenSimulationTime,
					                                       "easeType", "spring"));
				Invoke("DestroyLastPrefab", aTweenSimulationTime); // we wait for the move and then destroy the last object
			}
			else
			{
				DestroyLastPrefab();
			}
		}
		
		// Out-of-range indices, including -1, leave no board shown.
		if (aBoardIndex > -1 && aBoardIndex < SkateboardGameDatabase.Instance.BoardDefinitions.Count)
		{
			m_currentPrefab = Instantiate(Resources.Load(CONST.UI_PREFAB_BASE_PATH + "BOARDS/" + SkateboardGameDatabase.Instance.BoardDefinitions[aBoardIndex].BoardMenuPrefabName + "_" + CONST.GetResolutionText())) as GameObject;
		}
		else
		{
			m_currentPrefab = null;
		}
		UIController.ResizeGameObject(m_currentPrefab);
		
		if (m_currentPrefab != null && aTween)
		{
			Vector3 _position = m_currentPrefab.transform.localPosition;
			m_currentPrefab.transform.localPosition = new Vector3(m_currentPrefab.transform.localPosition.x, aTweenOffset, m_currentPrefab.transform.localPosition.z);
			iTween.MoveTo(m_currentPrefab, iTween.Hash("y", _position.y,
				                                       "islocal", true,
				                                       "time", aTweenSimulationTime,
				                                       "easeType", "spring"));
		}
	}
}
