/*
 * Swaps the displayed brand prefab only when the requested brand differs from the current one, and
 * can slide the old prefab out and the new one in along local x with iTween. The outgoing prefab
 * moves into m_lastPrefab, and DestroyLastPrefab runs either at once or through Invoke after the
 * tween time. The new prefab is loaded from Resources using a path built from the brand name and
 * CONST.GetResolutionText(), then passed to UIController.ResizeGameObject.
 */
using UnityEngine;

public class BrandController : MultiPrefabController
{	
	private eBrandType m_currentPrefabType;

	//Brand Display Methods
	public void DisplayBrand(eBrandType aBrandType, bool aTween, float aTweenOffset, float aTweenSimulationTime)
	{
		// A repeat request for the brand already shown does nothing, so the tween is not replayed.
		if(m_currentPrefabType != aBrandType)
		{
			m_currentPrefabType = aBrandType;
			
			if(m_currentPrefab != null)
			{
				// If a previous swap's delayed cleanup is still pending, it is cancelled and run
				// now, so m_lastPrefab is free to hold the outgoing prefab.
				if (m_lastPrefab != null)
				{
					CancelInvoke("DestroyLastPrefab");
					DestroyLastPrefab();
				}
				m_lastPrefab = m_currentPrefab;

				if(aTween)
				{

					// Moves the outgoing prefab to local x = aTweenOffset over
					// aTweenSimulationTime seconds, and the cleanup is timed to match.
					iTween.MoveTo(m_lastPrefab, iTween.Hash("x", aTweenOffset, "islocal", true, "time", aTweenSimulationTime, "easeType", "linear"));
					
					
					Invoke("DestroyLastPrefab", aTweenSimulationTime);
				}
				else
				{

					DestroyLastPrefab();
				}
			}
			
			switch(aBrandType)
			{
				case eBrandType.BLAST:
					m_currentPrefab = Instantiate(Resources.Load(CONST.UI_PREFAB_BASE_PATH + "BRANDS/BRAND_BLAST_" + CONST.GetResolutionText()))as GameObject;
					break;
				case eBrandType.DARKSTAR:

					m_currentPrefab = Instantiate(Resources.Load(CONST.UI_PREFAB_BASE_PATH + "BRANDS/BRAND_DARKSTAR_" + CONST.GetResolutionText()))as GameObject;
					break;
				case eBrandType.FKD:
					m_currentPrefab = Instantiate(Resources.Load(CONST.UI_PREFAB_BASE_PATH + "BRANDS/BRAND_FKD_" + CONST.GetResolutionText()))as GameObject;
					break;
				case eBrandType.GOPOLE:
					m_currentPrefab = Instantiate(Resources.Load(CONST.UI_PREFAB_BASE_PATH + "BRANDS/BRAND_GOPOLE_" + CONST.GetResolutionText()))as GameObject;
					break;
				case eBrandType.JAMMYPACK:
					m_currentPrefab = Instantiate(Resources.Load(CONST.UI_PREFAB_BASE_PATH + "BRANDS/BRAND_JAMMYPACK_" + CONST.GetResolutionText()))as GameObject;
					break;
				case eBrandType.NECTAR:
					m_currentPrefab = Instantiate(Resources.Load(CONST.UI_PREFAB_BASE_PATH + "BRANDS/BRAND_NECTAR_" + CONST.GetResolutionText()))as GameObject;
					break;
				case eBrandType.OCRAMPS:
					m_currentPrefab = Instantiate(Resources.Load(CONST.UI_PREFAB_BASE_PATH + "BRANDS/BRAND_OCRAMPS_" + CONST.GetResolutionText()))as GameObject;
					break;
				case eBrandType.ONNIT:
					m_currentPrefab = Instantiate(Resources.Load(CONST.UI_PREFAB_BASE_PATH + "BRANDS/BRAND_OMNIT_" + CONST.GetResolutionText()))as GameObject;
					break;
				case eBrandType.OSIRIS:
					m_currentPrefab = Instantiate(Resources.Load(CONST.UI_PREFAB_BASE_PATH + "BRANDS/BRAND_OSIRIS_" + CONST.GetResolutionText()))as GameObject;
					break;
				// Any other brand leaves no prefab, and ResizeGameObject is still called with
				// null.
				default:
					m_currentPrefab = null;
					break;
			}

			UIController.ResizeGameObject(m_currentPrefab);

			if((m_currentPrefab != null) && (aTween == true))
			{
				// The new prefab starts at the offset and slides back to its loaded x. For
				// example, with offset 500, the old prefab goes 0→500 while the new one comes
				// 500→0.
				Vector3 temp = m_currentPrefab.transform.localPosition;
				m_currentPrefab.transform.localPosition = new Vector3(aTweenOffset, m_currentPrefab.transform.localPosition.y, m_currentPrefab.transform.localPosition.z);
								
				iTween.MoveTo(m_currentPrefab, iTween.Hash("x", temp.x, "islocal", true, "time", aTweenSimulationTime, "easeType", "linear"));
			}
		}		
	}
	
}
