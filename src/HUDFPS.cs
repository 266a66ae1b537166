using UnityEngine;

/*
    Shows an FPS counter in the GUIText attached to the same GameObject.
*/
public class HUDFPS : MonoBehaviour
{
    #region public variables

    // Use this public variable if you want to access new framerate values every X seconds. Great for stats gathering.
    public float updateInterval = 0.5f;

    #endregion

    #region private variables

    private float timeleft;	// Left time for current interval
    private float accum = 0f; // FPS accumulated over the interval	
    private int frames = 0; // Frames drawn over the interval

    #endregion

    #region MonoBehaviour functions

    private void Start()
    {
        timeleft = updateInterval;
    }

    private void Update()
    {
        timeleft -= Time.deltaTime;
        // Adds the instantaneous frame rate, scaled by timeScale, each frame; the shown figure is
        // the mean of these values over the interval.
        accum += Time.timeScale / Time.deltaTime;
        ++frames;

        // Interval ended - update GUI text and start new interval
        if (timeleft <= 0.0)
        {
            float fps = accum / frames;
            // Needs a GUIText on the same GameObject; it is looked up again each time the interval
            // ends.
            GetComponent<GUIText>().material.color = Color.yellow;
            string format = System.String.Format("{0:F2}", fps);
            GetComponent<GUIText>().text = " FPS " + format;

            timeleft = updateInterval;
            accum = 0.0f;
            frames = 0;
        }
    }

    #endregion
}
