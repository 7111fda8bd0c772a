using UnityEngine;
using ObleRex.Shooter.SinglePlayer.Characters.Bot;

/// <summary>
/// Prefers AIBotPathMovingEscape; otherwise the birds version must exist or this throws.
/// </summary>
public class Alertness : StateMachineBehaviour {
	// OnStateExit is called before OnStateExit is called on any state inside this state
	override public void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
		if(animator.GetComponentInParent<AIBotPathMovingEscape>() != null)
		{
			animator.GetComponentInParent<AIBotPathMovingEscape>().OnStateEnd_Alerness();
		}
		else
		{
			animator.GetComponentInParent<AIBotPathMovingEscapeForBirds>().OnStateEnd_Alerness();
		}
	}
}
