using UnityEngine;
using ObleRex.Shooter.SinglePlayer.Characters.FirstPerson;

namespace ObleRex.Shooter.SinglePlayer.Weapons.AnimationStatesBehaviours
{
/// <summary>
/// Entering this state restarts the first attack on the Player, so each queued shot reports its own
/// begin.
/// </summary>
public class StateAttak_Queue_Continue : StateMachineBehaviour {
	//OnStateEnter is called before OnStateEnter is called on any state inside this state
	public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
		animator.GetComponentInParent<Player>().OnBeginAttack1();
	}
}

}
