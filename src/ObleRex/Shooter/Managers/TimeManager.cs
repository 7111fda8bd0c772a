/*
 * Counts elapsed time each frame until it reaches closeTime. It then applies the action chosen by
 * typeBehavior to this object, its children or its parent, and fires the pending closeTimeEvent
 * once with the stored hit values. The timer restarts from zero, so a behaviour that leaves the
 * object and component active repeats every closeTime seconds.
 */
using ObleRex.Shooter.SinglePlayer.Characters.FirstPerson;
using UnityEngine;

namespace ObleRex.Shooter.Managers
{
	public class TimeManager : MonoBehaviour
	{
		public float closeTime = 1;
		public delegate void CloseTimeDelegate(Player hitToPlayer, int damage, bool isHeadShot);

		/// <summary>
		/// Receives hitToPlayer, damage and isHeadShot as they stand at the moment the timer
		/// expires.
		/// </summary>
		public CloseTimeDelegate closeTimeEvent;

		[HideInInspector]
		public Player hitToPlayer;
		[HideInInspector]
		public int damage;
		[HideInInspector]
		public bool isHeadShot;

		public TypeBehavior typeBehavior;

		float lastTime;



		// Use this for initialization
		void Start()
		{

		}

		// Update is called once per frame
		void Update()
		{
			lastTime += Time.deltaTime;
			if (lastTime >= closeTime)
			{
				lastTime = 0;
				switch (typeBehavior)
				{
					case TypeBehavior.Disable:
						gameObject.SetActive(false);
						break;
					case TypeBehavior.Destroy:
						Destroy(gameObject);
						break;
					case TypeBehavior.DestroyParent:
						Destroy(transform.parent.gameObject);
						break;
					case TypeBehavior.ActiveChildsAndDisableSelft:
						int count = transform.childCount;
						for (int i = 0; i < count; i++)
						{
							transform.GetChild(i).gameObject.SetActive(true);
						}

						enabled = false;
						break;
					case TypeBehavior.DisableAndDisableParent:
						gameObject.SetActive(false);
						transform.parent.gameObject.SetActive(false);
						// The parent must carry a TimeManager; it is re-enabled here, so the
						// parent's own timer starts counting.
						transform.parent.GetComponent<TimeManager>().enabled = true;
						break;
					case TypeBehavior.ActiveChilds:
						count = transform.childCount;
						for (int i = 0; i < count; i++)
						{
							transform.GetChild(i).gameObject.SetActive(true);
						}

						break;
					case TypeBehavior.DisableAndDisableSelf:
						gameObject.SetActive(false);
						enabled = false;
						break;
				}
				if (closeTimeEvent != null)
				{
					closeTimeEvent(hitToPlayer, damage, isHeadShot);
					// Cleared after firing, so subscribers run once per assignment rather than at
					// every later expiry.
					closeTimeEvent = null;
				}
			}

		}

		public enum TypeBehavior
		{
			Disable,
			Destroy,
			ActiveChildsAndDisableSelft,
			DisableAndDisableParent,
			DestroyParent,
			ActiveChilds,
			DisableAndDisableSelf
		}
	}
}
