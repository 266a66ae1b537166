/*
 * Collectible gear pickup placed in a level. Initialize must run first: it stores the engine,
 * profile and indices, attaches a visual prefab chosen by the pickup's type, and, depending on
 * quality settings, adds a glow and prepares a hidden vanish effect. When the trigger is entered
 * by a collider tagged "PickupItem", it records the pickup in the profile and shows the vanish
 * effect. It then unlocks any matching gear, queues on-screen messages, plays a sound and runs the
 * find-all-pickups check before destroying itself.
 */
using UnityEngine;

public class SkateboardPickupItem : SkateboardPickup
{
    private SkateboardPlayerProfile currentProfile;
    private SkatingEngine skateEngine;
    private int levelIndex, pickupIndex;
    private GameObject vanishParticle;

    /// <summary>
    /// aLevelIndex and aPickupIndex index directly into the database's level and pickup lists;
    /// out-of-range values throw there.
    /// </summary>
    public void Initialize(SkatingEngine aSkateEngine, SkateboardPlayerProfile aCurrentProfile, int aLevelIndex, int aPickupIndex)
    {
        skateEngine = aSkateEngine;
        currentProfile = aCurrentProfile;
        levelIndex = aLevelIndex;
        pickupIndex = aPickupIndex;


        GameObject obj = null;
        // Pickup types other than these four leave obj null, so no visual is attached.
        switch (SkateboardGameDatabase.Instance.LevelDefinitions[aLevelIndex].PickupDefinitions[aPickupIndex].PickupType)
        {
            case ePickupType.BOARD: obj = Instantiate(Resources.Load("Prefabs/Pickups/PICKUP_BOARD")) as GameObject; break;
            case ePickupType.SHOE: obj = Instantiate(Resources.Load("Prefabs/Pickups/PICKUP_SHOE")) as GameObject; break;
            case ePickupType.TRUCK: obj = Instantiate(Resources.Load("Prefabs/Pickups/PICKUP_TRUCK")) as GameObject; break;
            case ePickupType.WHEEL: obj = Instantiate(Resources.Load("Prefabs/Pickups/PICKUP_WHEEL")) as GameObject; break;
        }

        if (obj != null)
        {
            // The visual is centred on the pickup with world rotation reset, and as a child it is
            // destroyed along with it.
            obj.transform.parent = transform;
            obj.transform.localPosition = Vector3.zero;
            obj.transform.rotation = Quaternion.identity;
        }

        if (SkateboardQualitySettings.Instance.GetCurrentQuality().PickupGlowEffect.GetValue(CONST.GAME_MODE))
        {
            // The glow is parented to this pickup and given it as the pivot for its
            // TransformAwayFromCamera component.
            GameObject glowParticle = Instantiate(Resources.Load("Prefabs/3D/Pickupglow_prefab"), this.transform.position, this.transform.rotation) as GameObject;
            glowParticle.transform.parent = this.transform;
            TransformAwayFromCamera pakcupPosition = glowParticle.GetComponent<TransformAwayFromCamera>();
            pakcupPosition.m_pivot = this.transform;
        }
        if (SkateboardQualitySettings.Instance.GetCurrentQuality().PickupVanishEffect.GetValue(CONST.GAME_MODE))
        {   
            // Created inactive at the pickup's position and not parented to it, so it outlives the
            // Destroy below and can still play after the item is gone; otherwise it is placed
            // under the level's shared vanish parent when one exists.
            vanishParticle = (GameObject)Instantiate(Resources.Load("Prefabs/3D/Pickupvanish_prefab")); //Create a bit sized particles emitter for the Vanish particle effects
            vanishParticle.transform.position = this.gameObject.transform.position;
            vanishParticle.SetActive(false);
            if (SkateLevelInfo.Instance.vanishParticlesParent != null) // Parent the Vanish effect to the vanish particle emitter
            {
                vanishParticle.transform.parent = SkateLevelInfo.Instance.vanishParticlesParent.transform;
            }
        }
    }

