/*
 * Overwrites the animated pose with a mirrored one after animation has run each frame, while
 * mirroring is switched on. Each frame it first snapshots the local rotations of every configured
 * bone. It then rewrites each single bone from its own snapshot. Each left/right pair is rewritten
 * from the opposite side's snapshot, so the two sides swap. Each written rotation gets an extra
 * Euler offset, then has its quaternion components scaled by m_mirrorAxis.
 */
using UnityEngine;

public class AnimationMirror : MonoBehaviour
{
	[System.Serializable]
	public class UniqueBone
	{
		[SerializeField]public GameObject bone;
		[SerializeField]public bool isMirrored = true;
		[SerializeField]public Vector4 boneMultiplier = Vector4.one; // Zero these off to disable.
		[SerializeField]public Quaternion tPoseRotation = Quaternion.identity; // Only used for calculating t-pose delta.
		
		public Quaternion TPoseBoneDelta()
		{
			// Both Euler-angle triples are passed in as vectors, so the result rotates one angle
			// triple's direction onto the other.
			return Quaternion.FromToRotation(tPoseRotation.eulerAngles, bone.transform.localRotation.eulerAngles);
		}
	}
	
	[System.Serializable]
	public class BonePair
	{
		[SerializeField]public UniqueBone leftBone = new UniqueBone();
		[SerializeField]public UniqueBone rightBone = new UniqueBone();
	}
	
	#region Editor inspector variables.
	[SerializeField]private bool m_isMirrored = false;
	[SerializeField]private GameObject m_referenceBone; // Should be the object which the script is applied to.
	[SerializeField]private UniqueBone[] m_uniqueBones;
	[SerializeField]private BonePair[] m_bonePairs;
	[SerializeField]private Vector4 m_mirrorAxis = new Vector4(1f, -1f, -1f, -1f);
	#endregion Editor inspector variables.

	#region Unique bone variables.
	private Quaternion[] m_originalUniqueBoneRotations;
	#endregion Unique bone variables.
	
	#region Bone pair variables.
	private Quaternion[] m_originalLeftBoneRotations;
	private Quaternion[] m_originalRightBoneRotations;
	#endregion Bone pair variables.

	public bool IsMirrored { get { return m_isMirrored; } set { m_isMirrored = value; } }

	// Use this for initialization
	void Awake () 
	{
		// The snapshot arrays match the inspector arrays one to one, so both inspector arrays must
		// be assigned before Awake runs.
		m_originalUniqueBoneRotations = new Quaternion[m_uniqueBones.Length];
		m_originalLeftBoneRotations = new Quaternion[m_bonePairs.Length];
		m_originalRightBoneRotations = new Quaternion[m_bonePairs.Length];
	}

	/// <summary>
	/// LateUpdate runs after the Animation component has posed the bones, so the mirrored rotations
	/// replace this frame's animated ones.
	/// </summary>
	void LateUpdate()
	{
		if (m_isMirrored)
		{
			MirrorBones();
		}
	}

	private void SaveLocalRotations()
	{
		for (int i = 0; i < m_uniqueBones.Length; i++)
		{
			m_originalUniqueBoneRotations[i] = m_uniqueBones[i].bone.transform.localRotation;
		}

		for (int i = 0; i < m_bonePairs.Length; i++)
		{
			m_originalLeftBoneRotations[i] = m_bonePairs[i].leftBone.bone.transform.localRotation;
			m_originalRightBoneRotations[i] = m_bonePairs[i].rightBone.bone.transform.localRotation;
		}
	}

	private void MirrorBones()
	{
		// Every snapshot is taken before any write, so each side of a pair reads the other side's
		// unmodified rotation even though both are rewritten in the same loop.
		SaveLocalRotations();

		for (int i = 0; i < m_uniqueBones.Length; i++)
		{
			MirrorBone(m_uniqueBones[i], m_originalUniqueBoneRotations[i]);
		}

		for (int i = 0; i < m_bonePairs.Length; i++)
		{
			if (m_bonePairs[i].rightBone.isMirrored)
			{
				// The right bone gets the left bone's saved rotation, and the left bone gets the
				// right bone's.
				MirrorBone(m_bonePairs[i].rightBone, m_originalLeftBoneRotations[i]);
			}

			if (m_bonePairs[i].leftBone.isMirrored)
			{
				MirrorBone(m_bonePairs[i].leftBone, m_originalRightBoneRotations[i]);
			}
		}
	}

	private void MirrorBone(UniqueBone aBone, Quaternion aOriginalRotation)
	{
		if (aBone.isMirrored)
		{
			Quaternion originalBoneRotation = aOriginalRotation;
			// The multiplier's x, y and z are read as Euler degrees applied after the original
			// rotation; w is not used here.
			Quaternion multiplierRotation = originalBoneRotation * Quaternion.Euler(aBone.boneMultiplier.x, aBone.boneMultiplier.y, aBone.boneMultiplier.z);
			aBone.bone.transform.localRotation = multiplierRotation;

			// Each component of the rotation is scaled by the matching m_mirrorAxis component.
			// With the default (1, -1, -1, -1), a rotation (x, y, z, w) becomes (x, -y, -z, -w).
			aBone.bone.transform.localRotation = new Quaternion(
				aBone.bone.transform.localRotation.x * m_mirrorAxis.x,
				aBone.bone.transform.localRotation.y * m_mirrorAxis.y,
				aBone.bone.transform.localRotation.z * m_mirrorAxis.z,
				aBone.bone.transform.localRotation.w * m_mirrorAxis.w);			
		}
	}
}
