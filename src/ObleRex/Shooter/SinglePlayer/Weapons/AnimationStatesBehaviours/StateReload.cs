using UnityEngine;
using ObleRex.Shooter.SinglePlayer.Characters.FirstPerson;

namespace ObleRex.Shooter.SinglePlayer.Weapons.AnimationStatesBehaviours
{
/// <summary>
/// Reports a whole reload's start and end to the parent Player; a Player must exist above the
/// animator.
/// </summary>
public class StateReload : StateMachineBehaviour {
	//OnStateEnter is called before OnStateEnter is called on any state inside this state
	public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
		animator.GetComponentInParent<Player>().OnBeginReload();
	}

	//OnStateExit is called before OnStateExit is called on any state inside this state
	public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
		animator.GetComponentInParent<Player>().OnEndReload();
	}

}

}
