/*
 * Holds one scoring message: its text, type, optional points and display effect, plus a shown time
 * that callers read and update.
 */
using System;

public class SkateboardScoringMessage
{
	public enum eMessageEffect
	{
		none,
		pop_and_shake,
		shake,
		pop,
		popoff,
		pan_down_and_fade
	}

	public enum eMessageType
	{
		none = -1,
		
		taskfail,
		tasksuccess,

		/// <summary>
		/// Numbering restarts here, so taskfail shares 0 with levelCompleted and tasksuccess shares
		/// 1 with waiting_for_opponent, and qty ends up as 15.
		/// </summary>
		levelCompleted = 0,
		waiting_for_opponent,
		timeup,
		achievement,
		trick_completed,
		objective,
		objective2,		
		pickup,
		allpickups,
		unlock,
		points_lost,
		balance_lost,
		balance,
		special_trick,
		missed_shot,

		qty
	};

	public enum eMessageTypeBit
	{
		none = -1,
		
		taskfail = (1 << 0),		
		tasksuccess = (1 << 1),

		/// <summary>
		/// Bit values restart the same way. Every named member except none and qty is 1 shifted by
		/// the eMessageType value of the same name.
		/// </summary>
		levelCompleted = (1 << 0),
		waiting_for_opponent = (1 << 1),
		timeup = (1 << 2),
		achievement = (1 << 3),
		trick_completed = (1 << 4),
		objective = (1 << 5),
		objective2 = (1 << 6),
		pickup = (1 << 7),
		allpickups = (1 << 8),
		unlock = (1 << 9),
		points_lost = (1 << 10),
		balance_lost = (1 << 11),
		balance = (1 << 12),
		special_trick = (1 << 13),

		qty = (1 << 13) + 1
	};		

	private float m_shownTime = 0;

	public SkateboardScoringMessage( string message, eMessageType type, long points=0, eMessageEffect effect=eMessageEffect.pop_and_shake )
	{
		m_message = message;
		m_type = type;
		m_points = points;
		m_effect = effect;
	}

	public string Message
	{
		get{ return m_message; }
	}

	public eMessageType Type
	{
		get{ return m_type; }
	}

	public eMessageTypeBit TypeBit
	{
		// Shifts 1 by the type's number. For example, trick_completed, which is 4, gives 16,
		// matching eMessageTypeBit.trick_completed, while missed_shot, which is 14, gives 16384,
		// which has no named bit.
		get{ return (eMessageTypeBit)(1 << (int)m_type); }
	}

	public float ShownTime
	{
		get{ return m_shownTime; }
		set{ m_shownTime = value; }
	}

	public long Points
	{
		get{ return m_points; }
	}

	public eMessageEffect Effect
	{
		get{ return m_effect; }
	}

	private string m_message = string.Empty;
	private eMessageType m_type = eMessageType.none;
	private long m_points;
	private eMessageEffect m_effect;
	private int m_lapsLeft;
	private int m_totalLaps;

}
