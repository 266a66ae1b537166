/*
 * Drives the intro screen through a state machine that Update advances each frame: request
 * permissions, wait for storage-write and phone-state access, run global setup, then load the
 * IntroLoading scene. The base class's Start is deferred to the init step, so it runs only after
 * both permissions are granted.
 */
using UnityEngine;
using System.Collections;
using RRPlugin;
using RRPlugin.MiraTec;

public class RRIntroController : UIController {
	enum eState {
		loadPermissions,
		init,
		videos,
	}
	RRStateMachine<eState> m_stateMachine = new RRStateMachine<eState>();

	public RRIntroController() { }
	public override void Awake() {
		prefabName = "RR_INTRO_";
		base.Awake();
	}

	public override void Start() {
		m_stateMachine.AddState(eState.loadPermissions, new RRState(InitLoadPermissions, UpdateLoadPermissions, null));
		m_stateMachine.AddState(eState.init, new RRState(InitInit, UpdateInit, null));
		m_stateMachine.AddState(eState.videos, new RRState(InitVideos, null, null));
		m_stateMachine.SetState(eState.loadPermissions);
	}

	public override void Update() {
		base.Update();
		m_stateMachine.UpdateState();
	}

	void InitLoadPermissions() {
		// sdcard permission check
		RRAndroidAppPermission.StartPermissionCheck();
	}

	void UpdateLoadPermissions() {
		// Polled every frame; the controller stays in this state until both permissions report
		// granted, with no timeout.
		if (RRPlugins.GetInstance().AppPermission.IsPermitted(RRAppPermissionType.WRITE_EXTERNAL_STORAGE) && RRPlugins.GetInstance().AppPermission.IsPermitted(RRAppPermissionType.READ_PHONE_STATE)) {
			m_stateMachine.SetState(eState.init);
		}
	}

	void InitInit() {
		CONST.InitGlobal();

		GameObject popZone = null;
		popZone = new GameObject();
		popZone.AddComponent(typeof(PopUpController));

		// In Unity, -1 is SleepTimeout.NeverSleep, which keeps the screen on.
		Screen.sleepTimeout = -1;

		base.Start();
	}

	void UpdateInit() {
		// Init does all its work on entry, so the next update moves straight on.
		m_stateMachine.SetState(eState.videos);
	}

	void InitVideos() {
		StartCoroutine(PlayVideos());
	}

	// 여기에서 RealGame 으로 씬 전환해서는 안된다
	IEnumerator PlayVideos() {
		// Waits one frame before loading the next scene.
		yield return 0;
		ContinueToNextScene();
	}

	void ContinueToNextScene() {
		RRApplication.LoadScene("IntroLoading");
	}

	protected override void OnEnableImpl() {}
	protected override void OnDisableImpl() {}
}
