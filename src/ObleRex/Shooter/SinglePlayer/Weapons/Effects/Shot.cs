/*
 * Resolves one shot as a raycast and spawns its pooled effects. The hit point, impact sound and
 * facing come from the raycast. The bullet then flies to that point. A timed blood or wall effect
 * is spawned there, and damage is deferred until that effect's timer closes, roughly when the
 * bullet would arrive.
 */
using UnityEngine;
using ObleRex.Shooter.SinglePlayer.Characters.FirstPerson;
using ObleRex.Shooter.Managers;


namespace ObleRex.Shooter.SinglePlayer.Weapons.Effects
{
public class Shot : MonoBehaviour {
	[System.Serializable]
	public class SoundData
	{
		public AudioClip sound;
		public string tag;

		public bool TryPlayFromCollider(Collider collider,AudioSource audioSource)
		{
			// Each entry that matches the collider's tag plays its clip; a later match replaces an
			// earlier one on the same source.
			if(collider.tag==tag)
			{
				audioSource.clip = sound;
				audioSource.Play();
				return true;
			}
			return false;
		}
	}

	public bool arbaletRowEffect;
	public bool isDebug;
	public bool isDebugBreakShotAndDrawRay;


	public SoundData[] soundData;
	public AudioClip sound_miss;

	public PoolGameObjects bullet, flashShot, flashHit, bloodHit, defaultBulletHole;

	public bool isKnife;
	public float knifeCloseTime=0.5f;

	public float maxDistanceShot = 500;
	public float multipleSpeed = 1;
	public int damage = 20;
	public int damageHead= 40;

	private void PlaySoundFromShot(Collider collider,AudioSource audioSource)
	{
		bool isPlay = false;

		foreach(SoundData data in soundData)
		{
			if(data.TryPlayFromCollider(collider,audioSource))
			{
				isPlay = true;
			}
		}

		// Any hit collider whose tag matches no entry gets the miss sound.
		if(!isPlay)
		{
			audioSource.clip = sound_miss;
			audioSource.Play();
		}
	}

