using UnityEngine;

namespace ObleRex.Shooter.SinglePlayer.Weapons.Effects
{
/// <summary>
/// The visible bullet: flies to endPoint, then turns its pooled parent off so the pool reuses it.
/// </summary>
public class AmmoFly : MonoBehaviour {
	public float speed = 100;
	[HideInInspector]
	public Vector3 endPoint;
	[HideInInspector]
	public Vector3 eulerAngles;

	void Update() {
		transform.eulerAngles = eulerAngles;
		transform.position = Vector3.MoveTowards(transform.position, endPoint, speed * Time.deltaTime);
		if (transform.position == endPoint) {
			transform.parent.gameObject.SetActive(false);
		}
	}
}
}
