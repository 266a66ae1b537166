/*
 * Remembers a renderer's world bounds center when it is constructed. After the renderer's scale
 * changes, Recenter moves it back by the difference on the chosen axes.
 */
using UnityEngine;

public class RROverscanContainer
{
    private Renderer m_renderer;

    private Vector3 m_originalBoundsCenter = Vector3.zero;

    public RROverscanContainer(Renderer aRenderer)
    {
        this.m_renderer = aRenderer;
        this.m_originalBoundsCenter = this.m_renderer.bounds.center;
    }

    public Renderer renderer
    {
        get
        {
            return this.m_renderer;
        }
    }

    public void Recenter(eOverscanAxis aOverscanAxis)
    {
        // For example, if the center was at x 2 and scaling left it at 1.5, the X branch adds 0.5
        // to the position.
        Vector3 displacementVector = this.m_originalBoundsCenter - this.m_renderer.bounds.center;

        if ((aOverscanAxis & eOverscanAxis.X) != 0)
        {
            this.m_renderer.transform.position += new Vector3(displacementVector.x, 0f, 0f);
        }

        if ((aOverscanAxis & eOverscanAxis.Y) != 0)
        {
            this.m_renderer.transform.position += new Vector3(0f, displacementVector.y, 0f);
        }

        if ((aOverscanAxis & eOverscanAxis.Z) != 0)
        {
            this.m_renderer.transform.position += new Vector3(0f, 0f, displacementVector.z);
        }
    }
}
