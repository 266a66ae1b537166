// Stand-in for EZ GUI: AutoSpriteControlBase, the base of every control: input delegates and the method a control invokes.
using UnityEngine;

/// <summary>
/// What Copy(SpriteRoot, ControlCopyFlags) takes from the other control: its settings, or everything.
/// </summary>
[System.Flags]
public enum ControlCopyFlags
{
	Settings = 1,
	All = ~0
}

/// <summary>
/// A control: on input it runs its input delegates, and on the event named by whenToInvoke it
/// invokes methodToInvoke on scriptWithMethodToInvoke after delay seconds. A disabled, hidden or
/// destroyed control ignores input.
/// </summary>
public abstract class AutoSpriteControlBase : AutoSpriteBase, IUIObject
{
	public MonoBehaviour scriptWithMethodToInvoke;
	public string methodToInvoke = "";
	public POINTER_INFO.INPUT_EVENT whenToInvoke = POINTER_INFO.INPUT_EVENT.TAP;
	public float delay;

	[SerializeField] protected bool m_controlIsEnabled = true;
	protected bool deleted;

	EZInputDelegate m_inputDelegate;

	public virtual bool controlIsEnabled
	{
		get { return m_controlIsEnabled; }
		set { m_controlIsEnabled = value; }
	}

	public void AddInputDelegate(EZInputDelegate del)
	{
		m_inputDelegate += del;
	}

	/// <summary>
	/// Replaces every input delegate with this one.
	/// </summary>
	public void SetInputDelegate(EZInputDelegate del)
	{
		m_inputDelegate = del;
	}

	public virtual void OnInput(ref POINTER_INFO ptr)
	{
		if (deleted || !m_controlIsEnabled || IsHidden())
		{
			return;
		}

		if (m_inputDelegate != null)
		{
			m_inputDelegate(ref ptr);
		}

		if (ptr.evt == whenToInvoke)
		{
			InvokeMethod();
		}
	}

	/// <summary>
	/// Invokes methodToInvoke on scriptWithMethodToInvoke after delay seconds, when both are set.
	/// </summary>
	protected void InvokeMethod()
	{
		if (scriptWithMethodToInvoke != null && !string.IsNullOrEmpty(methodToInvoke))
		{
			scriptWithMethodToInvoke.Invoke(methodToInvoke, delay);
		}
	}

	public override void Copy(SpriteRoot s)
	{
		Copy(s, ControlCopyFlags.All);
	}

	/// <summary>
	/// All takes the other sprite's look too; Settings takes, from another control, what it
	/// invokes, when, after what delay, and whether it is enabled.
	/// </summary>
	public virtual void Copy(SpriteRoot s, ControlCopyFlags flags)
	{
		if (flags == ControlCopyFlags.All)
		{
			base.Copy(s);
		}

		AutoSpriteControlBase c = s as AutoSpriteControlBase;
		if (c == null || (flags & ControlCopyFlags.Settings) != ControlCopyFlags.Settings)
		{
			return;
		}

		scriptWithMethodToInvoke = c.scriptWithMethodToInvoke;
		methodToInvoke = c.methodToInvoke;
		whenToInvoke = c.whenToInvoke;
		delay = c.delay;
		controlIsEnabled = c.controlIsEnabled;
	}

	void OnDestroy()
	{
		deleted = true;
	}
}
