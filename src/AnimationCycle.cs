/*
 * Steps an Animation component through a list of named clips, switching to the next clip after a
 * fixed play time. An on-screen button cycles among three modes: idle (nothing updates), active
 * (timed clip switching) and looping (the default clip restarts whenever playback stops).
 */
using UnityEngine;

[RequireComponent(typeof(Animation))]
public class AnimationCycle : MonoBehaviour
{
	public enum eAnimationCycleState
	{
		idle = 0,
		active,
		looping,

		qty
	}

	[SerializeField]private string[] m_animationClips; // Make sure that the same animations added here are also added to the "Animation" component.
	[SerializeField]private float m_animationClipPlayTime = 1f; // How long to play each animation before going to the next animation.
	private int m_animationClipIndex = 0;
	private float m_animationClipDeltaTime = 0f;

	private eAnimationCycleState m_animationCycleState = eAnimationCycleState.active;

	private Animation m_animation = null;

	void OnGUI()
	{
		GUILayout.Label("Current animation cycle state = " + m_animationCycleState.ToString());
		if (GUILayout.Button("Toggle Animation Cycle State"))
		{
			// Wraps around after the last mode, so the order is idle, active, looping, then idle
			// again.
			m_animationCycleState = (m_animationCycleState + 1 >= eAnimationCycleState.qty) ? eAnimationCycleState.idle : (m_animationCycleState + 1);
		}
	}

	// Use this for initialization
	void Awake()
	{
		m_animation = GetComponent<Animation>();
	}

	void Update()
	{
		if (m_animationClips == null)
		{
			return; // No clips, don't play them.
		}

		switch (m_animationCycleState)
		{
		case eAnimationCycleState.active:
			UpdateActiveState();
			break;

		case eAnimationCycleState.looping:
			UpdateLoopingState();
			break;
		}
	}

	private void UpdateActiveState()
	{
		m_animationClipDeltaTime += Time.deltaTime;

		// The first switch happens only after one full play time has passed, so no clip starts on
		// the first frame.
		if (m_animationClipDeltaTime >= m_animationClipPlayTime)
		{
			m_animationClipDeltaTime = 0f;
			PlayNextClip();
		}
	}

	private void UpdateLoopingState()
	{
		if (m_animation.isPlaying == false)
		{
			// This plays the component's default clip, not an entry from m_animationClips.
			m_animation.Play(PlayMode.StopAll);
		}
	}

	private void PlayNextClip()
	{
		m_animation.Stop();
		// Stop has already run, so an empty list leaves the animation halted.
		if (m_animationClips.Length == 0)
		{
			return;
		}
		// The index is advanced before playing, so the first clip shown is index 1. With 3 clips
		// the order is 1, 2, 0, 1 and so on.
		m_animationClipIndex = (m_animationClipIndex + 1 >= m_animationClips.Length) ? 0 : (m_animationClipIndex + 1);
		m_animation.Play(m_animationClips[m_animationClipIndex], PlayMode.StopAll);
	}
}
