/*
 * Base pickup that spins around the world up axis each LateUpdate at the constant
 * CONST.PICKUP_ITEM_SPEED, with an empty, overridable trigger hook.
 */
using UnityEngine;

public class SkateboardPickup : MonoBehaviour
{
    [SerializeField]
    bool shouldRotate = true;

    // Update is called once per frame
    protected virtual void LateUpdate()
    {
        transform.Rotate(Vector3.up, Time.deltaTime * CONST.PICKUP_ITEM_SPEED);
    }

    protected virtual void OnTriggerEnter(Collider other)
    {        
    }
}
