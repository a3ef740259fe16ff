/*
 * Base types for states, with a start hook that takes an optional argument object, a per-frame
 * update and a finish hook.
 */
using UnityEngine;

namespace StateMachine
{
	public abstract class StartParameter
	{
	}

	public abstract class State
	{
		public abstract void Start(StartParameter parameter);
		public abstract void Update();
		public abstract void Finish();
	}
}
