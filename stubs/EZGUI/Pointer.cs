// Stand-in for EZ GUI: the pointer event a control receives (POINTER_INFO), its input delegate and IUIObject.
using UnityEngine;

/// <summary>
/// A UI control that can be the target of a pointer.
/// </summary>
public interface IUIObject
{
}

public delegate void EZInputDelegate(ref POINTER_INFO ptr);

/// <summary>
/// One pointer event on a control: what happened, with what kind of pointer, where and on what.
/// </summary>
public struct POINTER_INFO
{
	public enum INPUT_EVENT
	{
		NO_CHANGE,
		PRESS,
		RELEASE,
		TAP,
		MOVE,
		MOVE_OFF,
		RELEASE_OFF,
		DRAG
	}

	public enum POINTER_TYPE
	{
		MOUSE,
		TOUCHPAD
	}

	public INPUT_EVENT evt;
	public POINTER_TYPE type;
	public IUIObject targetObj;
	/// <summary>Where the pointer is now, in screen pixels.</summary>
	public Vector3 devicePos;
	/// <summary>Where the pointer went down, in screen pixels.</summary>
	public Vector3 origPos;
	public RaycastHit hitInfo;
}
