/*
 * Tracks whether a collider tagged "PickupItem" is inside this trigger. It is a single flag, so
 * any tagged exit clears it.
 */
using UnityEngine;

public class SkateboardTutorialTrigger : MonoBehaviour
{
	public bool isTriggerEntered = false;

	void OnTriggerEnter(Collider aCollider)
	{
		if (aCollider.gameObject.tag == "PickupItem")
			isTriggerEntered = true;
	}

    void OnTriggerExit(Collider aCollider)
    {
		if (aCollider.gameObject.tag == "PickupItem")
			isTriggerEntered = false;
    }
}
