using UnityEngine;

/// <summary>
/// A movable HUD control and its centre before it was moved.
/// </summary>
public class GUI_INFO
{
	public UIButton element;
	public Vector3 centerPos;
}
