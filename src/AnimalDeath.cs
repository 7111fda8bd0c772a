using UnityEngine;
using ObleRex.Shooter.SinglePlayer.Characters.Bot;

/// <summary>
/// The parent must have AIBotPathMovingEscape; birds without it throw here.
/// </summary>
public class AnimalDeath : StateMachineBehaviour {
	// OnStateEnter is called before OnStateEnter is called on any state inside this state
	override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {

		animator.GetComponentInParent<AIBotPathMovingEscape>().OnStateEnter_Death();
	}
}
