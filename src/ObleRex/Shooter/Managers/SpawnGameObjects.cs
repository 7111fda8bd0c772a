/*
 * Pool that spawns one object at its own transform at start. Then, every time seconds, it spawns
 * one more while fewer than maxGos objects are active.
 */
using UnityEngine;
using Object = UnityEngine.Object;

namespace ObleRex.Shooter.Managers
{
	public class SpawnGameObjects : PoolGameObjects
	{
		public Transform parent;
		protected float lastTime;

		// Spawn more when timeout
		public float time = 4;
		public int maxGos = 10;

		// Start is called before the first frame update
		private void Start()
		{
			CreateOneFromGenerator();
		}

		private void Update()
		{
			lastTime += Time.deltaTime;
			if (lastTime >= time)
			{
				lastTime = 0;
				// Only active objects count, so a deactivated one frees a slot and is reused.
				if (GetActiveObjects() < maxGos)
				{
					CreateOneFromGenerator();
				}
			}
		}

		public virtual void CreateOneFromGenerator()
		{
			GetObject(transform.position, transform.rotation, true ,parent);
		}
	}
}
