/*
 * Sets prefab's local scale once at Start to the ratio of the current screen size to the 1024x768
 * base; a 2048x1536 screen gives (2, 2, 1).
 */
using UnityEngine;
using RRPlugin;

public class ResizePrefab : MonoBehaviour
{
    public GameObject prefab;
    public float baseWeidth = 1024;
    public float baseHeight = 768;

	private void Start ()
    {
        float x = RRScreen.Width / baseWeidth;
        float y = RRScreen.Height / baseHeight;
        prefab.transform.localScale = new Vector3(x, y, 1);
	}
	
	private void Update ()
    {
    }
}
