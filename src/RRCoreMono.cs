/*
 * Watches the screen size every frame and raises RRCore's onScreenResize when width or height
 * changes, and again when the app resumes from pause.
 */
using System.Diagnostics;
using RRPlugin;
using UnityEngine;
using Debug = UnityEngine.Debug;

public class RRCoreMono : MonoBehaviour
{

	private int m_oldScreenWidth = 1;
	private int m_oldScreenHeight = 1;
	
	private bool m_wasXamlOverride;
	private float m_oldTimeScale;
	private bool m_oldPauseState;
	
	private bool m_didFirstInit = false;
	
	private void LateUpdate () {
		// The first frame only records a baseline, so startup never counts as a resize.
		if (!this.m_didFirstInit) {
			this.m_oldScreenWidth = RRScreen.Width;
			this.m_oldScreenHeight = RRScreen.Height;
			this.m_didFirstInit = true;
		}
		
		// Width and height are checked separately, so turning 800x480 into 480x800 fires the
		// callback twice in one frame. The stored size updates only when a listener exists, so a
		// change made with none attached fires once one is assigned.
		if (RRScreen.Width != this.m_oldScreenWidth) {
			if (RRCore.Instance.onScreenResize != null) {
				RRCore.Instance.onScreenResize();
				this.m_oldScreenWidth = RRScreen.Width;
			}
		}
		
		if (RRScreen.Height != this.m_oldScreenHeight) {
			if (RRCore.Instance.onScreenResize != null) {
				RRCore.Instance.onScreenResize();
				this.m_oldScreenHeight = RRScreen.Height;
			}
		}
	}
	
	private void OnApplicationPause (bool pauseStatus) {
		if (pauseStatus == false && RRCore.Instance != null) {
			if (RRCore.Instance.onScreenResize != null) {
				RRCore.Instance.onScreenResize();
			}
		}
	}
}
