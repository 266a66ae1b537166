/*
 * Swaps the truck model shown in a menu, optionally sliding the old one out and the new one in
 * with a spring tween. At most two trucks exist at once: the outgoing one, destroyed when its
 * tween time ends, and the current one.
 */
using UnityEngine;

public class TruckController : MultiPrefabController
{
    public void DisplayTruck(int aTruckIndex, bool aTween, float aTweenOffset, float aTweenSimulationTime)
    {
        if (m_currentPrefab != null)
        {
            // A truck still sliding out from an earlier call is destroyed at once and its pending
            // delayed destroy is cancelled, so the truck being replaced now can take its slot.
            if (m_lastPrefab != null)
            {
                CancelInvoke("DestroyLastPrefab");
                DestroyLastPrefab();
            }
            m_lastPrefab = m_currentPrefab;
            if (aTween)
            {
                iTween.MoveTo(m_currentPrefab, iTween.Hash("y", aTweenOffset, "islocal", true, "time", aTweenSimulationTime, "easeType", "spring"));
                // The outgoing truck is destroyed once the tween time has passed, matching the
                // slide duration.
                Invoke("DestroyLastPrefab", aTweenSimulationTime);
            }
            else
            {
                DestroyLastPrefab();
            }

        }

        // Out-of-range indices, including -1, clear the display.
        if (aTruckIndex > -1 && aTruckIndex < SkateboardGameDatabase.Instance.TruckDefinitions.Count)
        {
			m_currentPrefab = Instantiate(Resources.Load(CONST.UI_PREFAB_BASE_PATH + "TRUCKS/" +
					SkateboardGameDatabase.Instance.TruckDefinitions[aTruckIndex].TruckMenuPrefabName + "_" + CONST.GetResolutionText()) as GameObject) as GameObject;
        }
        else
        {
            m_currentPrefab = null;
        }

        UIController.ResizeGameObject(m_currentPrefab);

        if (m_currentPrefab != null && aTween)
        {
            Vector3 originalPosition = m_currentPrefab.transform.localPosition;
            // The new truck starts at the offset height and springs back to the height it was
            // loaded at.
            m_currentPrefab.transform.localPosition = new Vector3(m_currentPrefab.transform.localPosition.x,
                                                                  aTweenOffset,
                                                                  m_currentPrefab.transform.localPosition.z);

            iTween.MoveTo(m_currentPrefab, iTween.Hash("y", originalPosition.y, "islocal", true, "time", aTweenSimulationTime, "easeType", "spring"));
        }
    }
}