	public void OnShot(Ray ray, AudioSource audioSource,Transform trSpawnPoint,int layerMask)
	{
        Player somePlayer=null;
        bool isWall=false;
        // With no hit, the shot ends at full range, and no hit effect is spawned further down.
        Vector3 endPoint = ray.GetPoint(maxDistanceShot);
		bool isPlayer;
        bool isHeadShot=false;
        RaycastHit hit;
        Quaternion flashShotRotation=Quaternion.identity;

		if(isDebugBreakShotAndDrawRay)
		{
			Debug.DrawRay(ray.origin,ray.direction*maxDistanceShot);
			Debug.Break();
		}

        if (Physics.Raycast(ray, out hit, maxDistanceShot,layerMask))
        {
			if(isDebug)
			{
				Debug.Log(hit.collider.gameObject.name);
			}
			// The end point is pulled 0.1 units off the surface along the normal, so effects don't
			// clip into it.
			endPoint = hit.point+(hit.normal*0.1f);
			PlaySoundFromShot(hit.collider,audioSource);
			// The rotation faces into the surface; it stays identity when nothing is hit.
			flashShotRotation = Quaternion.LookRotation(-hit.normal);
			somePlayer = GetPlayerInfo(hit.collider,out isPlayer,out isHeadShot);
			if(somePlayer)
			{
				if(isDebug)
				{
					Debug.Log("hit player");
				}
			}
			else
			{
				isWall = true;
				if(isDebug)
				{
					Debug.Log("hit wall");
				}
			}
        }
		else
		{
			isWall = false;
			if(isDebug)
			{
				Debug.Log("no hit");
			}
		}


		if(!isKnife)
		{
			if(flashShot)
			{
				flashShot.GetObject(trSpawnPoint.position,
					flashShotRotation,
					true);
			}
		}

		AmmoFly ammo=null;
		if(bullet)
		{
			// The bullet is taken inactive, configured, and only then activated, so it starts with
			// its final end point and pose.
			GameObject goBullet = bullet.GetObject(trSpawnPoint.position,
				flashShotRotation,
				false);

			ammo = goBullet.transform.GetChild(0).GetComponent<AmmoFly>();
            ammo.endPoint = endPoint;

            ammo.transform.position = trSpawnPoint.position;
            ammo.transform.eulerAngles = trSpawnPoint.eulerAngles;

            ammo.eulerAngles = flashShotRotation.eulerAngles;

            goBullet.SetActive(true);
		}


		TimeManager timer = null;
		GameObject hitObj = null;
		GameObject bulletHole = null;
		if(somePlayer)
		{
			hitObj = bloodHit.GetObject(endPoint,
				flashShotRotation,
				false);
			hitObj.transform.GetChild(0).rotation = flashShotRotation;

			timer = hitObj.GetComponent<TimeManager>();
			if(isKnife)
			{
				timer.closeTime = knifeCloseTime;
			}
			else
			{
				// This is the travel time. For example, 100 units at speed 200 with multipleSpeed
				// 1 gives 0.5 s. A non-knife hit needs the bullet pool, because ammo supplies the
				// speed.
				timer.closeTime = Vector3.Distance(trSpawnPoint.position,endPoint)/(ammo.speed*multipleSpeed);
			}

			// An already dead player still gets the blood effect but no damage event.
			if(!somePlayer.isDeath)
			{
				if(isHeadShot)
				{
					timer.damage = damageHead;
					timer.isHeadShot=true;
				}
				else
				{
					timer.damage = damage;
					timer.isHeadShot=false;
				}
				timer.hitToPlayer = somePlayer;
				// Damage is applied only when the timer raises closeTimeEvent, through
				// OnDamageHit.
				timer.closeTimeEvent += OnDamageHit;
			}

			hitObj.SetActive(true);
		}
		else if(isWall)
		{
			hitObj =flashHit.GetObject(endPoint,
				flashShotRotation,
				false);

			hitObj.transform.GetChild(0).rotation = flashShotRotation;
			
			if(defaultBulletHole)
			{
				bulletHole = defaultBulletHole.GetObject(endPoint,
					flashShotRotation,
					false);
			}
			if(isKnife)
			{
				hitObj.GetComponent<TimeManager>().closeTime = knifeCloseTime;
			}
			else
			{
				hitObj.GetComponent<TimeManager>().closeTime = Vector3.Distance(trSpawnPoint.position,endPoint)/(ammo.speed*multipleSpeed);
			}

			if(bulletHole != null)
			{
				// The bullet hole shares the hit effect's close time, so both appear and close in
				// step.
				bulletHole.GetComponent<TimeManager>().closeTime = hitObj.GetComponent<TimeManager>().closeTime;
				if(arbaletRowEffect)
				{
					// With the crossbow effect, the hole takes the spawn point's orientation and
					// the spawn point object is hidden.
					bulletHole.transform.eulerAngles = trSpawnPoint.eulerAngles;
                    trSpawnPoint.gameObject.SetActive(false);

				}
				bulletHole.SetActive(true);
			}
			hitObj.SetActive(true);
		}
	}

	private void OnDamageHit(Player somePlayer, int damage, bool isHeadShot)
	{
		somePlayer.Damage(damage,isHeadShot);
		if(isDebug)
		{
			Debug.Log("Damage -"+damage);
		}
	}

	Player GetPlayerInfo(Collider argCollider,out bool isPlayer,out bool isHeadShot)
	{
        isPlayer = isHeadShot=false;
		// Head detection uses the collider's own tag, while the Player comes from its parents, so
		// a head collider can be a child object.
		Player player = argCollider.GetComponentInParent<Player>();
		if(player == null)
		{
			return null;
		}

		if(player.CompareTag("Player"))
		{
			isPlayer = true;
		}
		else if(player.CompareTag("Bot"))
		{
			isPlayer = false;
		}

		if(argCollider.CompareTag("Head"))
		{
			isHeadShot = true;
			Debug.Log("HeadShot");
		}
		
		return player;
	}
}
}
