/*
 * Each frame, places pointA past the target along the line from this object, and sets pointB and
 * pointC m2 units to either side of it. Debug rays are drawn to all three points.
 */
using UnityEngine;

public class TestDirection : MonoBehaviour {
	public Transform target;
	public Color colorRay;
	public Color colorRay2;
	public Color colorRay3;
	public Transform pointA;
	public Transform pointB;
	public Transform pointC;

	public float directionLenght = 10f;

	public float m1 = 3f, m2 = 5f, m3 = 5f;
	/// <summary>
	/// Обновление.
	/// </summary>
	void Update () {
		Vector3 dir = target.position - transform.position;
		float length = Vector3.Distance(target.position, transform.position);
		// Example: with the target 6 units away and m1 at 3, aLength is 6 + 2 = 8, so pointA lies
		// 8 units beyond the target.
		float aLength = length+length/m1;

		//Направление ab.
		Ray rayAB = new Ray(target.position, dir);
		Vector3 pointA = rayAB.GetPoint(aLength);
		this.pointA.position = pointA;

		//Направление ac.
		Vector3 dirA = Vector3.Cross(dir, transform.up);
		dirA.y *= m3;
		Ray rayAC = new Ray (pointA, dirA);
		this.pointB.position = rayAC.GetPoint (m2);

		//Направление ad.
		Vector3 dirB = - Vector3.Cross(dir, transform.up);
		Ray rayAD = new Ray (pointA, dirB);
		this.pointC.position = rayAD.GetPoint (m2);

		Debug.DrawRay (rayAB.origin, rayAB.direction * aLength, colorRay);

		Debug.DrawRay (rayAC.origin, rayAC.direction * m2, colorRay2);
		Debug.DrawRay (rayAD.origin, rayAD.direction * m2, colorRay3);
	}
}
