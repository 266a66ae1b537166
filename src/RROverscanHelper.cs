/*
 * Static routines that fit UI renderers inside the inset margin tested by
 * RRCameraDrawOverscan.IsOutOfBounds. One shrinks a whole group to a shared uniform scale and then
 * restores each renderer's center. Others slide single renderers or whole groups toward the screen
 * middle in 0.1 world-unit steps, or shrink one renderer's x and y scale. The last sets a fixed
 * camera size or field of view. Each search loop is capped by c_failsafeCount and logs an error
 * when it gives up.
 */
using System.Collections.Generic;

using UnityEngine;

public static class RROverscanHelper
{
    private const float c_UICameraSizeOverscan = 11.1f;
    private const float c_UICameraFieldOfView = 32.5f;

    /// <summary>
    /// This is the cap on steps per search loop before the loop logs an error and stops.
    /// </summary>
    private static int c_failsafeCount = 50;

    public static void ResizeOutOfBoundsGroup<T>(Camera uiCamera, List<GameObject> arGroup, eOverscanAxis aOverscanAxis = eOverscanAxis.None) where T : Component
    {
        List<RROverscanContainer> arContainers = new List<RROverscanContainer>();

        foreach (GameObject group in arGroup)
        {
            if (group == null)
            {
                continue;
            }

            // The true argument includes inactive children.
            T[] arElements = group.GetComponentsInChildren<T>(true);

            foreach (T element in arElements)
            {
                Renderer renderer = element.GetComponent<Renderer>();

                if (renderer != null)
                {
                    // Each container records its center here, before any scale change, so Recenter
                    // returns to these centers.
                    arContainers.Add(new RROverscanContainer(renderer));
                }
            }
        }

        float scale = 1f;

        for (int i = 0; i < arContainers.Count; i++)
        {
            RROverscanContainer component = arContainers[i];

            // Sets x and y to the shared scale and z to 1, overwriting any earlier scale.
            component.renderer.transform.localScale = new Vector3(scale, scale, 1f);

            if (RRCameraDrawOverscan.IsOutOfBounds(uiCamera, component.renderer.bounds))
            {
                int INFINITELOOPPREVENTION = 0;
                // Once the scale is at 0.1 or below, no further shrinking is tried, and the method
                // returns without recentering.
                if (scale <= 0.1f)
                {
                    Debug.LogError("Cannot compute best scale for overscan!", component.renderer.gameObject);
                    return;
                }
                do
                {
                    scale -= 0.01f;
                    component.renderer.transform.localScale = new Vector3(scale, scale, 1f);

                    // The counter restarts for each element that needs shrinking. The fiftieth
                    // 0.01 step, a total reduction of 0.5, returns early without recentering.
                    if (++INFINITELOOPPREVENTION >= c_failsafeCount)
                    {
                        Debug.LogError("Cannot compute best scale for overscan!", component.renderer.gameObject);
                        return;
                    }
                } while (RRCameraDrawOverscan.IsOutOfBounds(uiCamera, component.renderer.bounds) && scale > 0.1f);

                // Restarting at index 0 applies the smaller scale to elements already checked. For
                // example, if the third element fits only at 0.93 after seven steps, every element
                // is set to 0.93 and checked again.
                i = -1;
            }
        }

        // This is reached only when every element fits, and aOverscanAxis chooses which axes
        // Recenter restores.
        foreach (RROverscanContainer component in arContainers)
        {
            component.Recenter(aOverscanAxis);
        }
    }

    #region User Interface utils
    public static void MoveRendererGroupInsideOverscan(Camera aCamera, string[] aTotalGroup, string[] aOverscanGroup, eOverscanAxis aOverscanAxis)
    {
        List<Renderer> arTotalGroup = new List<Renderer>();

        foreach (string gameObjectName in aTotalGroup)
        {
            // GameObject.Find only finds active objects, and names that are not found, or whose
            // object has no Renderer, are dropped.
            AddIfExists(ref arTotalGroup, gameObjectName);
        }

        List<Renderer> arOverscanGroup = new List<Renderer>();

        foreach (string gameObjectName in aOverscanGroup)
        {
            AddIfExists(ref arOverscanGroup, gameObjectName);
        }

        MoveRendererGroupInsideOverscan(aCamera, arTotalGroup, arOverscanGroup, aOverscanAxis);
    }

    private static void AddIfExists<T>(ref List<T> aRendererList, string aRendererGameObjectName)
    {
        GameObject gameObject = GameObject.Find(aRendererGameObjectName);

        if (gameObject != null)
        {
            T component = gameObject.GetComponent<T>();

            if (component != null)
            {
                aRendererList.Add(component);
            }
        }
    }

    public static void MoveRendererGroupInsideOverscan(Camera aCamera, List<Renderer> aTotalGroup, List<Renderer> aOverscanGroup, eOverscanAxis aOverscanAxis)
    {
        for (int i = 0; i < aOverscanGroup.Count; i++)
        {
            Renderer renderer = aOverscanGroup[i];

            if (renderer == null)
            {
                continue;
            }

            // For each overscan renderer, the loop moves it inside, measures how far its bounds
            // center went, then shifts the rest of aTotalGroup by the same amount on the selected
            // axes so the layout stays together.
            Vector3 originalCenter = renderer.bounds.center;

            MoveRendererInsideOverscan(aCamera, renderer, aOverscanAxis);

            Vector3 movementDelta = renderer.bounds.center - originalCenter;

            // A renderer that was already inside moves nothing else.
            if (Mathf.Approximately(movementDelta.sqrMagnitude, 0f))
            {
                continue;
            }

            Vector3 totalGroupMovement = new Vector3(
                ((aOverscanAxis & eOverscanAxis.X) != 0 ? 1f : 0f) * movementDelta.x,
                ((aOverscanAxis & eOverscanAxis.Y) != 0 ? 1f : 0f) * movementDelta.y,
                ((aOverscanAxis & eOverscanAxis.Z) != 0 ? 1f : 0f) * movementDelta.z
            );

            foreach (Renderer movedElement in aTotalGroup)
            {
                // A renderer in both lists that was placed earlier is shifted again by later
                // deltas, so the order of aOverscanGroup matters.
                if (movedElement != null && movedElement != renderer)
                {
                    movedElement.transform.Translate(totalGroupMovement, Space.World);
                }
            }
        }
    }

