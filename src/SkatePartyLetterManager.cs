/*
 * Decides in Awake which child party-letter markers become the level's five letters. In an enabled
 * game mode it shuffles the children, greedily keeps up to five that are at least the minimum
 * distance apart, destroys the rest, and instantiates the P, A, R, T, Y prefabs under the kept
 * markers with matching indices; in other modes it destroys every marker.
 */
using UnityEngine;
using System.Collections.Generic;

public class SkatePartyLetterManager : MonoBehaviour
{
	public const int TOTAL_PARTY_LETTERS = 5;
	public const GameModeBits ENABLED_GAME_MODES = GameModeBits.EasyMode | GameModeBits.MediumMode | GameModeBits.Rogue;
	
	public float PartyLetterMinDistance
	{
		get { return m_partyLetterMinDistance; }
	}
	
	[SerializeField]
	private float m_partyLetterMinDistance = 150;
	
	[SerializeField]
	private string[] m_partyLetterPrefabs = new string[] {
		"Prefabs/Pickups/PICKUP_LETTER_P",
		"Prefabs/Pickups/PICKUP_LETTER_A",
		"Prefabs/Pickups/PICKUP_LETTER_R",
		"Prefabs/Pickups/PICKUP_LETTER_T",
		"Prefabs/Pickups/PICKUP_LETTER_Y"
	};
	
	private List<SkatePartyLetter> m_partyLetters = new List<SkatePartyLetter>();
	private List<SkatePartyLetter> m_levelPartyLetters = new List<SkatePartyLetter>();
	
	private void Awake()
	{	
		if (IsAvailableForGameMode())
		{
			InitializePartyLetters();
		}
		else
		{
			// Destroy all party letters in this level:
			m_partyLetters = new List<SkatePartyLetter>(transform.GetComponentsInChildren<SkatePartyLetter>());
			DestroyRemainingPartyLetters();
		}
	}
	
	public static bool IsAvailableForGameMode()
	{
		// Each GameMode value maps to one bit; e.g. a mode with value 2 tests bit 1 << 2 = 4
		// against the enabled set.
		return (ENABLED_GAME_MODES & (GameModeBits) (1 << (int) CONST.GAME_MODE)) != 0;
	}
	
	private void InitializePartyLetters()
	{
		// Handle all party letters in this level:
		m_partyLetters = new List<SkatePartyLetter>(transform.GetComponentsInChildren<SkatePartyLetter>());
		RandomizePartyLetters();
		FindLevelPartyLetters();
		DestroyRemainingPartyLetters();
		CreatePartyLetterPrefabs();
	}
	
	private void RandomizePartyLetters()
	{
		for (int i = 0; i < m_partyLetters.Count; i++)
		{
			// Random.Range with int arguments excludes the upper bound, so the swap target is any
			// valid index, including i itself.
			int t_randomOtherPartyLetter = Random.Range(0, m_partyLetters.Count);
			SkatePartyLetter t_tempPartyLetter = m_partyLetters[i];
			m_partyLetters[i] = m_partyLetters[t_randomOtherPartyLetter];
			m_partyLetters[t_randomOtherPartyLetter] = t_tempPartyLetter;
		}
	}
	
	private void FindLevelPartyLetters()
	{
		for (int i = 0; i < m_partyLetters.Count && m_levelPartyLetters.Count < TOTAL_PARTY_LETTERS; i++)
		{
			// Markers are tested against those already kept, so the first one in shuffled order
			// wins and a later marker too close to it stays behind to be destroyed.
			if (!IsCloseToLevelPartyLetters(m_partyLetters[i]))
			{
				m_levelPartyLetters.Add(m_partyLetters[i]);
				// The index steps back because RemoveAt shifts the next marker into slot i.
				m_partyLetters.RemoveAt(i--);
			}
		}
		
		// With too few spaced markers only an error is logged; only as many prefabs as there are
		// kept markers get created, taken from the front of the list.
		if (m_levelPartyLetters.Count != TOTAL_PARTY_LETTERS)
		{
			Debug.LogError("Could not find enough party letters in the level!");
		}
	}
	
	private bool IsCloseToLevelPartyLetters(SkatePartyLetter aSkatePartyLetter)
	{
		foreach (SkatePartyLetter t_skatePartyLetter in m_levelPartyLetters)
		{
			if (Vector3.SqrMagnitude(t_skatePartyLetter.transform.position - aSkatePartyLetter.transform.position) < m_partyLetterMinDistance * m_partyLetterMinDistance)
			{
				return true;
			}
		}
		
		return false;
	}
	
	private void DestroyRemainingPartyLetters ()
	{
		for (int i = 0; i < m_partyLetters.Count; i++)
		{
			Destroy(m_partyLetters[i].gameObject);
		}
	}
	
	private void CreatePartyLetterPrefabs()
	{
		// Marker i gets prefab i and index i, so the indices follow the P, A, R, T, Y order of the
		// prefab list.
		for (int i = 0; i < m_levelPartyLetters.Count; i++)
		{	
			GameObject t_partyLetter = (Instantiate(Resources.Load(m_partyLetterPrefabs[i])) as GameObject);
			t_partyLetter.transform.parent = m_levelPartyLetters[i].transform;
			t_partyLetter.transform.localPosition = Vector3.zero;
			t_partyLetter.transform.localRotation = Quaternion.identity;
			m_levelPartyLetters[i].PartyLetterIndex = i;
		}
	}
}
