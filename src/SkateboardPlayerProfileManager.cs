using UnityEngine;
using RRPlugin;
using RRPlugin.MiraTec;

/// <summary>
/// Keeps the current player profile. On first use it reads the profile saved under the key and the
/// device id that SkateboardPlayerProfile.Save writes with, or makes a new one when none is saved,
/// and binds the achievements to it, as the profile does when its data is replaced.
/// It lives on an object kept across scenes, so it ends only with the app; saving stays with the
/// screens, through SkateboardPlayerProfile.Save.
/// </summary>
public class SkateboardPlayerProfileManager : MonoBehaviour
{
	private const string PROFILE_KEY = "PROFILES";

	private static SkateboardPlayerProfileManager s_instance;

	private SkateboardPlayerProfile m_currentProfile;

	/// <summary>
	/// The instance is set before the profile is read: making a new profile asks Language for the
	/// current language, which then finds no profile yet and takes the system language.
	/// </summary>
	public static SkateboardPlayerProfileManager Instance
	{
		get
		{
			if (s_instance == null)
			{
				GameObject go = new GameObject("SkateboardPlayerProfileManager");
				DontDestroyOnLoad(go);
				s_instance = go.AddComponent<SkateboardPlayerProfileManager>();
				s_instance.m_currentProfile = SkateboardPlayerProfile.Load(PROFILE_KEY, RRSystemInfo.deviceUniqueIdentifier);
				if (s_instance.m_currentProfile == null)
				{
					s_instance.m_currentProfile = SkateboardPlayerProfile.Create();
				}
				RRSingleton<SkateboardAchievementManager>.Instance.Initialize(s_instance.m_currentProfile);
			}
			return s_instance;
		}
	}

	public SkateboardPlayerProfile GetCurrentProfile()
	{
		return m_currentProfile;
	}

	/// <summary>
	/// The riders' game-complete stats open once the game is complete: every objective and
	/// achievement unlocked, which is when the profile's CongratsProgress reaches 100 (never in lite).
	/// </summary>
	public bool CanUseCompleteStats()
	{
		return m_currentProfile.CongratsProgress == 100;
	}
}
