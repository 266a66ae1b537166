using UnityEngine;

/// <summary>
/// The pause menu. SkatingGUIHandler adds it on the first pause and activates it again on later
/// ones; while it is active the game is paused, the skating sounds are muted and its view is
/// shown. Its resume button, like SkatingGUIHandler.resume_game by key, deactivates it and restarts
/// both; its quit button ends the session, the only end a free skate session has.
/// </summary>
public class SkatingInGameOption : MonoBehaviour
{
	private bool m_isActive;
	private GameObject m_view;

	void Awake()
	{
		m_view = Instantiate(Resources.Load(CONST.UI_PREFAB_BASE_PATH + "INGAME_OPTION_" + CONST.GetResolutionText())) as GameObject;
		m_view.transform.parent = transform;
		UIButton resumeButton = m_view.transform.FindChild("BTN_RESUME").GetComponent<UIButton>();
		resumeButton.scriptWithMethodToInvoke = this;
		resumeButton.methodToInvoke = "OnResume";
		UIButton quitButton = m_view.transform.FindChild("BTN_QUIT").GetComponent<UIButton>();
		quitButton.scriptWithMethodToInvoke = this;
		quitButton.methodToInvoke = "OnQuit";

		// The first pause only adds this component, it does not call ActivateOption.
		ActivateOption();
	}

	public void ActivateOption()
	{
		m_isActive = true;
		m_view.SetActive(true);
		GameController.INSTANCE.PauseGame();
		SkatingSoundHandler.INSTANCE.mute_skatingFX(true);
	}

	public void DeActivateOption()
	{
		m_isActive = false;
		m_view.SetActive(false);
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

	void OnResume()
	{
		SkatingGUIHandler.INSTANCE.resume_game();
	}

	/// <summary>
	/// Leaves as the engine's ForceExit does, which the disconnect popups also name: time runs
	/// again, the open combo is banked and exit_game loads the next scene.
	/// </summary>
	void OnQuit()
	{
		GameController.INSTANCE.engine.SendMessage("ForceExit");
	}
}
