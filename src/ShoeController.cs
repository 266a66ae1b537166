using UnityEngine;
using System;

// Controls the creation of the shoe Prefab and the tweening of that prefab 
public class ShoeController : MultiPrefabController
{
	
	// Sets the current shoe object to be displayed on the screen
	// the bool controls whether or not we tween into the position we are setting up
	// the float defines the position offset we start the displaytween at
	// the float defines the duration of the tween
	public void DisplayShoe( int aShoeIndex, bool aTween, float aTweenOffset, float aTweenSimulationTime )
	{
		// Destroy the current shoe before adding a new shoe
		if( m_currentPrefab != null )
		{
			// Keep a reference to the outgoing shoe, because m_currentPrefab is replaced further
			// down and DestroyLastPrefab needs to find the old one, whether it runs now or after
			// the tween.
			if( m_lastPrefab != null )
			{
				CancelInvoke( "DestroyLastPrefab" );
				DestroyLastPrefab();
			}
			m_lastPrefab = m_currentPrefab;
			
			// Should do a tween off screen, then once we have finished, destroy ourselves
			if( aTween )
			{
				// The old shoe slides to the same local y offset the new shoe starts from, over
				// the same time. The Invoke delay equals that time, so the shoe is removed only
				// once it has finished sliding. With an offset of 500 and a time of 0.5, both
				// moves last 0.5 seconds and the old shoe is destroyed at 0.5 seconds.
				iTween.MoveTo(m_currentPrefab, iTween.Hash("y", aTweenOffset, "islocal", true, "time", aTweenSimulationTime, "easeType", "spring")  );
				
				// This invoke destroys the last prefab once the tween has finished
				Invoke( "DestroyLastPrefab", aTweenSimulationTime );
			}
			else
			{
				// Destroy immediately
				DestroyLastPrefab();
			}

		}
		
		// Only go and atttempt to load from the database if we are sure the 
		// Shoe Index is sane, and so is the database
		if( aShoeIndex > -1 
			&& aShoeIndex < SkateboardGameDatabase.Instance.ShoeDefinitions.Count 
			)
		{
			// Load the shoe prefab into the shoe prefab property
			m_currentPrefab = GameObject.Instantiate(Resources.Load(CONST.UI_PREFAB_BASE_PATH + "SHOES/" + SkateboardGameDatabase.Instance.ShoeDefinitions[aShoeIndex].ShoeMenuPrefabName + "_" + CONST.GetResolutionText() )) as GameObject;
		}
		else
		{
			// If the shoe index is not valid then set to null
			m_currentPrefab = null;
		}
		
		// Resize the shoe prefab
		UIController.ResizeGameObject( m_currentPrefab );
		
		// Now if we are tweening, set its initial tween position
		if( m_currentPrefab != null 
			&& aTween )
		{
			// Store the tween destination
			Vector3 lTravelDistance = m_currentPrefab.transform.localPosition;
			
			// Move the new shoe to the tween start offset
			m_currentPrefab.transform.localPosition = new Vector3( m_currentPrefab.transform.localPosition.x, aTweenOffset, m_currentPrefab.transform.localPosition.z );
			
			// Tween back onto the original position we set
			iTween.MoveTo(m_currentPrefab, iTween.Hash("y", lTravelDistance.y, "islocal", true, "time", aTweenSimulationTime, "easeType", "spring")  );
	
		}

	}
	
}
