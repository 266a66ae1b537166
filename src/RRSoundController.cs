/*
 * Keeps the first instance to run Awake as the static Instance; later instances leave it
 * unchanged.
 */
using UnityEngine;

public class RRSoundController : MonoBehaviour
{
	public static RRSoundController Instance = null;

	void Awake()
	{
		if ( Instance == null )
		{
			Instance = this;
		}
		
	}
	
	public void PlayBGMusic()
	{
	}

}
