/*
 * Keeps the current and previous UI prefab instances rescaled on every screen resize, subscribing
 * only while the component is enabled.
 */
using UnityEngine;

public abstract class MultiPrefabController : MonoBehaviour
{
	// Member(s)
	protected GameObject m_currentPrefab;
	protected GameObject m_lastPrefab;

	// MonoBehaviour
	void
	OnEnable()
	{
		RRCore.Instance.onScreenResize += this.ResizePrefab;
	}

	// MonoBehaviour
	void
	OnDisable()
	{
		// Matching unsubscribe stops resize callbacks reaching a disabled controller.
		RRCore.Instance.onScreenResize -= this.ResizePrefab;
	}

	//PUBLIC METHODS
	protected
	void
	ResizePrefab()
	{
		if(m_currentPrefab != null)
		{
			UIController.ResizeGameObject(m_currentPrefab);
		}
		if(m_lastPrefab != null)
		{
			UIController.ResizeGameObject(m_lastPrefab);
		}
	}

	protected
	void
	DestroyLastPrefab()
	{
		DestroyImmediate(m_lastPrefab);
	}
}
