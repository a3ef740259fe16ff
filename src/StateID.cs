/*
 * Identifiers for the intro, gameplay and game-over states.
 */
using UnityEngine;

namespace StateMachine
{
	public enum StateID
	{
		INTRO,
		GAMEPLAY,
		OVER
	}
}
