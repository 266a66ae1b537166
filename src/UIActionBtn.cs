using UnityEngine;

/// <summary>
/// A button that keeps the pointer ray active while it is used.
/// </summary>
[AddComponentMenu("EZ GUI/Controls/Action Button")]
public class UIActionBtn : UIButton
{
	/// <summary>
	/// Overrides UIButton's OnInput()
	/// </summary>
	override public void OnInput (ref POINTER_INFO ptr)
	{
		if( deleted )
			return;

		// A disabled or hidden control goes straight to the base class and leaves the ray state
		// unchanged.
		if( !m_controlIsEnabled || IsHidden() )
		{
			base.OnInput( ref ptr );
			return;
		}

		// A repeating button holds the ray constant while ACTIVE and turns it off otherwise. Other
		// buttons ask for a momentary ray, and only on the invoke event.
		if ( this.repeat )
		{
			UIManager.instance.RayActive = this.controlState == CONTROL_STATE.ACTIVE ? UIManager.RAY_ACTIVE_STATE.Constant : UIManager.RAY_ACTIVE_STATE.Inactive;
		}
		else if( ptr.evt == whenToInvoke )
		{
			UIManager.instance.RayActive = UIManager.RAY_ACTIVE_STATE.Momentary;
		}
		
		base.OnInput( ref ptr );
	}
	
	
	/// <summary>
	/// Convenience method that creates a new UIActionBtn and attaches it to a new GameObject.
	/// </summary>
	static public UIActionBtn Create( string name, Vector3 pos )
	{
		GameObject go = new GameObject( name );
		go.transform.position = pos;
		return (UIActionBtn)go.AddComponent( typeof( UIActionBtn ) );
	}
	
	
	/// <summary>
	/// Convenience method that creates a new UIActionBtn and attaches it to a new GameObject.
	/// </summary>
	static public UIActionBtn Create( string name, Vector3 pos, Quaternion rotation )
	{
		GameObject go = new GameObject( name );
		go.transform.position = pos;
		go.transform.rotation = rotation;
		return (UIActionBtn)go.AddComponent( typeof( UIActionBtn ) );
	}
}
