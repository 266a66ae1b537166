/*
 * Takes objects that register themselves on Awake, clones them with most of their components
 * stripped, parks the clones far out of view under this manager, and later plays their animations
 * before destroying them all. AddPreloadedObject builds each clone, PreloadObjects plays every
 * clip on each clone and then calls Clean, which destroys the clones and empties the list.
 * IsCloning tells RRPreloadedObject not to register the clone that Instantiate itself creates.
 */
using UnityEngine;
using System.Collections.Generic;

public class RRPreloadedManager : MonoBehaviour {

    #region Class constants and variables
    private List<GameObject> m_arPreloadedObjects = new List<GameObject>();
    private bool m_isCloning = false;
    private static Vector3 c_v3VeryFarPosition = new Vector3(3.4028236e+36f, 3.4028236e+36f, 3.4028236e+36f);
    #endregion

    public bool IsCloning
    {
        get
        {
            return m_isCloning;
        }
    }

    /// <summary>
    /// Searches the scene on every call and creates a new GameObject with a manager only when none
    /// exists.
    /// </summary>
    public static RRPreloadedManager GetInstance ()
    {
        RRPreloadedManager preloadManager = FindObjectOfType<RRPreloadedManager>() as RRPreloadedManager;
        if (preloadManager == null)
        {
            GameObject preloadManagerGameObject = new GameObject("RRPreloadedManager");
            preloadManager = preloadManagerGameObject.gameObject.AddComponent<RRPreloadedManager>();
        }
        return preloadManager;
    }

    public void AddPreloadedObject(GameObject preloadedObject)
    {
        // Instantiate runs the clone's Awake at once, so the flag must be true around it;
        // otherwise the clone's RRPreloadedObject would register again and recurse.
        m_isCloning = true;
        GameObject preloadedClone = Instantiate(preloadedObject, c_v3VeryFarPosition, Quaternion.identity) as GameObject;
        preloadedClone.name = "preloaded_" + preloadedObject.name;
        preloadedClone.transform.parent = transform;
        m_isCloning = false;
        // DestroyImmediate removes these components right away instead of at the end of the frame.
        CleanObjectComponent<Hider>(preloadedClone);
        CleanObjectComponent<AutoShake>(preloadedClone);
        CleanObjectComponent<UIButton>(preloadedClone);
        CleanObjectComponent<RRTextController>(preloadedClone);
        CleanObjectComponent<SpriteText>(preloadedClone);
        CleanObjectComponent<TextMesh>(preloadedClone);
        CleanObjectComponent<RRParticleSystemHandler>(preloadedClone);
        // Destroy takes effect at the end of the frame, so the children still exist until then.
        foreach (Transform child in preloadedClone.transform)
        {
            Destroy(child.gameObject);
        }
        m_arPreloadedObjects.Add(preloadedClone);
    }

    public void PreloadObjects()
    {
        foreach (var preloadedObject in m_arPreloadedObjects)
        {
            PreloadObject(preloadedObject);
        }
        Clean();
    }
    public void Clean()
    {
        foreach(var preloadedObject in m_arPreloadedObjects)
        {
            DestroyObject(preloadedObject);
        }
        m_arPreloadedObjects.Clear();
    }

    private void CleanObjectComponent<T>(GameObject obj) where T : Component
    {
        T component = obj.GetComponent<T>();
        if (component != null)
        {
            DestroyImmediate(component);
        }
    }
    private void PreloadObject(GameObject preloadedObject)
    {
        var animation = preloadedObject.GetComponent<Animation>();
        if (animation != null)
        {
            // Each clip is assigned and played with StopAll in turn, so every clip is started and
            // only the last one is left playing.
            foreach (AnimationState animState in animation)
            {
                animation.clip = animState.clip;
                animation.Play(PlayMode.StopAll);
            }
        }
    }
}
