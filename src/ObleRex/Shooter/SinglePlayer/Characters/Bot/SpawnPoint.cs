/*
 * Treats this object's children as candidate spawn points and hands one to a caller. One method
 * drops a random child onto the surface below it with a downward raycast. The other prefers
 * children within a horizontal radius of a given transform and otherwise falls back to all
 * children. The child list is gathered once and shared by both methods.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;
using Random = UnityEngine.Random;

namespace ObleRex.Shooter.SinglePlayer.Characters.Bot
{
	public class SpawnPoint : MonoBehaviour
	{
		public float rayDistance = 1000;
		public bool hitCollision;
		public LayerMask wallsLayerMask;
		private List<Data> listData = new List<Data>();
		private List<Transform> listTransform = new List<Transform>();

		/// <summary>
		/// Каждая из всех точек этого игрового объекта
		/// </summary>
		private Transform[] trGos;

		public Collider floor;


		private void Start()
		{
			// Both lookup methods may call Start before Unity does, so the child cache is built
			// only once.
			if (trGos != null)
			{
				return;
			}

			int count = transform.childCount;
			trGos = new Transform[count];
			for (int i = 0; i < count; i++)
			{
				trGos[i] = transform.GetChild(i);
			}
		}

        public Transform RayCastUpToDown(Transform fromTransform)
        {
            if(trGos==null)
                Start();

            listTransform.Clear();

            // The ray runs from y 1000 toward y -1000 at the child's x and z, and the length of
            // 3000 covers that 2000-unit span.
            Transform trPoint = trGos[Random.Range(0, trGos.Length)];
            Vector3 pointUp = trPoint.position;
            pointUp.y = 1000;
            Vector3 pointDown = trPoint.position;
            pointDown.y = -1000;

            Ray ray = new Ray(pointUp, pointDown - pointUp);

            RaycastHit hit;
            if (Physics.Raycast(ray, out hit, 3000f, wallsLayerMask.value))
            {
                Vector3 pos = hit.point;
                // On a hit in wallsLayerMask, the child itself moves to one unit above the
                // surface; without a hit it keeps its old position.
                pos.y = pos.y + 1f;
                trPoint.position = pos;
            }

            return trPoint;

        }


		public Transform GetNearestPosition(Transform fromTransform, float maxDistanceFromPlayer)
		{
			if (trGos == null)
				Start();

			listTransform.Clear();

			Vector3 posFromTransform = fromTransform.position;

			foreach (Transform point in trGos)
			{
				Vector3 posWayPoint = point.position;
				// Flattening y makes the test horizontal: from (0, 0, 0), a point at (3, 50, 4) is
				// 5 away.
				posWayPoint.y = posFromTransform.y;
				float dis = Vector3.Distance(posFromTransform, posWayPoint);
				if (dis <= maxDistanceFromPlayer)
				{
					listTransform.Add(point);
				}
			}


			if (listTransform.Count > 0)
			{
				return listTransform[Random.Range(0, listTransform.Count)];
			}
			else
			{
				// No point is in range here, so the distances are full 3D and a random entry of
				// the sorted array is returned.
				listData.Clear();

				foreach (var point in trGos)
				{
					float dis = Vector3.Distance(posFromTransform, point.position);
					Data data = new Data();
					data.transformWayPoint = point;
					data.distance = dis;
					listData.Add(data);
				}


				Data[] data1 = listData.ToArray();
				BubbleSort(data1);
				int index = Random.Range(0, data1.Length);
				return data1[index].transformWayPoint;
			}

		}

		struct Data
		{
			public Transform transformWayPoint;
			public float distance;

		}

		void BubbleSort(Data[] data)
		{
			for (int i = 0; i < data.Length - 1; i++)
			{
				for (int j = i + 1; j < data.Length; j++)
				{
					// Sorts by distance in descending order, farthest first.
					if (data[j].distance > data[i].distance)
					{
						Data d = data[i];
						data[i] = data[j];
						data[j] = d;
					}
				}
			}
		}
	}
}
