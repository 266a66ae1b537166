using UnityEngine;

/// <summary>
/// A subclass of UIButton that opens a webpage.
/// </summary>
[AddComponentMenu("EZ GUI/Controls/Weblink Button")]
public class UIBtnWWW : UIButton
{
	/// <summary>
	/// The URL this control connects to.
	/// </summary>
	public string URL;
	
	
	/// <summary>
	/// Overrides UIButton's OnInput() and opens the URL.
	/// </summary>
	public override void OnInput( ref POINTER_INFO ptr )
	{
		if( deleted )
			return;

		// The base class handles the input first, even when the button is disabled or hidden. The
		// link is only scheduled when the button is enabled and visible.
		base.OnInput( ref ptr );
		
		if( !m_controlIsEnabled || IsHidden() )
			return;
		
		if( ptr.evt == whenToInvoke )
		{
			// Invoke finds DoURL by name and runs it after delay seconds, so renaming the method
			// silently stops links from opening.
			Invoke( "DoURL", delay );
		}
	}
	
	
	/// <summary>
	/// Attempts to open the URL.
	/// </summary>
	protected void DoURL()
	{
		// When there is no network this does nothing, and it does not retry.
		if( Application.internetReachability != NetworkReachability.NotReachable )
		{
			Application.OpenURL( URL );
		}		
	}
	
	
	public override void Copy( SpriteRoot s )
	{
		Copy( s, ControlCopyFlags.All );
	}
	
	
	public override void Copy( SpriteRoot s, ControlCopyFlags flags )
	{
		base.Copy( s, flags );
		
		// The URL is copied only from another UIBtnWWW, and only when the Settings flag is set.
		if( !(s is UIBtnWWW) )
			return;

		UIBtnWWW r = (UIBtnWWW)s;

		if( ( flags & ControlCopyFlags.Settings ) == ControlCopyFlags.Settings )
		{
			URL = r.URL;
		}
	}
	
	
	/// <summary>
	/// Convenience method that creates a new UIBtnWWW and attaches it to a new GameObject.
	/// </summary>
	static public UIBtnWWW Create( string name, Vector3 pos )
	{
		GameObject go = new GameObject( name );
		go.transform.position = pos;
		return (UIBtnWWW)go.AddComponent( typeof( UIBtnWWW ) );
	}
	
	
	/// <summary>
	/// Convenience method that creates a new UIBtnWWW and attaches it to a new GameObject.
	/// </summary>
	static public UIBtnWWW Create( string name, Vector3 pos, Quaternion rotation )
	{
		GameObject go = new GameObject( name );
		go.transform.position = pos;
		go.transform.rotation = rotation;
		return (UIBtnWWW)go.AddComponent( typeof( UIBtnWWW ) );
	}
}