    protected override void OnTriggerEnter(Collider other)
    {
        // The tag is read from the other collider, so the object touching the pickup must carry
        // the "PickupItem" tag for anything to happen.
        if (other.gameObject.tag == "PickupItem")
        {
            if(currentProfile != null)
                currentProfile.PickUpItem(levelIndex, pickupIndex, true);

            // The quality setting is checked again here, and the null check covers items whose
            // effect was never created.
            if (SkateboardQualitySettings.Instance.GetCurrentQuality().PickupVanishEffect.GetValue(CONST.GAME_MODE))
                if (vanishParticle != null)
                    vanishParticle.SetActive(true);//first show the particles shot out when taken

            // Unlocking happens first so the returned key is known when the unlock message is
            // queued.
            string unlockMsg = UnlockItemByPickup();


            //show a message about the item being taken
            if (SkateboardGameDatabase.Instance.LevelDefinitions[currentProfile.CurrentLevelIndex].PickupDefinitions.Count !=
                SkateboardPlayerProfileManager.Instance.GetCurrentProfile().TotalItemsPickedUpForLevel(currentProfile.CurrentLevelIndex))
            {
                // Shown only while some pickups remain: in a level with 5 pickups, the fourth
                // gives 4 ≠ 5 and shows the message, while the fifth makes the counts equal and
                // skips it. The count comes from the profile manager's current profile, not the
                // stored currentProfile field.
                skateEngine.score_script.MessageManager.QueueMessage(new SkateboardScoringMessage(Language.Get("ingame_msg_FoundItem"),
                    SkateboardScoringMessage.eMessageType.pickup, 0, SkateboardScoringMessage.eMessageEffect.pop_and_shake));
            }

            //show a message about the item you unlock
            if (unlockMsg != System.String.Empty)
                skateEngine.score_script.MessageManager.QueueMessage(new SkateboardScoringMessage(Language.Get("ingame_msg_" + unlockMsg),
                    SkateboardScoringMessage.eMessageType.unlock, 0, SkateboardScoringMessage.eMessageEffect.pop_and_shake));

            UISoundController.GetInstance().PlaySoundById(UISound.ITEM_PICKED);

            // Called with the delegate's default indices rather than this pickup's own level and
            // pickup index.
            if (SkateboardObjectiveManager.FindAllPickupsCheck != null)
                SkateboardObjectiveManager.FindAllPickupsCheck(-1, -1);

            // Runs last, after every read of the fields and database that the steps above need.
            Destroy(gameObject);
        }        
    }

    /// <summary>
    /// Scans the definition list for the pickup's gear type and unlocks the first entry that has
    /// the PICKUP flag and a Name equal to the pickup's UnlockID. It returns a message key suffix
    /// for that gear type, or an empty string when no entry matches or the type is not handled.
    /// </summary>
    string UnlockItemByPickup()
    {
        switch (SkateboardGameDatabase.Instance.LevelDefinitions[levelIndex].PickupDefinitions[pickupIndex].PickupType)
        {
            case ePickupType.BOARD:
                for (int j = 0; j < SkateboardGameDatabase.Instance.BoardDefinitions.Count; j++)
                {
                    // Bitwise test, so definitions whose unlock type combines PICKUP with other
                    // flags still qualify.
                    if (((SkateboardGameDatabase.Instance.BoardDefinitions[j].UnlockType & eUnlockType.PICKUP) == eUnlockType.PICKUP) &&
                        (SkateboardGameDatabase.Instance.BoardDefinitions[j].Name == SkateboardGameDatabase.Instance.LevelDefinitions[levelIndex].PickupDefinitions[pickupIndex].UnlockID))
                    {
                        currentProfile.UnlockBoard(j, true);
                        return "BoardUnlocked";
                    }
                }
                break;
            case ePickupType.SHOE:
                for (int j = 0; j < SkateboardGameDatabase.Instance.ShoeDefinitions.Count; j++)
                {
                    if (((SkateboardGameDatabase.Instance.ShoeDefinitions[j].UnlockType & eUnlockType.PICKUP) == eUnlockType.PICKUP) &&
                        (SkateboardGameDatabase.Instance.ShoeDefinitions[j].Name == SkateboardGameDatabase.Instance.LevelDefinitions[levelIndex].PickupDefinitions[pickupIndex].UnlockID))
                    {
                        currentProfile.UnlockShoe(j, true);
                        return "shoesUnlock";
                    }
                }
                break;
            case ePickupType.TRUCK:
                for (int j = 0; j < SkateboardGameDatabase.Instance.TruckDefinitions.Count; j++)
                {
                    if (((SkateboardGameDatabase.Instance.TruckDefinitions[j].UnlockType & eUnlockType.PICKUP) == eUnlockType.PICKUP) &&
                        (SkateboardGameDatabase.Instance.TruckDefinitions[j].Name == SkateboardGameDatabase.Instance.LevelDefinitions[levelIndex].PickupDefinitions[pickupIndex].UnlockID))
                    {
                        currentProfile.UnlockTruck(j, true);
                        return "truckUnlock";
                    }
                }
                break;
            case ePickupType.WHEEL:
                for (int j = 0; j < SkateboardGameDatabase.Instance.WheelDefinitions.Count; j++)
                {
                    if (((SkateboardGameDatabase.Instance.WheelDefinitions[j].UnlockType & eUnlockType.PICKUP) == eUnlockType.PICKUP) &&
                        (SkateboardGameDatabase.Instance.WheelDefinitions[j].Name == SkateboardGameDatabase.Instance.LevelDefinitions[levelIndex].PickupDefinitions[pickupIndex].UnlockID))
                    {
                        currentProfile.UnlockWheel(j, true);
                        return "WheelsUnlocked";
                    }
                }
                break;
        }
        return string.Empty;
    }
}
