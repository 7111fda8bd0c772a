using UnityEngine;
using ObleRex.Shooter.SinglePlayer.Characters.FirstPerson;

namespace ObleRex.Shooter.SinglePlayer.Weapons.AnimationStatesBehaviours
{
public class StateShow : StateMachineBehaviour {
	//OnStateEnter is called before OnStateEnter is called on any state inside this state
	public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
		// Unlike the other states, a missing Player is skipped here rather than throwing.
		Player o = animator.GetComponentInParent<Player>();
		if (o) { o.OnBeginShow(); }
	}

	//OnStateExit is called before OnStateExit is called on any state inside this state
	public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
		Player o = animator.GetComponentInParent<Player>();
		if (o) { o.OnEndShow(); }
	}
}

}
