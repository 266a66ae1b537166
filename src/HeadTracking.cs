using UnityEngine;

public class HeadTracking : MonoBehaviour 
{
	/// <summary>
	/// Only a few of these fields are set in the code here; LateUpdate is empty, so none of them
	/// affect the view.
	/// </summary>
	public Transform HeadPosOverride;			// Orient target head position to this transform
	
	public float ScreenDistance = 20.0f;		// distance of the screen from the player
	public float PerspectiveScale = 1.5f;		// the size of the perspective box
	public float Smoothing = 0.5f;				// lerp factor 
		
	public Vector3 TargetHeadPosition;			// The final desired head position
	public Vector3 currentHeadPosition;			// Where we are right now

	public float trackingController;			// Overall tracking effect around the skater

	private SkatingEngine playerRef;

	void Start () 
	{
		currentHeadPosition = TargetHeadPosition;

		// Finds the first SkatingEngine in the scene, which can be null if none is loaded.
		playerRef = Object.FindObjectOfType<SkatingEngine>();
	}

	void LateUpdate () 
	{
	}
}
