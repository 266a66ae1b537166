/*
 * Runs a loading screen that persists across scene loads. Awake adapts the layout to overscan and
 * spawns one of seven loading art prefabs, chosen in rotation through a PlayerPrefs index. Start
 * shows a random localized tip and hides the logo when mediation is implemented on a non-TV
 * device. ClearLoadingScreens destroys every handler object and unloads unused assets.
 */
using UnityEngine;
using System.Collections.Generic;

public class LoadingScreenHandler : MonoBehaviour
{
    private const string LOADING_TIP_FORMAT = "loading_tips{0}";
    private const int TOTAL_LOADING_TIPS = 24;
    
    private int m_debugLoadingTipIndex = 0;
    private SpriteText m_spText;

    bool isTV;
    
    void Awake()
    {
        if(RRPlugin.RRDeviceDatabase.Instance.CurrentDefinition.HasOverscan())
        {
            AdaptElementsForTV();
        }

        // The object survives scene changes until ClearLoadingScreens destroys it.
        DontDestroyOnLoad(gameObject);

        if (RREtcetera.IsAmazonTV() || RREtcetera.IsGoogleTV())
        {
            // Takes this key out of the shared tip list, so Start cannot pick it on these TV
            // devices.
            EN_LANG.TIPS_STRING.Remove("loading_tips8");
        } 

        int loadingIndex = PlayerPrefs.GetInt(CONST.KEY_LOADING_INDEX, 0);
        // The stored index steps through 0 to 6 and wraps. For example, a stored 6 becomes 0 and
        // loads LOADING_01, while a stored 0 becomes 1 and loads LOADING_02.
        loadingIndex = (loadingIndex + 1) % 7;
        GameObject loading1 = (GameObject)Instantiate(Resources.Load(CONST.UI_PREFAB_BASE_PATH + "LOADING_0" + (loadingIndex+1) + "_" + CONST.GetResolutionText()));
        loading1.transform.parent = this.transform;
        // Saves the index so the next loading screen uses the next variant.
        PlayerPrefs.SetInt(CONST.KEY_LOADING_INDEX, loadingIndex);
    }
    // Use this for initialization
    void Start ()
    {   
        // try to improve random behaviour
        Random.seed = Time.frameCount;

        GameObject loadingTips = Utils.FindChildByName(this.gameObject, "TIPS", false);
        m_spText = loadingTips.GetComponent<SpriteText>();
        // The integer Random.Range excludes its maximum, so the pick always falls within the list
        // bounds.
        m_spText.Text = Language.Get(EN_LANG.TIPS_STRING[Random.Range(0, EN_LANG.TIPS_STRING.Count)]).ToUpper();

        isTV = RREtcetera.IsAmazonTV() || RREtcetera.IsGoogleTV();

        if ( RRPlugin.RRPlugins.GetInstance().MediationController.IsImplemented() && !isTV )
        {
            GameObject skaterLoading = Utils.FindChildByName(this.gameObject, "LOGO", false);
            skaterLoading.SetActive(false);
        }

    }

    private void AdaptElementsForTV()
    {
        Camera uiCamera = GameObject.Find("UI_Camera").GetComponent<Camera>();
        
        GameObject tips = Utils.FindChildByName(this.gameObject, "TIPS", false);
        GameObject black_bar_bottom = Utils.FindChildByName(this.gameObject, "BLACK_BAR_BOTTOM", false);  
    
        // The bottom bar and the tips move together on Y, and only the tips must stay inside the
        // overscan area.
        List<Renderer> groupToPlace = new List<Renderer> {black_bar_bottom.GetComponent<Renderer>(), tips.GetComponent<Renderer>()};
        List<Renderer> groupToKeepInsideOverscan = new List<Renderer> {tips.GetComponent<Renderer>()};
        RROverscanHelper.MoveRendererGroupInsideOverscan(uiCamera, groupToPlace, groupToKeepInsideOverscan, eOverscanAxis.Y);
        
        if(tips != null)
        {
            // Shifts the tips 1.5 units right and narrows their wrap width to 28.3.
            tips.transform.Translate(new Vector3(1.5f, 0, 0), Space.Self);
            SpriteText spriteText = tips.GetComponent<SpriteText>();
            if(spriteText != null)
            {
                spriteText.maxWidth = 28.3f;
            }
        }

    }

    private void ShowTip(int tipIndex)
    {
        // The index is zero-based while the keys start at 1, so an index of 0 reads
        // "loading_tips1".
        m_spText.Text = Language.Get(string.Format(LOADING_TIP_FORMAT, (tipIndex + 1))).ToUpper();
    }

    public static void ClearLoadingScreens()
    {
        LoadingScreenHandler[] loadingHandlers = (LoadingScreenHandler[])FindObjectsOfType(typeof(LoadingScreenHandler));
        foreach (LoadingScreenHandler loadingHandler in loadingHandlers)
        {
            Destroy(loadingHandler.gameObject);
        }
        
        // Runs after the destroys, so assets used only by the loading screens can be freed.
        Resources.UnloadUnusedAssets ();
    }
}
