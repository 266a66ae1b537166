/*
 * Runs the daily-reward popups on top of the plugin's DailyReward service and the current player
 * profile. TryShowDailyRewardPopup first makes sure the service has an initial date, then shows
 * the reward-available popup and sets a profile flag so it is not repeated. TryConsumeReward
 * consumes an available reward and clears that flag. It then picks an EXP amount from the gameplay
 * database by the consumed count, shows the consumed popup and returns the amount. Both popups
 * pass targetMono and targetDone on to PopUpController.
 */
using UnityEngine;
using System;

public static class SkateboardDailyReward {
    public static bool TryShowDailyRewardPopup(MonoBehaviour targetMono, string targetDone)
    {
        // this guarantees that the initial date is added
        if( ! RRPlugin.RRPlugins.GetInstance().DailyReward.HasInitialDate() )
        {
            // let parameterless constructor to create initial date; some defaults are configured to prevent negotiator_query_no_date action
            int dummyPoints;
            // Neither the result nor the out value is read afterwards.
            RRPlugin.RRDailyReward.eConsumeResult _dummyResponse = RRPlugin.RRPlugins.GetInstance().DailyReward.ConsumeReward(out dummyPoints);
        }

        if (CanShowRewardAvailablePopup())
        {
            ShowDailyRewardAvailablePopup(targetMono, targetDone);
            return true;
        }
        else
        {
            return false;
        }
    }

    public static long TryConsumeReward(MonoBehaviour targetMono, string targetDone)
    {
        int rewardToDonate = 0;
        int consumedRewards = 0;
        // rewardToDonate stays 0 unless the OK branch runs with EXP amounts configured.
        RRPlugin.RRDailyReward.eConsumeResult response = default(RRPlugin.RRDailyReward.eConsumeResult);

        if( RRPlugin.RRPlugins.GetInstance().DailyReward.IsRewardAvailable() )
        {
            response = RRPlugin.RRPlugins.GetInstance().DailyReward.ConsumeReward(out consumedRewards); //<< don't delegate this call to a different method, due consumedRewards out parameter
        }

        if (response == RRPlugin.RRDailyReward.eConsumeResult.eRESULT_OK)
        {
            // reset popup availablity flag
            SkateboardPlayerProfile playerProfile = SkateboardPlayerProfileManager.Instance.GetCurrentProfile();
            // Clearing the flag lets the availability popup show again once the next reward
            // becomes available.
            playerProfile.HasShownRewardAvailablePopup = false;

            // show consumption popup IF exp quantities array is configured
            if (SkateboardGameplayDatabase.Instance.DailyRewardsEXP != null)
            {
                int maxConsumable = SkateboardGameplayDatabase.Instance.DailyRewardsEXP.Length; //<< all items
                // The consumed count selects the EXP entry, clamped to the last one: with 5
                // entries, a count of 7 reads index 4 and a count of 2 reads index 2.
                rewardToDonate = SkateboardGameplayDatabase.Instance.DailyRewardsEXP[Mathf.Min(consumedRewards, maxConsumable - 1)];
                ShowRewardConsumedPopup(rewardToDonate, targetMono, targetDone);
                

                Debug.Log("Consuming reward [" + rewardToDonate + "]EXP");
            }
            else
            {
                Debug.LogException(new Exception("You cannot consume rewards if there are no rewards points configured in the SkateboardGameDatabase asset!"));
            }
        }

        return rewardToDonate;
    }

    private static void ShowDailyRewardAvailablePopup(MonoBehaviour targetMono, string targetDone)
    {
        PopUpController.GetInstance().ShowSmallInfoPopup(Language.Get("daily_reward_available_body"), Language.Get("daily_reward_available_title"), targetMono, targetDone, false);
        SkateboardPlayerProfile playerProfile = SkateboardPlayerProfileManager.Instance.GetCurrentProfile();
        // The flag keeps CanShowRewardAvailablePopup false until TryConsumeReward clears it.
        playerProfile.HasShownRewardAvailablePopup = true;
    }

    private static void ShowRewardConsumedPopup(long consumedEXP, MonoBehaviour targetMono, string targetDone)
    {
        // The localized body is used as a format string whose first argument is the EXP amount.
        string consumeBody = string.Format(Language.Get("daily_reward_consume_body"), consumedEXP.ToString());
        PopUpController.GetInstance().ShowSmallInfoPopup(consumeBody, Language.Get("daily_reward_consume_title"), targetMono, targetDone, false);
    }

    private static bool CanShowRewardAvailablePopup()
    {
        SkateboardPlayerProfile playerProfile = SkateboardPlayerProfileManager.Instance.GetCurrentProfile();
        // All three conditions must hold; IsPopupActive keeps this popup from opening over another
        // one.
        return RRPlugin.RRPlugins.GetInstance().DailyReward.IsRewardAvailable() && 
               !playerProfile.HasShownRewardAvailablePopup && 
               !PopUpController.GetInstance().IsPopupActive();
    }


}
