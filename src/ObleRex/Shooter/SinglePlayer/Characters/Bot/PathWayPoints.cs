using UnityEngine;
using Random = UnityEngine.Random;

namespace ObleRex.Shooter.SinglePlayer.Characters.Bot
{
	/// <summary>
	/// The path an animal walks: the child transforms of this object. Each point handed out is set
	/// on the ground plus the asked height.
	/// </summary>
	public class PathWayPoints : MonoBehaviour
	{
		public Transform[] points;
		public LayerMask groundLayerMask = -1;

		public void CalculatePoint()
		{
			points = new Transform[transform.childCount];
			for (int i = 0; i < points.Length; i++)
			{
				points[i] = transform.GetChild(i);
			}
		}

		private Transform[] Points
		{
			get
			{
				if (points == null || points.Length == 0)
				{
					CalculatePoint();
				}
				return points;
			}
		}

		public Transform GetNearPoint(Vector3 position, float height)
		{
			Transform near = null;
			float nearDistance = float.MaxValue;
			foreach (Transform point in Points)
			{
				float distance = Vector3.Distance(position, point.position);
				if (distance < nearDistance)
				{
					nearDistance = distance;
					near = point;
				}
			}
			return OnGround(near, height);
		}

		public Transform GetNextPoint(Transform point, float height)
		{
			int index = System.Array.IndexOf(Points, point);
			return OnGround(Points[(index + 1) % Points.Length], height);
		}

		public Transform GetRandomPoint(float height)
		{
			return OnGround(Points[Random.Range(0, Points.Length)], height);
		}

		private Transform OnGround(Transform point, float height)
		{
			point.position = RayCastUpToDown(point.position, height);
			return point;
		}

		/// <summary>
		/// The ground under the position raised by offset, or the position unchanged with no ground.
		/// </summary>
		public Vector3 RayCastUpToDown(Vector3 position, float offset)
		{
			Vector3 pointUp = position;
			pointUp.y = 1000;
			RaycastHit hit;
			if (Physics.Raycast(new Ray(pointUp, Vector3.down), out hit, 3000f, groundLayerMask.value))
			{
				position = hit.point;
				position.y += offset;
			}
			return position;
		}
	}
}
