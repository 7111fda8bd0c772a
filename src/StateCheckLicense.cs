/*
 * When the animator leaves this state, it notifies the animator's CheckLicenseScript.
 */
using UnityEngine;

public class StateCheckLicense : StateMachineBehaviour {

	public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
		animator.GetComponent<CheckLicenseScript>().OnEndStateCheckLicense();
	}
}
