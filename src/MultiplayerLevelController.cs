/*
 * Swaps the shown level preview: the old instance becomes the previous prefab, then is either slid
 * to the offset and destroyed after the tween time or destroyed at once. The new level prefab is
 * then loaded, resized and slid in from the offset.
 */
using UnityEngine;

public class MultiplayerLevelController : MultiPrefabController
{
	//PUBLIC METHODS
	public void		
	DisplayLevel(int aLevelIndex, bool aTween, float aTweenOffset, float aTweenSimulationTime)
	{
		if( m_currentPrefab != null )
		{
			// Finish any pending delayed destroy now, before m_lastPrefab is overwritten with the
			// current instance.
			if( this.IsInvoking("DestroyLastPrefab") )
			{
				this.CancelInvoke("DestroyLastPrefab");
				DestroyLastPrefab();
			}
			m_lastPrefab = m_currentPrefab;
			if( aTween )
			{
				iTween.MoveTo(m_currentPrefab, iTween.Hash("x", aTweenOffset, "islocal", true, "time", aTweenSimulationTime, "easeType", "linear"));
				this.Invoke("DestroyLastPrefab", aTweenSimulationTime);
			}
			else
			{
				DestroyLastPrefab();
			}
		}

		// An out-of-range index, such as -1, leaves no current prefab.
		if( aLevelIndex > -1 && aLevelIndex < SkateboardGameDatabase.Instance.LevelDefinitions.Count )
		{
			m_currentPrefab = Instantiate(Resources.Load(CONST.UI_PREFAB_BASE_PATH+"LEVELS/"+SkateboardGameDatabase.Instance.LevelDefinitions[aLevelIndex].LevelMultiplayerMenuPrefabName+"_"+CONST.GetResolutionText())) as GameObject;
		}
		else
		{
			m_currentPrefab = null;
		}

		UIController.ResizeGameObject(m_currentPrefab);

		if( m_currentPrefab != null && aTween )
		{
			Vector3 originPos = m_currentPrefab.transform.localPosition;
			// Start at the offset x, keeping y and z.
			m_currentPrefab.transform.localPosition = new Vector3(aTweenOffset,m_currentPrefab.transform.localPosition.y,m_currentPrefab.transform.localPosition.z);
			iTween.MoveTo(m_currentPrefab, iTween.Hash("x", originPos.x, "islocal", true, "time", aTweenSimulationTime, "easeType", "linear"));
		}
	}
}
