using UnityEngine;
/// <summary>
/// Raised once per ShaderLightMapData with the lightmap placement for projection receivers.
/// </summary>
public delegate void                  LightMapShaderEventHandler(GameObject sender, ShaderLMDataStructure data);
public struct ShaderLMDataStructure
{
    /// <summary>
    /// Only x and z are used; y and w are 0.
    /// </summary>
    public Vector4                    lmWorldPos; // world position of the lightmap
    public Vector4                    lmWorldSize; // world size of the lightmap
    public Texture2D                  lightmapTexture; // texture of the lightmap

    /// <summary>
    /// Stores shader data structure.
    /// </summary>
    /// <param name="lmWorldPos">Lm world position.</param>
    /// <param name="lmWorldSize">Lm world size.</param>
    /// <param name="lightmapTexture">Lightmap texture.</param>
    public ShaderLMDataStructure(Vector4 lmWorldPos, Vector4 lmWorldSize, Texture2D lightmapTexture)
    {
        this.lmWorldPos = lmWorldPos;
        this.lmWorldSize = lmWorldSize;
        this.lightmapTexture = lightmapTexture;
    }
}


/// <summary>
/// Loads a lightmap texture, measures its world rectangle from two named locator objects, and
/// broadcasts it to listeners.
/// </summary>
public class ShaderLightMapData : MonoBehaviour
{
    // Event handlers
    public static event           LightMapShaderEventHandler OnLightMapShaderInitialized;

    // various settings necessary for the shader data (in Unity Editor)
    public float eventSendDelay;
    public string                 locatorStartName = "";
    public string                 locatorEndName = "";
    public string                 texturePath = "";

    // used for storing actual data during play mode
    private Vector4               lmShaderWorldPosition;
    /// <summary>
    /// Size is the distance between the locators per axis; for example start x 10 and end x 30
    /// gives 20.
    /// </summary>
    private Vector4               lmShaderWorldSize;
    private Texture2D             texture;


    /// <summary>
    /// Unity's Start Function.
    /// </summary>
    private void Start()
    {
        // Load texture from path
        texture = Resources.Load(texturePath, typeof(Texture2D)) as Texture2D;

        // Calculate Shader Data.
        Vector3 _start = GameObject.Find(locatorStartName).transform.position;
        // Both locators must exist in the scene or GameObject.Find returns null and this throws.
        Vector3 _end = GameObject.Find(locatorEndName).transform.position;
        lmShaderWorldPosition = new Vector4(_start.x, 0.0f, _start.z, 0.0f);
        lmShaderWorldSize =     new Vector4(Mathf.Abs(_end.x - _start.x), 0.0f, Mathf.Abs(_end.z - _start.z), 0.0f);


        // A delay lets listeners that subscribe in their own Awake or Start be present before the
        // event fires.
        if(eventSendDelay>0f)
            Invoke("NotifyGameObjectListeners", eventSendDelay);
        else
            NotifyGameObjectListeners();
    }


    /// <summary>
    /// Notifys all game objects that are listening with corresponding event data in the ShaderLMDataStructure.
    /// </summary>
    private void NotifyGameObjectListeners()
    {
        // No listeners means the data is dropped; a receiver subscribing later never gets it.
        if (OnLightMapShaderInitialized != null)
		{
            OnLightMapShaderInitialized(this.gameObject, new ShaderLMDataStructure(lmShaderWorldPosition, lmShaderWorldSize, texture));
		}
    }
}
