/*
 * Holds one weapon's ammo counts, accuracy, effects and sounds, plays its sounds, and shows or
 * hides its visual parts.
 */
using UnityEngine;
using UnityEngine.UI;
using ObleRex.Shooter.SinglePlayer.Weapons.Effects;


namespace ObleRex.Shooter.SinglePlayer.Weapons
{
public class Weapon : MonoBehaviour {
	public int indexWeapon;
	public int ammo = 12;
	public int maxAmmoInMagazine = 12;
	public int allAmmo = 100;
	public int maxAmmo = 100;
	public LayerMask layerMask;

	public bool isBuy;
    public bool isInfinityAmmo;

	public bool twoTypeAtatck;
	public GameObject hands;
	public GameObject gui_gun;
	public GameObject[] meshRenderer_gun;
	public Shot ammoShot;
	public Transform spawnAmmoPoint;

	public float accuracy = 1;
	public float accuracyRunnig = 1;

	/// <summary>
	/// Hidden in the Inspector, so it has to be assigned from code; while it is null, the Play
	/// methods stay silent.
	/// </summary>
	[HideInInspector]
	public AudioSource audioSource;

	public AudioClip sound_shot, sound_reload, sound_getWeapon,sound_getHide;

	public GameObject aimOpticalPricel;

	public float hudAccuracy;
	public float hudRunningAccuracy;

	public int whileShote = 1;

	//shot ganz
	public bool shotGunEffect;
	public int shotGunParticle=10;

	public void PlayShot()
	{
		if(audioSource)
		{
			// All four sounds share this one source, so starting any sound cuts off the one
			// playing.
			audioSource.clip=sound_shot;
			audioSource.Play();
		}
	}

	public void PlayReload()
	{
		if(audioSource)
		{
			audioSource.clip=sound_reload;
			audioSource.Play();
		}
	}

	public void PlayGetWeapon()
	{
		if(audioSource)
		{
			audioSource.clip=sound_getWeapon;
			audioSource.Play();
		}
	}

	public void PlayHideWeapon()
	{
		if(audioSource)
		{
			audioSource.clip=sound_getHide;
			audioSource.Play();
		}
	}

	/// <summary>
	/// Null GUI and mesh entries are skipped. The ammo text is written only when showing, so hiding
	/// leaves the text unchanged.
	/// </summary>
	public void SetActive(bool state,Text textAmmoCount)
	{
		if(gui_gun)
		{
			gui_gun.SetActive(state);
		}
		for(int i=0;i<meshRenderer_gun.Length;i++)
		{
			if(meshRenderer_gun[i])
			{
				meshRenderer_gun[i].SetActive(state);
			}
		}

		if(state)
		{
			if(textAmmoCount)
			{
				textAmmoCount.text = ammo.ToString();
			}
		}
	}
}
}
