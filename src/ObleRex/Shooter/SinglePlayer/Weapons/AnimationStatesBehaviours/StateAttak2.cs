using UnityEngine;
using ObleRex.Shooter.SinglePlayer.Characters.FirstPerson;

namespace ObleRex.Shooter.SinglePlayer.Weapons.AnimationStatesBehaviours
{
/// <summary>
/// Forwards the second attack state's start and end to the Player found on this animator or above
/// it; a missing Player throws here.
/// </summary>
public class StateAttak2 : StateMachineBehaviour {
	//OnStateEnter is called before OnStateEnter is called on any state inside this state
	public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
		animator.GetComponentInParent<Player>().OnBeginAttack2();
	}

	//OnStateExit is called before OnStateExit is called on any state inside this state
	public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
		animator.GetComponentInParent<Player>().OnEndAttack2();
	}
}

}
