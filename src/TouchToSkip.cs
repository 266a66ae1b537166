using UnityEngine;
 
public class TouchToSkip : MonoBehaviour
{
	/// <summary>
	/// What to notify on touch
	/// </summary>
	public GameObject targetListener;
 
	/// <summary>
	/// Message to broadcast to target listener on touch
	/// </summary>
	public string targetMessage;
 
	/// <summary>
	/// Update loop is used to trigger the skip.
	/// </summary>
	void Update ()
	{
        // In tutorial mode input never skips, though Skip can still be called directly.
        if (CONST.GAME_MODE != GameMode.Tutorial)
        {
            //Check for touch
            if ( Input.touchCount > 0 || Input.anyKey || ( RRInput.Instance != null && RRInput.Instance.AnyKey() ) )
            {
                // This fires on every frame the input is held, so the listener may receive the
                // message repeatedly.
                Skip ();
            }
        }
	}
 
	/// <summary>
	/// Sends a message to trigger the skipping sequence
	/// </summary>
	public void Skip()
	{
		// SendMessage requires a receiver by default, so targetListener must be assigned.
		targetListener.SendMessage (targetMessage);
	}
}
