/*
 * Builds the '#'-delimited request strings for score and ranking requests. Each public method
 * fixes a request type and target, fills unused fields with zero or empty placeholders, and passes
 * everything to the private formatter. The formatter joins thirteen fields in a fixed order and
 * adds a date stamp and a hash token.
 */
using UnityEngine;
using System;

public class SCORE
{
	private static string FormatScore(
            string name,
            string trackId,
            long submitScore,
            long comboScore,
            long careerScore,
            string charName,
            eServerResuestType type,
			eServerResuestFor reqfor)
	{
		string uuid = GameUtil.GetUUID();
		string deviceModel = SystemInfo.deviceModel;
		string cleanName = name;
		// The token hashes the name exactly as passed in, before '#' is stripped below, joined
		// with the device UUID and a fixed suffix. Moving the strip above this line would change
		// the token for any name containing '#'.
		string token = Encription.Md5Sum(cleanName + uuid + "SCORE_TOKEN_SALT");
		DateTime now = DateTime.Now;
		
		
		string strReqfor =	reqfor.ToString();
		string strType = 	type.ToString();
		string strPhone = "phone";
		
		// Stripping '#' keeps the name from adding extra fields to the delimited result.
		cleanName = cleanName.Replace("#",string.Empty);		
		
		string result;
		// Field order is uuid, device model, name, track id, submit, combo and career scores,
		// request target, request type, the fixed phone tag, token, short date and character name.
		result	= uuid	+ "#"
				+ deviceModel + "#"
				+ cleanName + "#"
				+ trackId + "#"
				+ submitScore + "#"
				+ comboScore + "#"
				+ careerScore + "#"
				+ strReqfor + "#"
				+ strType + "#"
				+ strPhone + "#"
				+ token + "#"
				+ now.ToShortDateString() + "#"
				+ charName;
		
		return result;
	}
	
	public static string FormattedPostDataForTrack(
            string name,
			string trackId,
			long submitScore,
            long comboScore,
            long careerScore,
            string charName)
	{
       return FormatScore(name,
            trackId,
            submitScore,
            comboScore,
            careerScore,
            charName,
            eServerResuestType.postdata,
            eServerResuestFor.score);
	}
	
	public static string FormattedGetDataForTrack(string name, string trackId)
	{
		return FormatScore(name,
            trackId,
            0,
            0,
            0,
            string.Empty,
            eServerResuestType.getdata,
			eServerResuestFor.score);
	}

    /// <summary>
    /// Career and combo lookups have no track, so they send "0" as the track id.
    /// </summary>
    public static string FormattedGetDataForCareer(string name)
    {
        return FormatScore(name,
            "0",
            0,
            0,
            0,
            string.Empty,
            eServerResuestType.getdata,
            eServerResuestFor.career);
    }

    public static string FormattedGetDataForCombo(string name)
    {
        return FormatScore(name,
            "0",
            0,
            0,
            0,
            string.Empty,
            eServerResuestType.getdata,
            eServerResuestFor.combo);
    }
}
