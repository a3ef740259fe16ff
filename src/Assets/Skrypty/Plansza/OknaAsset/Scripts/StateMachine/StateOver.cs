/*
 * Game-over state whose start, update and finish hooks all do nothing.
 */
using UnityEngine;

namespace StateMachine
{
	public class StateOver : State
	{
		public override void Start(StartParameter parameter)
		{
		}
		
		public override void Update()
		{
		}
		
		public override void Finish()
		{
		}
	}
}
