using UnityEngine;
using System.Collections.Generic;
using System;

namespace RRPlugin.MiraTec
{
/*
 *  This should really only be used for main classes, or for smaller encapsulated statemachines that don't need night level serialisation support
 */
	public class RRStateMachine<E> where E : struct, IConvertible
	{
		Dictionary<E,RRState> m_states = new Dictionary<E, RRState>();
		E m_currentState;
		int m_setStateCount = 0;
		float m_stateInitTime = 0;
		
		public RRStateMachine()
		{
		}
		
		public E State
		{
			get{ return m_currentState; } 
		}
		
		/// <summary>
		/// Null until SetState has run once; afterwards it throws if the current key was never
		/// added.
		/// </summary>
		public RRState CurrentState
		{
			get
			{ 
				if( m_setStateCount == 0 )
				{
					return null;
				}
				else
				{
					return m_states[m_currentState] ;
				}
			}
		}
		
		public float StateInitTime
		{
			get{ return m_stateInitTime;}
		}
		
		public float StateActiveTime
		{
			// Unscaled time, so the active time keeps counting while the game is paused or slowed.
			get{ return UnityEngine.Time.unscaledTime - StateInitTime;}
		}
		
		public void AddState( E aKey , RRState aState )
		{	
			m_states[ aKey ] = aState;
		}
		
		public void SetState( E aKey )
		{
			// The first call has no previous state to finalize, so it checks instead that every
			// enum value has a state registered.
			if( m_setStateCount > 0  )
			{
				if( CurrentState.FinalizeMethod != null )
				{
					CurrentState.FinalizeMethod();
				}
			}
			else
			{
                // iterate over all RRStateMachine states - should be at least 1, else name the missing state in the console
				foreach( var state in Enum.GetValues(typeof(E) ))
				{
					if( !m_states.ContainsKey( (E)state ) )
					{
						UnityEngine.Debug.LogError( "Missing RRState for RRStateMachine state:"+ state.ToString() );
					}
				}
			}
			
			// The count and start time must change before the key, so CurrentState and
			// StateActiveTime already see the new state when InitMethod runs.
			m_setStateCount++;
			m_stateInitTime = UnityEngine.Time.unscaledTime;
			m_currentState = aKey;

			if( CurrentState.InitMethod != null )
			{
				CurrentState.InitMethod();
			}
		}
		
		public void UpdateState()
		{
			if( m_setStateCount > 0 )
			{
				if( CurrentState.UpdateMethod != null  )
				{
					CurrentState.UpdateMethod();
				}
			}
		}
	}
}
