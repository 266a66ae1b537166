/*
 * Draws a debug overlay for a camera: an outline inset 5% from each screen edge, four animated
 * lines inside it, and boxes around text renderers whose bounds cross that outline. A coroutine
 * rescans the scene every two seconds, and OnPostRender draws the stored list each frame with
 * immediate-mode GL lines. The static GetMarginRect and IsOutOfBounds define the inset area in
 * world space and are the test the overscan helpers use. ApplyOnUICameras adds this component to
 * cameras picked by name.
 */
using UnityEngine;
using System.Collections.Generic;



public class RRCameraDrawOverscan : MonoBehaviour
{
    /// <summary>
    /// This is the fraction of screen width and height kept as margin. On a 1000 x 500 screen it
    /// gives 50 pixels on the left and right and 25 at the top and bottom.
    /// </summary>
    private const float MARGIN = 0.05f;
    private const float Z_DISTANCE_FROM_CAMERA = 10f;

    private List<Renderer> m_arOutOfBoundsRenderers = new List<Renderer>();

    private Material m_lineMat;
    private Camera m_camera;

    protected void Awake()
    {
        // If this material does not load, OnPostRender draws nothing.
        this.m_lineMat = Resources.Load<Material>("Support/Line");
        this.m_camera = GetComponent<Camera>();

        StartCoroutine(this.UpdateOutOfBoundsElements());
    }

    protected void OnPostRender()
    {
        if (this.m_lineMat != null)
        {
            Vector2 margin = new Vector2(Screen.width * MARGIN, Screen.height * MARGIN);
            Vector2 topLeft = m_camera.ScreenToWorldPoint(new Vector2(0, Screen.height) + new Vector2(margin.x, -margin.y));
            Vector2 topRight = m_camera.ScreenToWorldPoint(new Vector2(Screen.width, Screen.height) + new Vector2(-margin.x, -margin.y));
            Vector2 bottomLeft = m_camera.ScreenToWorldPoint(new Vector2(0, 0) + new Vector2(margin.x, margin.y));
            Vector2 bottomRight = m_camera.ScreenToWorldPoint(new Vector2(Screen.width, 0) + new Vector2(-margin.x, margin.y));

            DrawRect(topLeft, topRight, bottomLeft, bottomRight);

            // swirlDelta swings between 0 and 1. At 0.5 the first two lines join the midpoints of
            // the top and bottom edges and the next two join the side midpoints; at 1 the first
            // two become the diagonals.
            float swirlDelta = (Mathf.Sin(Time.timeSinceLevelLoad) + 1f) / 2f;
            // Each pair of lines pulses its alpha with the absolute cos or sin of four times the
            // level time, so the two pairs fade in turn.
            DrawLine(swirlDelta * topLeft + (1f - swirlDelta) * topRight, swirlDelta * bottomRight + (1f - swirlDelta) * bottomLeft, new Color(0, 1f, 0, Mathf.Abs(Mathf.Cos(Time.timeSinceLevelLoad * 4f))));
            DrawLine(swirlDelta * topRight + (1f - swirlDelta) * topLeft, swirlDelta * bottomLeft + (1f - swirlDelta) * bottomRight, new Color(0, 1f, 0, Mathf.Abs(Mathf.Cos(Time.timeSinceLevelLoad * 4f))));
            DrawLine(swirlDelta * topLeft + (1f - swirlDelta) * bottomLeft, swirlDelta * bottomRight + (1f - swirlDelta) * topRight, new Color(0, 1f, 0, Mathf.Abs(Mathf.Sin(Time.timeSinceLevelLoad * 4f))));
            DrawLine(swirlDelta * bottomLeft + (1f - swirlDelta) * topLeft, swirlDelta * topRight + (1f - swirlDelta) * bottomRight, new Color(0, 1f, 0, Mathf.Abs(Mathf.Sin(Time.timeSinceLevelLoad * 4f))));

            foreach (Renderer renderer in this.m_arOutOfBoundsRenderers)
            {
                DrawBounds(renderer.bounds);
            }
        }
    }

    private System.Collections.IEnumerator UpdateOutOfBoundsElements()
    {
        while (true)
        {
            // Because the list is cleared before each scan, a box disappears once its renderer is
            // back inside, with up to two seconds of lag.
            this.m_arOutOfBoundsRenderers.Clear();

            // Only TextMesh objects are checked.
            this.ScanOutOfBounds<TextMesh>();

            yield return new WaitForSeconds(2f);
        }
    }

    private void ScanOutOfBounds<T>() where T : Component
    {
        // The search covers objects anywhere in the loaded scenes, not just those this camera
        // shows.
        foreach (T text in FindObjectsOfType<T>())
        {
            Renderer renderer = text.GetComponent<Renderer>();

            if (renderer != null)
            {
                if (RRCameraDrawOverscan.IsOutOfBounds(this.m_camera, renderer.bounds))
                {
                    this.m_arOutOfBoundsRenderers.Add(renderer);
                }
            }
        }
    }

