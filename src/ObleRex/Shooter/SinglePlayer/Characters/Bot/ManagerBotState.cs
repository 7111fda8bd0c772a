using UnityEngine;

namespace ObleRex.Shooter.SinglePlayer.Characters.Bot
{
	/// <summary>
	/// The animal's pace: the agent's speed for each state, and the state told to the animator.
	/// </summary>
	public class ManagerBotState : MonoBehaviour
	{
		public enum State
		{
			Idle,
			Walk,
			Run
		}

		public State state;
		public float speedWalk = 1.5f;
		public float speedRun = 6;
		public string parameterState = "State";

		public void SetState(State newState)
		{
			state = newState;
			GetComponent<NavMeshAgent>().speed = newState == State.Run ? speedRun : newState == State.Walk ? speedWalk : 0;
			Animator animator = GetComponentInChildren<Animator>();
			if (animator)
			{
				animator.SetInteger(parameterState, (int)newState);
			}
		}
	}
}
