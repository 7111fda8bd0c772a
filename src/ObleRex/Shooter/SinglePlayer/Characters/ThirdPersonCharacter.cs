using UnityEngine;

namespace ObleRex.Shooter.SinglePlayer.Characters
{
	/// <summary>
	/// Drives the animal's animator from its move; the NavMeshAgent moves the body.
	/// </summary>
	public class ThirdPersonCharacter : MonoBehaviour
	{
		public string parameterForward = "Forward";

		public void Move(Vector3 move, bool crouch, bool jump)
		{
			Animator animator = GetComponentInChildren<Animator>();
			if (animator)
			{
				animator.SetFloat(parameterForward, move.magnitude);
			}
		}
	}
}
