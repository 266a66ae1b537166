using UnityEngine;

/// <summary>
/// The pause menu. SkatingGUIHandler adds it on the first pause and activates it again on later
/// ones; while it is active the game is paused and the skating sounds are muted. Its resume_game
/// deactivates it and restarts both.
/// </summary>
public class SkatingInGameOption : MonoBehaviour
{
	private bool m_isActive;

	void Awake()
	{
		// The first pause only adds this component, it does not call ActivateOption.
		ActivateOption();
	}

	public void ActivateOption()
	{
		m_isActive = true;
		GameController.INSTANCE.PauseGame();
		SkatingSoundHandler.INSTANCE.mute_skatingFX(true);
	}

	public void DeActivateOption()
	{
		m_isActive = false;
	}

	public bool IsActive()
	{
		return m_isActive;
	}

	/// <summary>
	/// A controller resumes only while the menu is up: the engine's pause is a toggle, so the
	/// ResumeGame of resume_game must follow this menu's PauseGame.
	/// </summary>
	public bool CanControllerResume()
	{
		return m_isActive;
	}
}
