/*
 * Singleton state machine. Awake registers one instance per state ID, the first Update enters the
 * start state chosen in the inspector, and later Updates forward to the active state. ChangeState
 * finishes the old state before starting the new one.
 */
using UnityEngine;
using System.Collections.Generic;

namespace StateMachine
{
	public class StateControl : MonoBehaviourSingleton<StateControl>
	{
		public StateID startStateID;
		private StateID m_stateID;
		private State m_state;
		private Dictionary<StateID, State> m_states;

		private bool m_started;

		private void Awake()
		{
			m_states = new Dictionary<StateID, State>();
			AddState(StateID.INTRO, new StateIntro());
			AddState(StateID.GAMEPLAY, new StateGameplay());
			AddState(StateID.OVER, new StateOver());
		}

		private void AddState(StateID id, State state)
		{
			m_states.Add(id, state);
		}

		private void Update()
		{
			if(!m_started)
			{
				ChangeState(startStateID);
				m_started = true;
			}

			if(m_state != null)
			{
				m_state.Update();
			}
		}

		public void ChangeState(StateID newStateID, StartParameter parameter = null)
		{
			State newState;
			// Re-entering the current ID is ignored unless no state is active yet, and unknown IDs
			// change nothing. Because m_stateID defaults to INTRO, the null check is what lets the
			// first switch to INTRO go through.
			if((newStateID != m_stateID || m_state == null) &&
			   m_states.TryGetValue(newStateID, out newState)
			  )
			{
				m_stateID = newStateID;
				if(m_state != null)
				{
					m_state.Finish();
				}
				m_state = newState;
				m_state.Start(parameter);
			}
		}
	}
}
