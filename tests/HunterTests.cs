/*
 * Tests the hunter in the hunt scene: movement modes and their speeds, and shooting with pooled
 * bullets, flashes, blood and holes. It also covers the cases where no shot is made, TimeManager's
 * close behaviours, weapon show, hide and reload, switching to a bought rifle and the start
 * location. Hunt stores the shotgun, the hunter's Player and the camera, and Fire sets the
 * shotgun's attack trigger. Results are read from ammo, pool counts, health and the name of the
 * last clip on the hunter's audio source. Box places a tagged collider straight ahead of the
 * camera as a target or a wall.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using ObleRex.Shooter.Managers;
using ObleRex.Shooter.SinglePlayer.Weapons;
using ObleRex.Shooter.SinglePlayer.Characters.FirstPerson;
using TB = ObleRex.Shooter.Managers.TimeManager.TypeBehavior;

public class HunterTests : GameTest
{
    Weapon sg; Player hp; Transform cam;
    void Hunt() { StartHunt(); sg = Find<Weapon>("ShotGun"); sg.shotGunEffect = false; hp = Find<Player>("Hunter"); cam = Find<Camera>("Main Camera").transform; }
    void Fire() => Find<Animator>("ShotGun").SetTrigger("attack");
    string Clip => hp.audioSource.clip?.name;
    static int Active(string pool) => Find<PoolGameObjects>(pool).GetActiveObjects();
    /// <summary>
    /// The object is named after its tag; given a parent, it becomes part of that object, as a head
    /// does for a target.
    /// </summary>
    GameObject Box(float dist, string tag = "Untagged", Transform parent = null)
    {
        var g = new GameObject(tag) { tag = tag };
        g.AddComponent<BoxCollider>();
        g.transform.position = cam.position + cam.forward * dist;
        if (parent) g.transform.SetParent(parent);
        return g;
    }

    [Fact]
    public void MovementModes()
    {
        Hunt();
        var fpc = Find<FirstPersonController>("Hunter");
        // One frame after Run is chosen, speed is 5 and animation speed 2. A second of full
        // forward input then moves the hunter 5 units along z.
        Find<ManagerFPCState>("Hunter").OnBtnClickSetRun();
        Engine.RunFrame(0.02f);
        Assert.Equal(5, fpc.Speed);
        Assert.Equal(2, fpc.AnimSpeed);
        var p = hp.transform.position;
        Input.SetAxis("Vertical", 1);
        Engine.Run(1);
        Assert.Equal(5, (hp.transform.position - p).z, 3);
    }

    [Fact]
    public void HeightEasesThenSpeedApplies()
    {
        Hunt();
        var fpc = Find<FirstPersonController>("Hunter");
        var cc = Find<CharacterController>("Hunter");
        // Turned 90° so that forward is +x.
        hp.transform.rotation = Quaternion.Euler(0, 90, 0);
        Find<ManagerFPCState>("Hunter").OnBtnClickSetCrawl();
        // Crawl eases the controller height down. At 1.3 s the height is still 0.7 and speed is
        // still 1; by 1.42 s the height is 0.5 and speed 0.5 applies.
        Engine.Run(1.3f);
        Assert.Equal(0.7f, cc.height, 2);
        Assert.Equal(1, fpc.Speed);
        Engine.Run(0.12f);
        Assert.Equal(0.5f, cc.height);
        Assert.Equal(0.5f, fpc.Speed);
        Assert.Equal(1.1f, fpc.AnimSpeed, 4);
        var p = hp.transform.position;
        Input.SetAxis("Vertical", 1);
        // Two seconds at 0.5 move the hunter 1 unit along x and none along z.
        Engine.Run(2);
        var m = hp.transform.position - p;
        Assert.Equal(1, m.x, 3);
        Assert.Equal(0, m.z, 3);
    }

    [Fact]
    public void Shooting()
    {
        Hunt();
        // A Bot-tagged target with a Player, 50 units ahead.
        var t = Box(50, "Bot").AddComponent<Player>();
        // The shot spends a round at once, 2 to 1, updates the ammo text and starts one muzzle
        // flash and one blood hit.
        Fire();
        Assert.Equal(1, sg.ammo);
        Assert.Equal("1", Find<Text>("AmmoText").text);
        Assert.Equal("hitAnimal", Clip); // the hit sound, played by the mended OnShot line
        Assert.Equal(1, Active("FlashShots"));
        Assert.Equal(1, Active("BloodHits"));
        var fly = Find<PoolGameObjects>("Bullets").GetList[0].transform.GetChild(0);
        // At 0.4 s the flash is over and the bullet still flies. By 0.6 s it has hit for 20 damage
        // and gone back to the pool.
        Engine.Run(0.4f);
        Assert.Equal(0, Active("FlashShots"));
        Assert.Equal(100, t.health);
        Assert.Equal(1, Active("Bullets"));
        Engine.Run(0.2f);
        Assert.Equal(80, t.health);
        Assert.Equal(0, Active("Bullets"));
        // The bullet's child stopped 49.4 units along the camera's view, short of the target's
        // centre at 50.
        Assert.True(fly.position == cam.position + cam.forward * 49.4f);
    }

    [Fact]
    public void HeadWallAndMiss()
    {
        Hunt();
        // The shop inventory is detached and the shotgun given 9 rounds for the shots below.
        hp.magazine = null;
        sg.ammo = 9;
        var t = Box(20, "Bot").AddComponent<Player>();
        // A Head box at 19 units sits in front of the body at 20. The shot's clip is miss, and
        // 0.35 s later health is down 40, twice the body hit in Shooting.
        Box(19, "Head", t.transform);
        Fire();
        Assert.Equal("miss", Clip);
        Engine.Run(0.35f);
        Assert.Equal(60, t.health);
        t.gameObject.SetActive(false);
        // An untagged wall at 20 units gives the ground-hit sound, one hit flash and one bullet
        // hole. The hole's child stays hidden until the bullet arrives, within 0.35 s.
        var wall = Box(20);
        Fire();
        Assert.Equal("hitGround", Clip);
        Assert.Equal(1, Active("FlashHits"));
        Assert.Equal(1, Active("BulletHoles"));
        var hole = Find<PoolGameObjects>("BulletHoles").GetList[0].transform.GetChild(0).gameObject;
        Assert.False(hole.activeSelf);
        Engine.Run(0.35f);
        Assert.True(hole.activeSelf);
        wall.SetActive(false);
        // With nothing ahead, only the shot sound plays and no hit effect starts.
        Fire();
        Assert.Equal("ShotGunShot", Clip);
        Assert.Equal(0, Active("BloodHits") + Active("FlashHits"));
        wall.SetActive(true);
        sg.ammoShot.isKnife = true; // a knife has no bullet pool
        sg.ammoShot.bullet = null;
        // The knife hits at once: one hit flash, the wall's earlier one having ended, and a second
        // bullet hole.
        Fire();
        Assert.Equal((1, 2), (Active("FlashHits"), Active("BulletHoles")));
    }

    [Fact]
    public void NoShotWhenPausedOrEmpty()
    {
        Engine.LoadScene(1);
        Engine.RunFrame(0.02f);
        sg = Find<Weapon>("ShotGun");
        hp = Find<Player>("Hunter");
        // The shop is open right after loading, so firing does nothing and both rounds remain.
        Fire();
        Assert.Equal(2, sg.ammo);
        Find<Magazine>("Magazine").OnClickBtnClose();
        Engine.RunFrame(0.02f);
        // Two shots, 0.35 s apart so that each one finishes.
        for (int i = 0; i < 2; i++) { Fire(); Engine.Run(0.35f); }
        sg.ammo = 2; // the shop's ammo item is now empty
        hp.audioSource.clip = null;
        Fire();
        Assert.Equal(2, sg.ammo);
        Engine.Run(0.35f);
        // With no inventory and no rounds, firing sets no clip at all.
        hp.magazine = null;
        sg.ammo = 0;
        Fire();
        Assert.Null(Clip);
    }

    [Fact]
    public void TimeManagerBehaviours()
    {
        int calls = 0;
        // Each manager gets an inactive child, a 0.1 s closeTime and a handler that counts
        // closeTimeEvent calls.
        TimeManager Tm(TB b, GameObject parent = null)
        {
            var g = new GameObject(b.ToString());
            if (parent) g.transform.SetParent(parent.transform);
            new GameObject("c").transform.SetParent(g.transform);
            g.transform.GetChild(0).gameObject.SetActive(false);
            var t = g.AddComponent<TimeManager>();
            t.closeTime = 0.1f;
            t.typeBehavior = b;
            t.closeTimeEvent += (p, d, h) => calls++;
            return t;
        }
        var off = Tm(TB.Disable); var kill = Tm(TB.Destroy); var kp = new GameObject("p"); Tm(TB.DestroyParent, kp);
        var acds = Tm(TB.ActiveChildsAndDisableSelft); var ac = Tm(TB.ActiveChilds); var dds = Tm(TB.DisableAndDisableSelf);
        // par's own TimeManager is disabled, so seven timers count. The DisableAndDisableParent
        // one under it must deactivate par's object, while par's component ends up enabled.
        var par = Tm(TB.Disable); par.enabled = false; var ddp = Tm(TB.DisableAndDisableParent, par.gameObject);
        // At 0.09 s, before closeTime, nothing has happened yet.
        Engine.Run(0.09f);
        Assert.True(off.gameObject.activeSelf);
        Engine.Run(0.35f);
        Assert.False(off.gameObject.activeSelf);
        // Destroyed objects compare equal to null here, so Destroy removed its own object and
        // DestroyParent removed kp.
        Assert.True(kill == null && kp == null);
        Assert.True(acds.transform.GetChild(0).gameObject.activeSelf && !acds.enabled);
        Assert.True(ac.transform.GetChild(0).gameObject.activeSelf && ac.enabled);
        Assert.True(!dds.gameObject.activeSelf && !dds.enabled);
        Assert.True(!ddp.gameObject.activeSelf && !par.gameObject.activeSelf && par.enabled);
        Assert.Equal(7, calls);
    }

    [Fact]
    public void WeaponShowHideReload()
    {
        Hunt();
        var a = Find<Animator>("ShotGun");
        var text = Find<Text>("AmmoText");
        // The text is blanked so the show handler must write the ammo count again.
        text.text = "";
        a.SetTrigger("show");
        Assert.True(sg.meshRenderer_gun[0].activeSelf);
        Assert.Equal("2", text.text);
        Assert.Equal("ShotGunGet", Clip);
        // Hide comes 0.6 s after show, and 0.6 s after hide the gun mesh is hidden.
        Engine.Run(0.6f);
        a.SetTrigger("hide");
        Assert.Equal("ShotGunHide", Clip);
        Engine.Run(0.6f);
        Assert.False(sg.meshRenderer_gun[0].activeSelf);
        var kb = Find<Weapon>("Karabin");
        hp.currentWeapon = 1;
        kb.ammo = 1;
        kb.allAmmo = 10;
        // Reloading with 1 loaded and 10 spare fills up to 5. Four rounds move from the reserve,
        // leaving 6, and the text shows 5 after 1.1 s.
        Find<Animator>("Karabin").SetTrigger("reload");
        Assert.Equal("KarabinReload", Clip);
        Engine.Run(1.1f);
        Assert.Equal((5, 6, "5"), (kb.ammo, kb.allAmmo, text.text));
    }

    [Fact]
    public void ShotgunOneRoundPerExitAndBusy()
    {
        Hunt();
        hp.magazine = null;
        var a = Find<Animator>("ShotGun");
        sg.ammo = 0;
        // With none loaded and 3 spare, a reload cycle loads one round: none yet at 0.9 s, one by
        // 1.1 s.
        sg.allAmmo = 3;
        a.SetTrigger("reload");
        Engine.Run(0.9f);
        Assert.Equal(0, sg.ammo);
        Engine.Run(0.2f);
        Assert.Equal((1, 2), (sg.ammo, sg.allAmmo));
        // Two more reloads end at 2 loaded and 1 spare, so the shotgun holds 2 and the third
        // reload loads nothing.
        for (int i = 0; i < 2; i++) { a.SetTrigger("reload"); Engine.Run(1.1f); }
        Assert.Equal((2, 1), (sg.ammo, sg.allAmmo));
        Fire();
        // Called while the shot is in progress, these animation events change nothing: 1 loaded, 1
        // spare. After 0.35 s, OnBeginAttack1 spends the last round.
        hp.OnBeginReload(); hp.OnEndReload(); hp.OnEndGetOneAmmo(); hp.OnBeginAttack1();
        Assert.Equal((1, 1), (sg.ammo, sg.allAmmo));
        Engine.Run(0.35f);
        hp.OnBeginAttack1();
        Assert.Equal(0, sg.ammo);
    }

    [Fact]
    public void WeaponChange()
    {
        Hunt();
        // With the Karabin not bought, switching to weapon 1 fails and the shotgun stays.
        hp.OnBtnClickSetWeapon(1);
        Engine.Run(1.2f);
        Assert.Equal(0, hp.currentWeapon);
        PlayerPrefs.SetInt("magazine_Karabin", 1); // bought in the shop
        PlayerPrefs.SetInt("magazine_ammoKarabin", 10);
        // Hunt reloads the scene so the bought rifle and its ammo are read from PlayerPrefs.
        Hunt();
        var kb = Find<Weapon>("Karabin");
        // By 0.6 s the rifle is current and its get sound plays. By 1.2 s its mesh shows and the
        // shotgun's is hidden.
        hp.OnBtnClickSetWeapon(1);
        Engine.Run(0.6f);
        Assert.Equal((1, "KarabinGet"), (hp.currentWeapon, Clip));
        Engine.Run(0.6f);
        Assert.True(kb.meshRenderer_gun[0].activeSelf);
        Assert.False(sg.meshRenderer_gun[0].activeSelf);
        // A rifle shot leaves 4 loaded and 9 in the stored rifle ammo, with the stored shotgun
        // ammo at 2.
        Find<Animator>("Karabin").SetTrigger("attack");
        Assert.Equal((4, "4"), (kb.ammo, Find<Text>("AmmoText").text));
        Assert.Equal((9, 2), (PlayerPrefs.GetInt("magazine_ammoKarabin"), PlayerPrefs.GetInt("magazine_ammoShotGun")));
    }

    [Fact]
    public void StartAtChosenLocation()
    {
        // Location index 3 puts the hunter on StartPoints3 when the hunt starts.
        ManagerLocation.currentIndexLocation = 3;
        StartHunt();
        Assert.True(GameObject.Find("Hunter").transform.position == GameObject.Find("StartPoints3").transform.position);
    }

    [Fact]
    public void RandomLocation()
    {
        // Index 99, with isRandomMoving set before the first frame. Over six seeds, the hunter
        // must land on at least two different children of StartPoints.
        ManagerLocation.currentIndexLocation = 99;
        var seen = new System.Collections.Generic.HashSet<string>();
        for (int s = 0; s < 6; s++)
        {
            Random.InitState(s);
            Engine.LoadScene(1);
            Find<MoveToSpawnPoint>("Hunter").isRandomMoving = true;
            Engine.RunFrame(0.02f);
            var p = GameObject.Find("Hunter").transform.position;
            foreach (Transform t in GameObject.Find("StartPoints").transform) if (t.position == p) seen.Add(t.name);
        }
        Assert.True(seen.Count > 1);
    }
}
