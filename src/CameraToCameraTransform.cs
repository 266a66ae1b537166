/*
 * Places this object in one camera's view so that it lines up with where a group of named objects
 * appear in another camera's view. TryInit finds those objects by name and caches their
 * transforms. On each UI resize, OnUIResize averages their positions and scales the average by the
 * resize factor. It then projects the result to a screen point with m_cameraFrom and moves this
 * object a fixed distance along m_cameraTo's ray through that point. It also resets its local
 * scale from DefaultScale.
 */
using UnityEngine;
public class CameraToCameraTransform : MonoBehaviour
{
    [SerializeField]
    private string[]                      m_cameraFromGameobjectNames     = null;

    [SerializeField]
    private Camera                        m_cameraFrom                    = null;

    [SerializeField]
    private Camera                        m_cameraTo                      = null;

    [SerializeField]
    private bool                          m_overrideYPosition             = false;

    [SerializeField]
    private bool                          m_adjustScale                   = false;

    [SerializeField]
    private float                         m_distanceFromTo                = 10.0f;

    private Transform[]                   m_transformHandles              = null;

    private float                         m_defaultScale                  = 1.0f;

    public float DefaultScale
    {
        get { return m_defaultScale; }
        set { m_defaultScale = value; }
    }

    /// <summary>
    /// Lookup is tried at start, on UI creation and on every resize, so handles resolve once all
    /// named objects exist.
    /// </summary>
    private void Start()
    {
        this.TryInit();
    }


    private void OnUICreated()
    {
        this.TryInit();
    }


    /// <summary>
    /// aArgument[0] must hold a boxed Vector3 resize prefactor; nothing is moved until every named
    /// object has been found.
    /// </summary>
    private void OnUIResize(object[] aArgument)
    {
        this.TryInit();

        if (m_transformHandles == null)
        {
            return;
        }

        if (m_cameraFrom == null)
        {
            return;
        }
        if (m_cameraTo == null)
        {
            return;
        }

        Vector3 averagePosition = Vector3.zero;

        for (int i = 0; i < m_transformHandles.Length; i++)
        {
            // A SpriteRoot contributes its visual center instead of its pivot, so sprites are
            // averaged by where they look centered.
            SpriteRoot spriteRoot = m_transformHandles[i].GetComponent<SpriteRoot>();

            if (spriteRoot != null)
            {
                averagePosition += spriteRoot.GetCenterPoint();
            }
            else
            {
                averagePosition += m_transformHandles[i].position;
            }
        }

        averagePosition /= m_transformHandles.Length;

        // Scale last known UI screen size with resize prefactor.
        Vector3 scalePrefactor = (Vector3)aArgument[0];
        // Only the x component is applied, uniformly: an average of (4, 2, 0) with prefactor x 0.5
        // becomes (2, 1, 0).
        averagePosition *= scalePrefactor.x;

        Vector3 screenPosition = m_cameraFrom.WorldToScreenPoint(averagePosition);
        Ray ray = m_cameraTo.ScreenPointToRay(screenPosition);
        Vector3 offset = ray.origin + ray.direction * m_distanceFromTo;

        // With the override off, the object keeps its own height and follows the projected point
        // only in x and z.
        if (m_overrideYPosition)
        {
            transform.position = offset;
        }
        else
        {
            transform.position = new Vector3(offset.x, transform.position.y, offset.z);
        }

        Vector3 localScale = Vector3.one * m_defaultScale;

        // Scale down to prevent this perspective to camera element from influencing its scale.
        if (m_adjustScale && !Mathf.Approximately(scalePrefactor.sqrMagnitude, 0.0f))
        {
            localScale = new Vector3(m_defaultScale / scalePrefactor.x, m_defaultScale / scalePrefactor.y, m_defaultScale / scalePrefactor.z);
        }

        this.transform.localScale = localScale;
    }


    /// <summary>
    /// Resolves the names only while the cache is null; any name that finds no object resets the
    /// cache to null, so the next call retries every name.
    /// </summary>
    private void TryInit()
    {
        if (m_transformHandles == null)
        {
            m_transformHandles = new Transform[m_cameraFromGameobjectNames.Length];

            for (int i = 0; i < m_transformHandles.Length; i++)
            {
                GameObject gameObject = GameObject.Find(m_cameraFromGameobjectNames[i]);

                if (gameObject != null)
                {
                    m_transformHandles[i] = gameObject.transform;
                }
                else
                {
                    this.m_transformHandles = null;
                    return;
                }
            }
        }
    }
}
