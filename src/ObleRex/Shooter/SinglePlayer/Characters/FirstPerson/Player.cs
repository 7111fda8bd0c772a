/*
 * Tracks health for the hunter and for animals, and drives the hunter's weapons. busy holds the
 * name of the action under way, or null. It blocks attacks, reloads and switches until the End
 * call for that same action. A switch has two steps: the hide trigger is set, then OnEndHide moves
 * to nextWeapon and sets the show trigger. An attack spends a round unless the weapon has infinite
 * ammo, lets the shop refuse it, and casts one ray from the camera, or shotGunParticle scattered
 * rays, through the weapon's Shot.
 */
using UnityEngine;
using UnityEngine.UI;
using ObleRex.Shooter.SinglePlayer.Weapons;

namespace ObleRex.Shooter.SinglePlayer.Characters.FirstPerson
{
/// <summary>
/// Health and weapons of the hunter (tag "Player") or of an animal (tag "Bot"). The weapon
/// animator's states report to it through the On* callbacks; the weapon is busy from a begin to its end.
/// </summary>
public class Player : MonoBehaviour {
	public delegate void DamageDelegate(Player player, int damage);
	public event DamageDelegate OnEventDamage;

	public int health = 100;
	/// <summary>
	/// Once set, it stops any further damage.
	/// </summary>
	public bool isDeath;
	public float heightPlayerFromground = 1;
	public string triggerDeath = "death";
	public string triggerShow = "show";
	public string triggerHide = "hide";

	public Weapon[] weapons = new Weapon[0];
	public int currentWeapon;
	public Camera playerCamera;
	public Magazine magazine;
	public Text textAmmoCount;
	public AudioSource audioSource;
	public FirstPersonController firstPersonController;

	/// <summary>
	/// Holds one of "show", "hide", "reload", "attack1" or "attack2", or null when the weapon is
	/// idle.
	/// </summary>
	private string busy;
	private bool isPause;
	/// <summary>
	/// -1 means no switch is pending.
	/// </summary>
	private int nextWeapon = -1;

	private Weapon CurrentWeapon { get { return weapons[currentWeapon]; } }

	void Awake() {
		foreach (Weapon w in weapons) {
			w.audioSource = audioSource;
		}
	}

	public void Damage(int damage, bool isHeadShot) {
		if (isDeath) {
			return;
		}
		health -= damage;
		if (OnEventDamage != null) {
			OnEventDamage(this, damage);
		}
		if (health <= 0) {
			isDeath = true;
			Animator animator = GetComponentInChildren<Animator>();
			if (animator) {
				animator.SetTrigger(triggerDeath);
			}
		}
	}

	public void PlayerPause(bool state) {
		isPause = state;
		if (firstPersonController) {
			firstPersonController.enabled = !state;
		}
	}

	/// <summary>
	/// A weapon button: hides the held weapon, then shows the chosen one if it is bought.
	/// </summary>
	public void OnBtnClickSetWeapon(int index) {
		// A switch is refused for a weapon not bought, for the weapon already held, while busy or
		// while paused.
		if (!weapons[index].isBuy || index == currentWeapon || busy != null || isPause) {
			return;
		}
		nextWeapon = index;
		CurrentWeapon.GetComponentInChildren<Animator>().SetTrigger(triggerHide);
	}

	public void OnBeginShow() {
		CurrentWeapon.SetActive(true, textAmmoCount);
		CurrentWeapon.PlayGetWeapon();
		busy = "show";
	}

	public void OnEndShow() {
		End("show");
	}

	public void OnBeginHide() {
		CurrentWeapon.PlayHideWeapon();
		busy = "hide";
	}

	public void OnEndHide() {
		CurrentWeapon.SetActive(false, textAmmoCount);
		End("hide");
		if (nextWeapon >= 0) {
			currentWeapon = nextWeapon;
			nextWeapon = -1;
			CurrentWeapon.GetComponentInChildren<Animator>().SetTrigger(triggerShow);
		}
	}

	public void OnBeginReload() {
		// Starts a reload only when idle, with rounds in reserve and room in the magazine.
		if (busy == null && CurrentWeapon.allAmmo > 0 && CurrentWeapon.ammo < CurrentWeapon.maxAmmoInMagazine) {
			busy = "reload";
			CurrentWeapon.PlayReload();
		}
	}

	public void OnEndReload() {
		if (busy == "reload") {
			HideReload(CurrentWeapon);
			busy = null;
		}
	}

	/// <summary>
	/// A shotgun loads one round each time; the reload ends with it.
	/// </summary>
	public void OnEndGetOneAmmo() {
		Weapon w = CurrentWeapon;
		// Loads one round per event, when the weapon is idle or reloading and can take a round.
		// The reload ends afterwards even when nothing was loaded.
		if ((busy == null || busy == "reload") && w.allAmmo > 0 && w.ammo < w.maxAmmoInMagazine) {
			w.ammo++;
			w.allAmmo--;
			w.PlayReload();
			ShowAmmo(w);
		}
		End("reload");
	}

	public void OnBeginAttack1() {
		Attack("attack1");
	}

	public void OnEndAttack1() {
		End("attack1");
	}

	public void OnBeginAttack2() {
		if (CurrentWeapon.twoTypeAtatck) {
			Attack("attack2");
		}
	}

	public void OnEndAttack2() {
		End("attack2");
	}

	/// <summary>
	/// Moves rounds from the reserve into the magazine at once, without animation.
	/// </summary>
	public void HideReload(Weapon weapon) {
		// Moves as many rounds as fit, limited by the reserve. With maxAmmoInMagazine 5, ammo 3
		// and a reserve of 1, this moves 1 round, leaving ammo 4 and a reserve of 0.
		int count = Mathf.Min(weapon.maxAmmoInMagazine - weapon.ammo, weapon.allAmmo);
		weapon.ammo += count;
		weapon.allAmmo -= count;
		ShowAmmo(weapon);
	}

	private void Attack(string action) {
		Weapon w = CurrentWeapon;
		// An attack is refused while busy or paused, with an empty magazine and no infinite ammo,
		// or when the shop returns false for this weapon index.
		if (busy != null || isPause || (w.ammo <= 0 && !w.isInfinityAmmo)
			|| (magazine && !magazine.ShootSomeGun(w.indexWeapon))) {
			return;
		}
		busy = action;
		if (!w.isInfinityAmmo) {
			w.ammo--;
		}
		w.PlayShot();
		ShowAmmo(w);

		Transform trCamera = playerCamera.transform;
		int count = w.shotGunEffect ? w.shotGunParticle : 1;
		for (int i = 0; i < count; i++) {
			Vector3 direction = trCamera.forward;
			if (w.shotGunEffect) {
				// Each pellet's direction moves by up to 0.05 × accuracy from the camera's forward
				// direction.
				direction += Random.insideUnitSphere * 0.05f * w.accuracy;
			}
			w.ammoShot.OnShot(new Ray(trCamera.position, direction), w.audioSource, w.spawnAmmoPoint, w.layerMask.value);
		}
	}

	private void End(string action) {
		// Only the action under way is cleared, so an End event for another action leaves busy
		// unchanged.
		if (busy == action) {
			busy = null;
		}
	}

	private void ShowAmmo(Weapon weapon) {
		// The text updates only for the weapon being held.
		if (textAmmoCount && weapons.Length > 0 && weapon == CurrentWeapon) {
			textAmmoCount.text = weapon.ammo.ToString();
		}
	}
}
}
