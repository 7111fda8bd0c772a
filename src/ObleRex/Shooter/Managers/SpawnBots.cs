/*
 * Spawns pooled bots on a timer. Each spawn either samples a spawner point near the person
 * transform, retrying while the point lies in a zero zone, or uses this object's own transform.
 */
using System;
using ObleRex.Shooter.SinglePlayer.Characters.Bot;
using UnityEngine;
using Random = UnityEngine.Random;

namespace ObleRex.Shooter.Managers
{
	public class SpawnBots : SpawnGameObjects
	{
		/// <summary>
		///     Object, to check when the object within a certain radius - then produce respawn objects
		/// </summary>
		public ZeroZones zeroZones;

		public bool useArraySpawnerPositions;
		public SpawnPoint arraySpawnerPositions;
		public Transform personTransform;
		public float maxDistanceFromPlayer = 50.0f;
		private int countRandomize;

		// Start is called before the first frame update
		private void Start()
		{
			// Integer Range(1, 5) gives 1 to 4, so with time at 4 the first spawn comes 0 to 3
			// seconds in.
			lastTime = Random.Range(1, 5);
		}

		private void Update()
		{
			lastTime += Time.deltaTime;
			if (lastTime >= time)
			{
				lastTime = 0;
				if (GetActiveObjects() < maxGos)
				{
					CreateOneFromGenerator();
				}
			}
		}

		public  override void CreateOneFromGenerator()
		{
			if (useArraySpawnerPositions)
			{
				while (true)
				{
					var findTransform = arraySpawnerPositions.RayCastUpToDown(personTransform);
					if (findTransform == null)
					{
						return;
					}
					// Each rejected point counts one try. After 2000 rejections in a row the
					// counter resets and nothing spawns this round.
					if (zeroZones != null && zeroZones.IsZeroZones(findTransform))
					{
						countRandomize++;
						if (countRandomize < 2000)
						{
							continue;
						}
						countRandomize = 0;
						return;
					}
					countRandomize = 0;
					// Output
					GetObject(findTransform.position, findTransform.rotation, true ,parent);
					break;
				}


			}
			else
			{
				if (zeroZones != null && zeroZones.IsZeroZones(transform))
				{
					return;
				}

				GetObject(transform.position, transform.rotation, true,parent);
			}
		}
	}
}
