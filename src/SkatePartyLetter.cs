/*
 * Marks one collectible party letter in a level. When a collider on one of the masked layers
 * enters its trigger, it shows its vanish particle, notifies the objective check and reports its
 * index to the score handler, after which further entries are ignored. The index is assigned by
 * SkatePartyLetterManager, and the editor gizmos show the manager's minimum spacing and any
 * letters closer than it.
 */
using UnityEngine;

public class SkatePartyLetter : MonoBehaviour
{
	public int PartyLetterIndex
	{
		set { m_partyLetterIndex = value; }
	}
	
	private const float c_gizmosRadius = 3.0f;
	private int m_partyLetterIndex;
	private bool m_isPickedUp;
	
	private GameObject vanishParticle;
	
	[SerializeField]
	private LayerMask CollisionMask = (1 << 18) | (1 << 24);
	
	private void Start()
	{
		if (SkateboardQualitySettings.Instance.GetCurrentQuality ().PickupVanishEffect.GetValue(CONST.GAME_MODE))
		{
			// The vanish particle is created inactive at the letter's position and only activated
			// on pickup.
			vanishParticle = (GameObject)Instantiate(Resources.Load("Prefabs/3D/Pickupvanish_prefab_red"));
			vanishParticle.transform.position = gameObject.transform.position;
			vanishParticle.SetActive(false);
			if (SkateLevelInfo.Instance.vanishParticlesParent != null)
			{
				vanishParticle.transform.parent = SkateLevelInfo.Instance.vanishParticlesParent.transform;
			}
		}
	}
		
	
	private void OnDrawGizmosSelected()
	{
		Gizmos.color = Color.yellow;
		Gizmos.DrawSphere(transform.position, c_gizmosRadius);
		
		SkatePartyLetterManager t_skatePartyLetterManager = FindObjectOfType<SkatePartyLetterManager>();
		Gizmos.color = new Color(0.0f, 0.0f, 1.0f, 0.2f);
		Gizmos.DrawSphere(transform.position, t_skatePartyLetterManager.PartyLetterMinDistance);
		
		SkatePartyLetter[] t_skatePartyLetters = FindObjectsOfType<SkatePartyLetter>();
		
		foreach (SkatePartyLetter t_skatePartyLetter in t_skatePartyLetters)
		{
			// Squared distances are compared to skip the square root; with the default minimum of
			// 150, any letter within squared distance 22500 is drawn red.
			if (t_skatePartyLetter != this && Vector3.SqrMagnitude(t_skatePartyLetter.transform.position - transform.position) < t_skatePartyLetterManager.PartyLetterMinDistance * t_skatePartyLetterManager.PartyLetterMinDistance)
			{
                Gizmos.color = Color.red;
		        Gizmos.DrawSphere(t_skatePartyLetter.transform.position, c_gizmosRadius);
			}
		}
	}
	
	private void OnTriggerEnter(Collider aCollider)
	{
		if (aCollider == null ||
            aCollider.gameObject == null ||
			m_isPickedUp)
		{
			return;
		}
		// Shifts 1 by the collider's layer to test that layer's bit in the mask.
		if ((CollisionMask.value & (1 << aCollider.gameObject.layer)) != 0)
		{
			if (SkateboardQualitySettings.Instance.GetCurrentQuality().PickupVanishEffect.GetValue(CONST.GAME_MODE) &&
				vanishParticle != null)
			{
				vanishParticle.SetActive(true);
			}
			if (SkateboardObjectiveManager.FindAllLettersCheck != null)
			{
				SkateboardObjectiveManager.FindAllLettersCheck(-1, -1);
			}
			if (SkatingScoreHandler.INSTANCE != null)
			{
				SkatingScoreHandler.INSTANCE.OnPartyLetterPickup(m_partyLetterIndex);
				// The letter counts as picked up only when a score handler exists, so without one,
				// later entries repeat the effect and the objective call.
				m_isPickedUp = true;
			}
		}
	}
}
