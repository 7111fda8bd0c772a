using UnityEngine;
using ObleRex.Shooter.SinglePlayer.Characters.FirstPerson;

namespace ObleRex.Shooter.SinglePlayer.Weapons.AnimationStatesBehaviours
{
/// <summary>
/// Each exit of this state reports one round loaded, through OnEndGetOneAmmo.
/// </summary>
public class StateReload_Continue : StateMachineBehaviour {
	//OnStateExit is called before OnStateExit is called on any state inside this state
	public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
		animator.GetComponentInParent<Player>().OnEndGetOneAmmo();
	}
}

}
