/*
 * Projects a shared lightmap texture onto this object's material. In Awake it subscribes to
 * ShaderLightMapData's static event. It accepts data only from the sender whose name matches
 * listenForGameObjectNamed, then stores the lightmap's origin and size. While the object is
 * visible and initialized, UpdateShader runs repeatedly to recompute the texture offset, scale and
 * rotation matrix from the current transform. Becoming invisible or disabled stops those updates.
 */
using UnityEngine;
public class ShaderLightMapProjection : MonoBehaviour
{
    #region ShaderLightMapData
    // --------------------------------------------------- shaders variables
    private const string          WORLD_POS = "_WorldPos";
    private const string          WORLD_SIZE = "_WorldSize";
    private const string          LIGHT_TEX = "_LightTex";
    private const string          ROTATION = "_Rotation";

    public string                 listenForGameObjectNamed  = "";
    public Vector2                lightmapProjectionSize    = new Vector2(1f,1f);
    public float                  updateFrameRate           = 30f;

    private bool                  didGetInitialized         = false;
    private Vector2               lightmapPosition;
    private Vector2               lightmapSize;
    private Renderer              thisRenderer;
    private Transform             thisTransform;
    private Matrix4x4             matrix;


    /// <summary>
    /// Awake this instance.
    /// </summary>
    private void Awake()
    {
        // The subscription is made only here, so once OnDisable removes it, a re-enabled component
        // receives no further lightmap data.
        ShaderLightMapData.OnLightMapShaderInitialized += OnShaderDataReceived;
    }


    /// <summary>
    /// Raises the shader data received event.
    /// </summary>
    /// <param name="sender">Sender.</param>
    /// <param name="data">Data.</param>
    private void OnShaderDataReceived(GameObject sender, ShaderLMDataStructure data)
    {
        // Every instance hears every sender, so this name check picks out the one lightmap meant
        // for this object.
        if (sender.name != listenForGameObjectNamed)
            return;

        thisRenderer = GetComponent<Renderer>();
        thisTransform = transform;

        // assigne the lightmap to the shader
        thisRenderer.material.SetTexture(LIGHT_TEX, data.lightmapTexture);
        thisRenderer.material.SetVector(WORLD_POS, data.lmWorldPos);
        thisRenderer.material.SetVector(WORLD_SIZE, data.lmWorldSize);
        // The world X and Z of the lightmap become the 2D position and size; the vectors' y
        // components are not used.
        lightmapPosition = new Vector2(thisRenderer.material.GetVector(WORLD_POS).x, thisRenderer.material.GetVector(WORLD_POS).z);
        lightmapSize = new Vector2(thisRenderer.material.GetVector(WORLD_SIZE).x, thisRenderer.material.GetVector(WORLD_SIZE).z);

        didGetInitialized = true;
    }


    /// <summary>
    /// Updates the shader.
    /// </summary>
    private void UpdateShader()
    {
        // set shader matrix parameters
		thisRenderer.material.SetTextureOffset(LIGHT_TEX, new Vector2(-(lightmapPosition.x - thisTransform.position.x - thisTransform.lossyScale.x * lightmapProjectionSize.x * 0.5f) / lightmapSize.x, -(lightmapPosition.y - thisTransform.position.z - thisTransform.lossyScale.z * lightmapProjectionSize.y * 0.5f) / lightmapSize.y));
        this.GetComponent<Renderer>().material.SetTextureScale(LIGHT_TEX, new Vector2(-thisTransform.lossyScale.x * lightmapProjectionSize.x / lightmapSize.x, -thisTransform.lossyScale.z * lightmapProjectionSize.y / lightmapSize.y));

        matrix = GetProjectionMatrix(lightmapProjectionSize, lightmapPosition, lightmapSize, thisTransform);
        thisRenderer.material.SetMatrix(ROTATION, matrix);
    }


    /// <summary>
    /// Gets the projection matrix.
    /// </summary>
    /// <returns>The projection matrix.</returns>
    /// <param name="tr">Tr.</param>
    public static Matrix4x4 GetProjectionMatrix(Vector2 lmProjSize, Vector2 lmPos, Vector2 lmSize, Transform tr)
    {
        // Yaw about world Y becomes a rotation about Z because the texture plane stands for world
        // X and Z.
        Quaternion rot = Quaternion.Euler(0f, 0f, -tr.eulerAngles.y);

        Matrix4x4 mat0 = Matrix4x4.TRS(new Vector3(-0.5f, -0.5f, 0f), Quaternion.identity, new Vector3(1,1,1));
        Matrix4x4 mat1 = Matrix4x4.TRS(new Vector3(0.5f, 0.5f, 0f), Quaternion.identity, new Vector3(1,1,1));
        Matrix4x4 mat2 = Matrix4x4.TRS(new Vector3(-(lmPos.x - tr.position.x) / lmSize.x, -(lmPos.y - tr.position.z) / lmSize.y, 0), Quaternion.identity, new Vector3(1, 1, 1));
        Matrix4x4 mat3 = Matrix4x4.TRS(Vector3.zero, Quaternion.identity, new Vector3(-tr.lossyScale.x * lmProjSize.x / lmSize.x, -tr.lossyScale.z * lmProjSize.y / lmSize.y, 1f));
        Matrix4x4 mat4 = Matrix4x4.TRS(Vector3.zero, rot, new Vector3(1, 1, 1));

        // Applied right to left to a UV, this shifts it by -0.5, scales it to the lightmap,
        // rotates by the object's yaw and shifts it back. It then adds the object's offset within
        // the lightmap and subtracts 0.5 again.
        Matrix4x4 mat = mat0 * mat2 * mat1 * mat4 * mat3 * mat0;

        return mat;
    }


    /// <summary>
    /// Raises the became invisible event.
    /// </summary>
    private void OnBecameInvisible()
    {
        CancelInvoke("UpdateShader");
    }


    /// <summary>
    /// Raises the became visible event.
    /// </summary>
    private void OnBecameVisible()
    {
        // no handling if gameobject did not received lightmapdata yet
        if (!didGetInitialized)
            return;

        // check if the UpdateShader function is not already invoked repeatedly
        if (!IsInvoking("UpdateShader"))
        {
            // A random start delay spreads the updates of many objects across frames, and the
            // interval is 1 / updateFrameRate, about 0.033 seconds at 30.
            float randomStartDelay = UnityEngine.Random.Range(0.01f, 1f);
            InvokeRepeating("UpdateShader", randomStartDelay, 1f / updateFrameRate);
        }
    }


    /// <summary>
    /// Raises the disable event.
    /// </summary>
    private void OnDisable()
    {
        // The static event keeps a reference to this instance until it is removed here.
        ShaderLightMapData.OnLightMapShaderInitialized -= OnShaderDataReceived;

        CancelInvoke("UpdateShader");
    }
    #endregion
}
