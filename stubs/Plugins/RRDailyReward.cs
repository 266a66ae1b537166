// Stand-in for the maker's daily reward service: one reward a calendar day, counted by consecutive days, kept by date in PlayerPrefs.
using System;
using System.Globalization;
using UnityEngine;

namespace RRPlugin
{
	/// <summary>
	/// The service counts from the day it is first asked (that day gives nothing); from the next day
	/// on, one reward is available each calendar day until it is consumed. The rewards of consecutive
	/// days make a run; a day missed starts the run again.
	/// </summary>
	public class RRDailyReward
	{
		/// <summary>eRESULT_NOT_AVAILABLE comes first: the callers start from default(eConsumeResult) and pay only on eRESULT_OK.</summary>
		public enum eConsumeResult
		{
			eRESULT_NOT_AVAILABLE,
			eRESULT_OK
		}

		private const string KEY_INITIAL_DATE = "RRDailyReward_InitialDate";
		private const string KEY_LAST_DATE = "RRDailyReward_LastDate";
		private const string KEY_CONSUMED = "RRDailyReward_Consumed";
		private const string DATE_FORMAT = "yyyy-MM-dd";

		public bool HasInitialDate()
		{
			return PlayerPrefs.HasKey(KEY_INITIAL_DATE);
		}

		/// <summary>True when a day has begun since the date of the last consume (or the initial date).</summary>
		public bool IsRewardAvailable()
		{
			RecordInitialDate();
			return DateTime.Today > ReadDate(KEY_LAST_DATE);
		}

		/// <summary>aConsumedRewards: how many rewards of the run were consumed before this one (0 for the first, and again after a missed day), which the caller uses as an index into its reward table.</summary>
		public eConsumeResult ConsumeReward(out int aConsumedRewards)
		{
			RecordInitialDate();
			aConsumedRewards = PlayerPrefs.GetInt(KEY_CONSUMED, 0);
			if (!IsRewardAvailable())
			{
				return eConsumeResult.eRESULT_NOT_AVAILABLE;
			}

			if (DateTime.Today > ReadDate(KEY_LAST_DATE).AddDays(1))
			{
				aConsumedRewards = 0;
			}
			PlayerPrefs.SetString(KEY_LAST_DATE, DateTime.Today.ToString(DATE_FORMAT, CultureInfo.InvariantCulture));
			PlayerPrefs.SetInt(KEY_CONSUMED, aConsumedRewards + 1);
			PlayerPrefs.Save();
			return eConsumeResult.eRESULT_OK;
		}

		/// <summary>For tests only: as if aDays days had passed, the stored dates move back by that much. Nothing in the game calls this.</summary>
		public void PassDaysForTest(int aDays)
		{
			RecordInitialDate();
			PlayerPrefs.SetString(KEY_INITIAL_DATE, ReadDate(KEY_INITIAL_DATE).AddDays(-aDays).ToString(DATE_FORMAT, CultureInfo.InvariantCulture));
			PlayerPrefs.SetString(KEY_LAST_DATE, ReadDate(KEY_LAST_DATE).AddDays(-aDays).ToString(DATE_FORMAT, CultureInfo.InvariantCulture));
			PlayerPrefs.Save();
		}

		/// <summary>The first use records today as the initial date, with no reward consumed.</summary>
		private void RecordInitialDate()
		{
			if (!HasInitialDate())
			{
				string today = DateTime.Today.ToString(DATE_FORMAT, CultureInfo.InvariantCulture);
				PlayerPrefs.SetString(KEY_INITIAL_DATE, today);
				PlayerPrefs.SetString(KEY_LAST_DATE, today);
				PlayerPrefs.SetInt(KEY_CONSUMED, 0);
				PlayerPrefs.Save();
			}
		}

		private static DateTime ReadDate(string aKey)
		{
			return DateTime.ParseExact(PlayerPrefs.GetString(aKey), DATE_FORMAT, CultureInfo.InvariantCulture);
		}
	}
}
