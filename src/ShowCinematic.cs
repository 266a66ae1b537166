/*
 * Finds two child bars by name in Awake and slides them into place when the component starts. The
 * top bar is placed at local y 2 and the bottom bar at -2, and both tween linearly to local y 0
 * over animTime.
 */
using UnityEngine;

public class ShowCinematic : MonoBehaviour {
    
    public float animTime = 0.5f;
    
    private GameObject topGO;
    private GameObject bottomGO;

    #region MonoBehaviour

    private void Awake()
    {
        topGO = Utils.FindChildByName(gameObject, "CINEMATIC_TOP", false);
        bottomGO = Utils.FindChildByName(gameObject, "CINEMATIC_BOTTOM", false);
    }

    private void Start()
    {
        // start with the bars off-screen
        topGO.transform.localPosition = new Vector3(topGO.transform.localPosition.x, 2, topGO.transform.localPosition.z);
        iTween.MoveTo(topGO, iTween.Hash("y", 0, "islocal", true, "time", animTime, "easeType", "linear"));

        bottomGO.transform.localPosition = new Vector3(bottomGO.transform.localPosition.x, -2, bottomGO.transform.localPosition.z);
        iTween.MoveTo(bottomGO, iTween.Hash("y", 0, "islocal", true, "time", animTime, "easeType", "linear"));

        // After the same delay only this component is destroyed, so the bars stay where the tweens
        // left them.
        Invoke("ResetGO", animTime);
    }

    #endregion

    private void ResetGO()
    {
        DestroyObject(this);
    }
}