    public static void MoveRendererInsideOverscan(Camera aCamera, Renderer aRenderer, eOverscanAxis aOverscanAxis)
    {
        int INFINITELOOPCOUNT = 0;
        while ((aOverscanAxis & eOverscanAxis.X) != 0 && RRCameraDrawOverscan.IsOutOfBounds(aCamera, aRenderer.bounds, eOverscanAxis.X))
        {
            Vector3 movementDelta = Vector3.zero;

            // Steps toward the screen middle: a center left of half the screen width moves right
            // by 0.1 world units, and any other center moves left.
            if (aCamera.WorldToScreenPoint(aRenderer.bounds.center).x < Screen.width / 2f)
            {
                movementDelta = new Vector3(0.1f, 0f, 0f);
            }
            else
            {
                movementDelta = new Vector3(-0.1f, 0f, 0f);
            }

            aRenderer.transform.Translate(movementDelta, Space.World);

            // The post-increment lets the check pass on counts 0 to 49, so at most 51 steps, or
            // 5.1 units, are taken before the error.
            if (INFINITELOOPCOUNT++ >= c_failsafeCount)
            {
                Debug.LogError("FAILSAFE: Cannot move renderer inside overscan!", aRenderer.gameObject);
                break;
            }
        }

        INFINITELOOPCOUNT = 0;

        // The Y pass runs after the X pass with a fresh counter, and a center below mid-screen
        // moves up.
        while ((aOverscanAxis & eOverscanAxis.Y) != 0 && RRCameraDrawOverscan.IsOutOfBounds(aCamera, aRenderer.bounds, eOverscanAxis.Y))
        {
            Vector3 movementDelta = Vector3.zero;

            if (aCamera.WorldToScreenPoint(aRenderer.bounds.center).y < Screen.height / 2f)
            {
                movementDelta = new Vector3(0f, 0.1f, 0f);
            }
            else
            {
                movementDelta = new Vector3(0f, -0.1f, 0f);
            }

            aRenderer.transform.Translate(movementDelta, Space.World);

            if (INFINITELOOPCOUNT++ >= c_failsafeCount)
            {
                Debug.LogError("FAILSAFE: Cannot move renderer inside overscan!", aRenderer.gameObject);
                break;
            }
        }
    }

    public static void ScaleRendererInsideOverscan(Camera aCamera, Renderer aRenderer, eOverscanAxis aOverscanAxis)
    {
        int INFINITELOOPCOUNT = 0;
        // Shrinks the x scale by 0.1 per step (1, 0.9, 0.8 and so on) while the bounds cross the
        // margin horizontally, up to 51 steps. Both passes run whatever aOverscanAxis holds.
        while (RRCameraDrawOverscan.IsOutOfBounds(aCamera, aRenderer.bounds, eOverscanAxis.X))
        {
            Vector3 movementDelta = Vector3.zero;

            if (aCamera.WorldToScreenPoint(aRenderer.bounds.center).x < Screen.width / 2f)
            {
                movementDelta = new Vector3(-0.1f, 0f, 0f);
            }
            else
            {
                movementDelta = new Vector3(-0.1f, 0f, 0f);
            }

            aRenderer.transform.localScale = new Vector3(aRenderer.transform.localScale.x + movementDelta.x, aRenderer.transform.localScale.y, aRenderer.transform.localScale.z);

            if (INFINITELOOPCOUNT++ >= c_failsafeCount)
            {
                Debug.LogError("FAILSAFE: Cannot scale renderer inside overscan!", aRenderer.gameObject);
                break;
            }
        }

        INFINITELOOPCOUNT = 0;

        while (RRCameraDrawOverscan.IsOutOfBounds(aCamera, aRenderer.bounds, eOverscanAxis.Y))
        {
            Vector3 movementDelta = Vector3.zero;

            // The Y step shrinks the renderer in either screen half, like the X step.
            if (aCamera.WorldToScreenPoint(aRenderer.bounds.center).y < Screen.height / 2f)
            {
                movementDelta = new Vector3(0f, -0.1f, 0f);
            }
            else
            {
                movementDelta = new Vector3(0f, -0.1f, 0f);
            }

            // Only y changes here, and x and z keep their values from the X pass.
            aRenderer.transform.localScale = new Vector3(aRenderer.transform.localScale.x, aRenderer.transform.localScale.y + movementDelta.y, aRenderer.transform.localScale.z);

            if (INFINITELOOPCOUNT++ >= c_failsafeCount)
            {
                Debug.LogError("FAILSAFE: Cannot scale renderer inside overscan!", aRenderer.gameObject);
                break;
            }
        }
    }

    public static void ResizeCameraForOverscan(Camera aCamera)
    {
        // A null camera is ignored.
        if (aCamera != null)
        {
            // Orthographic cameras get size 11.1, and other cameras get a 32.5 degree field of
            // view.
            if (aCamera.orthographic)
            {
                aCamera.orthographicSize = c_UICameraSizeOverscan;
            }
            else
            {
                aCamera.fieldOfView = c_UICameraFieldOfView;
            }
        }
    }
    #endregion
}
