/*
 * Moves the object once on Awake by each offset whose paired language matches
 * GAME_SETTINGS.Language; both arrays must have equal length.
 */
using UnityEngine;

public class RRTextLanguageOffset : MonoBehaviour
{
	// 增加偏移的语言
	public LanguageCode[] m_arLanguages;
	// 偏移向量
	public Vector3[] m_offsets;
	public void Awake()
	{
		if(m_arLanguages==null || m_offsets==null || m_arLanguages.Length!=m_offsets.Length)
		{
			Debug.LogError("Null or not equal lengths!");
			return;
		}

		// 查找当期语言
		for(int i=0; i<m_arLanguages.Length; ++i)
		{
			if(m_arLanguages[i]==GAME_SETTINGS.Language)
			{
				transform.position += m_offsets[i];
			}
		}
	}
}
