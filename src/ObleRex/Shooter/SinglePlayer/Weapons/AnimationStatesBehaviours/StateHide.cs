using UnityEngine;
using ObleRex.Shooter.SinglePlayer.Characters.FirstPerson;

namespace ObleRex.Shooter.SinglePlayer.Weapons.AnimationStatesBehaviours
{
/// <summary>
/// Reports weapon hide start and end to the parent Player; no null check, so a Player must exist
/// above the animator.
/// </summary>
public class StateHide : StateMachineBehaviour {
	//OnStateEnter is called before OnStateEnter is called on any state inside this state
	public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
		animator.GetComponentInParent<Player>().OnBeginHide();
	}

	//OnStateExit is called before OnStateExit is called on any state inside this state
	public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
		animator.GetComponentInParent<Player>().OnEndHide();
	}
}

}
