using UnityEngine;

namespace ForestHunt
{
	/// <summary>
	/// The warden's round: interval seconds after a check ends, the next check starts.
	/// </summary>
	public class EgerMoving : MonoBehaviour
	{
		public CheckLicenseScript checkLicenseScript;
		public float interval = 120;
		private float lastTime;
		private bool isWaiting;

		public void Reactivation()
		{
			lastTime = 0;
			isWaiting = true;
		}

		void Update()
		{
			if (!isWaiting)
			{
				return;
			}
			lastTime += Time.deltaTime;
			if (lastTime >= interval)
			{
				isWaiting = false;
				checkLicenseScript.enabled = true;
			}
		}
	}
}
