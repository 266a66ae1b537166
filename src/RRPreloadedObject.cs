/*
 * Registers its GameObject with the preload manager on Awake, unless the manager is cloning, which
 * keeps clones from registering again.
 */
using UnityEngine;

public class RRPreloadedObject : MonoBehaviour {

    #region Monobehaviour
    protected void Awake()
    {
        if (!RRPreloadedManager.GetInstance().IsCloning)
        {
            RRPreloadedManager.GetInstance().AddPreloadedObject(gameObject);
        }

    }
    #endregion
}
