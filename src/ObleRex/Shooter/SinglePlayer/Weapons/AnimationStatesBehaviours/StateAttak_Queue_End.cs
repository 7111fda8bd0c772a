using UnityEngine;
using ObleRex.Shooter.SinglePlayer.Characters.FirstPerson;

namespace ObleRex.Shooter.SinglePlayer.Weapons.AnimationStatesBehaviours
{
/// <summary>
/// Only the exit of the last queued state ends the first attack on the Player.
/// </summary>
public class StateAttak_Queue_End : StateMachineBehaviour {
	//OnStateExit is called before OnStateExit is called on any state inside this state
	public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
		animator.GetComponentInParent<Player>().OnEndAttack1();
	}
}

}
