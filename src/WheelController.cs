/*
 * Swaps the wheel prefab shown in a menu. The outgoing prefab moves to m_lastPrefab and is handed
 * to DestroyLastPrefab, either at once or after tweening to aTweenOffset over
 * aTweenSimulationTime. The incoming prefab is loaded from Resources by its wheel definition name
 * and resolution suffix, then springs from that offset to its own y.
 */
using UnityEngine;

public class WheelController : MultiPrefabController 
{
	public void DisplayWheel(int aWheelIndex, bool aTween, float aTweenOffset, float aTweenSimulationTime)
	{
		if (m_currentPrefab != null) 
		{
			// An earlier outgoing prefab that is still waiting is handled now and its scheduled
			// call is cancelled, so only one m_lastPrefab is ever pending.
			if (m_lastPrefab != null)
			{
				CancelInvoke("DestroyLastPrefab");
				DestroyLastPrefab();
			}
			m_lastPrefab = m_currentPrefab;
			if(aTween)
			{
				iTween.MoveTo(m_currentPrefab, iTween.Hash("y", aTweenOffset, "islocal", true, "time", aTweenSimulationTime, "easeType", "spring"));
				
				Invoke("DestroyLastPrefab", aTweenSimulationTime);
			}
			else
			{
				DestroyLastPrefab();
			}
		}
		
		// An index outside the wheel definitions, such as -1, leaves no wheel shown.
		if(aWheelIndex > -1
			&& aWheelIndex < SkateboardGameDatabase.Instance.WheelDefinitions.Count)
		{
			m_currentPrefab = GameObject.Instantiate(Resources.Load(CONST.UI_PREFAB_BASE_PATH + "WHEELS/"
				                                                     + SkateboardGameDatabase.Instance.WheelDefinitions[aWheelIndex].WheelMenuPrefabName
				                                                     + "_" + CONST.GetResolutionText())) as GameObject;
		}
		else
		{
			m_currentPrefab = null;
		}

		UIController.ResizeGameObject(m_currentPrefab);
		
		if (m_currentPrefab != null && aTween) 
		{
			Vector3 endPosition = m_currentPrefab.transform.localPosition;
			m_currentPrefab.transform.localPosition = new Vector3(m_currentPrefab.transform.localPosition.x, aTweenOffset, m_currentPrefab.transform.localPosition.z);
			iTween.MoveTo(m_currentPrefab, iTween.Hash("y", endPosition.y, "islocal", true, "time", aTweenSimulationTime, "easeType", "spring"));
		}
	}
}
