/*
 * Runs the licence-check animation each time the component is enabled. Animator events show and
 * hide the ticket object. The final event disables this component, then notifies gameBehavior and
 * egerMoving.
 */
using UnityEngine;
using ForestHunt;

public class CheckLicenseScript : MonoBehaviour {
	public Animator animatorEger;
	public GameBehavior gameBehavior;
	public EgerMoving egerMoving;

	public GameObject giTicket;

	public string stateGameOverAnimation = "licenseCheck";

	void OnEnable()
	{
		animatorEger.SetTrigger(stateGameOverAnimation);
	}

	///EVENT frm animator
	public void OnShowTicket()
	{
		giTicket.SetActive(true);
	}

	//////EVENT frm animator
	public void OnHideTicket()
	{
		giTicket.SetActive(false);
	}

	///EVENT frm animator
	public void OnEndStateCheckLicense()
	{
		// Disabling first lets a later re-enable fire the trigger again.
		enabled=false;
		gameBehavior.OnEndAnimationEger();
		egerMoving.Reactivation();
	}
}
