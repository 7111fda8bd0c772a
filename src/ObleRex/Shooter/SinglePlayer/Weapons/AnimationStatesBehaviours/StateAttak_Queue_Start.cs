using UnityEngine;
using ObleRex.Shooter.SinglePlayer.Characters.FirstPerson;

namespace ObleRex.Shooter.SinglePlayer.Weapons.AnimationStatesBehaviours
{
/// <summary>
/// Entering the opening queued state begins the first attack on the Player.
/// </summary>
public class StateAttak_Queue_Start : StateMachineBehaviour {

	//OnStateEnter is called before OnStateEnter is called on any state inside this state
	public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
		animator.GetComponentInParent<Player>().OnBeginAttack1();
	}
}

}
