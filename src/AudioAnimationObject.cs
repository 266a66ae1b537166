/*
 * Plain data holder that pairs a transform with spectrum, cap, rotation and scale-smoothing
 * settings; the constructor sets only the transform.
 */
using UnityEngine;

public class AudioAnimationObject
{
	public Transform m_transform;
	public int m_spectrum;
	public float m_spectrumCap;
	public float m_rotationScale;

	public float m_scaleSmoothing = 0.05f;
	public Vector3 m_scaleFactor = Vector3.one;		//reference for multipliers for near/far squishiness.

	public AudioAnimationObject(Transform refTrans)
	{
		m_transform = refTrans;
	}
}
