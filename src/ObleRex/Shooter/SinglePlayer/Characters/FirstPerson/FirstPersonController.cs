using UnityEngine;

namespace ObleRex.Shooter.SinglePlayer.Characters.FirstPerson
{
/// <summary>
/// Moves the hunter along the input axes, relative to where it faces, at Speed.
/// </summary>
public class FirstPersonController : MonoBehaviour {
	public float Speed = 1;
	public float AnimSpeed = 1;
	public Animator animator;

	void Update() {
		Vector3 move = transform.forward * Input.GetAxis("Vertical") + transform.right * Input.GetAxis("Horizontal");
		move.y = 0;
		transform.position += move * Speed * Time.deltaTime;
		if (animator) {
			animator.speed = AnimSpeed;
		}
	}
}
}