    private void DrawBounds(Bounds aBounds)
    {
        // Only the x and y extents are drawn, as a flat rectangle.
        DrawRect(new Rect(aBounds.min.x, aBounds.min.y, aBounds.size.x, aBounds.size.y));
    }

    private void DrawRect(Rect aRect)
    {
        // The edges run from min to each adjacent corner, then from those corners to max.
        DrawLine(aRect.min, aRect.min + new Vector2(aRect.width, 0f));
        DrawLine(aRect.min, aRect.min + new Vector2(0f, aRect.height));

        DrawLine(aRect.min + new Vector2(aRect.width, 0f), aRect.max);
        DrawLine(aRect.min + new Vector2(0f, aRect.height), aRect.max);
    }

    private void DrawRect(Vector2 TL, Vector2 TR, Vector2 BL, Vector2 BR)
    {
        DrawLine(TL, TR);
        DrawLine(TL, BL);
        DrawLine(TR, BR);
        DrawLine(BL, BR);
    }

    private void DrawLine(Vector2 from, Vector2 to)
    {
        // Default lines are red, with alpha pulsing by the absolute cos of twice the level time.
        DrawLine(from, to, new Color(1f, 0f, 0f, Mathf.Abs(Mathf.Cos(Time.timeSinceLevelLoad * 2f))));
    }

    private void DrawLine(Vector2 from, Vector2 to, Color col)
    {
        // The material pass is set before the Begin/End block of each line.
        this.m_lineMat.SetPass(0);
        GL.Begin(GL.LINES);
        GL.Color(col);
        // Every vertex sits at the fixed z of Z_DISTANCE_FROM_CAMERA.
        GL.Vertex3(from.x, from.y, Z_DISTANCE_FROM_CAMERA);
        GL.Vertex3(to.x, to.y, Z_DISTANCE_FROM_CAMERA);
        GL.End();
    }

    public static Rect GetMarginRect(Camera aCamera)
    {
        Vector2 margin = new Vector2(Screen.width * MARGIN, Screen.height * MARGIN);
        Vector2 topLeft = aCamera.ScreenToWorldPoint(new Vector2(0, Screen.height) + new Vector2(margin.x, -margin.y));
        Vector2 topRight = aCamera.ScreenToWorldPoint(new Vector2(Screen.width, Screen.height) + new Vector2(-margin.x, -margin.y));
        Vector2 bottomLeft = aCamera.ScreenToWorldPoint(new Vector2(0, 0) + new Vector2(margin.x, margin.y));
        Vector2 bottomRight = aCamera.ScreenToWorldPoint(new Vector2(Screen.width, 0) + new Vector2(-margin.x, margin.y));

        // The origin is the top-left corner, and the height is bottom minus top, which is negative
        // when world y points up.
        return new Rect(topLeft.x, topLeft.y, topRight.x - topLeft.x, bottomLeft.y - topLeft.y);
    }

    public static bool IsOutOfBounds(Camera aCamera, Bounds aBounds)
    {
        // Uses eOverscanAxis.XY as the axis mask.
        return IsOutOfBounds(aCamera, aBounds, eOverscanAxis.XY);
    }

    public static bool IsOutOfBounds(Camera aCamera, Bounds aBounds, eOverscanAxis aOverscanAxis)
    {
        Rect marginRect = RRCameraDrawOverscan.GetMarginRect(aCamera);

        // An axis is tested only if its flag is in the mask, and crossing the margin on any tested
        // axis returns true.
        if ((aOverscanAxis & eOverscanAxis.X) != 0)
        {
            if (aBounds.min.x < marginRect.min.x || aBounds.max.x > marginRect.max.x)
            {
                return true;
            }
        }

        if ((aOverscanAxis & eOverscanAxis.Y) != 0)
        {
            if (aBounds.max.y > marginRect.min.y || aBounds.min.y < marginRect.max.y)
            {
                return true;
            }
        }

        return false;
    }

    public static void ApplyOnUICameras()
    {
        Camera[] cameras = FindObjectsOfType<Camera>();

        foreach (Camera cam in cameras)
        {
            // The match is a lower-case substring test, so any camera whose name contains "ui"
            // anywhere, such as "MainUI" or "BuildCam", qualifies.
            if (cam.gameObject.name.ToLower().Contains("ui") || cam.gameObject.name.ToLower().Contains("loading_cam"))
            {
                // Cameras that already have this component are skipped, so repeated calls never
                // add a second one.
                if (cam.gameObject.GetComponent<RRCameraDrawOverscan>() == null)
                {
                    cam.gameObject.AddComponent<RRCameraDrawOverscan>();
                }
            }
        }
    }
}
