/*
 * Keeps the shared SmartFox client in a static field that only the Connection setter fills; the
 * first access to Connection also creates a host GameObject carrying this component, and
 * IsInitialized only checks that a client was assigned.
 */
using UnityEngine;
using Sfs2X;

public class SmartFoxConnection : MonoBehaviour 
{
	private static SmartFoxConnection mInstance;
	
	// --- SmartFoxServer Object ---
	private static SmartFox smartFox;	
	
	public static SmartFox Connection
	{
		get 
		{
			if (mInstance == null) 
			{
				mInstance = new GameObject("SmartFoxConnection").AddComponent(typeof(SmartFoxConnection)) as SmartFoxConnection;
			}
			return smartFox;
		}
		set 
		{
			if (mInstance == null) 
			{
				mInstance = new GameObject("SmartFoxConnection").AddComponent(typeof(SmartFoxConnection)) as SmartFoxConnection;
			}
			smartFox = value;
		}
	}
	
	public static bool IsInitialized
	{
		get
		{
			return (smartFox != null);
		}
	}
	
	void OnApplicationQuit() 
	{

	}
	
	
}
