/*
 * Each time this component is enabled, it activates goParticle and disables itself again.
 */
using UnityEngine;

public class ParticleTargetUI : MonoBehaviour {

	public GameObject goParticle;
	private void OnEnable(){
		goParticle.SetActive(true);
		enabled = false;
	}
}
