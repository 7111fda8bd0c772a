/*
 * Builds the menu (scene 0) and the hunt (scene 1) entirely in code; Register hands both builders
 * to Engine. Every object comes from Make, which creates it inactive, parents it and queues it in
 * toActivate unless it is asked to stay off. Each builder wires all its fields and ends with
 * Activate, which switches the queued objects on in creation order, so components wake with their
 * references already set. Objects left off are templates under the inactive "Prefabs" roots or
 * screens the game shows later (loading screen, map, HUD, game over, badges). Because toActivate
 * is one static list, a builder must reach Activate before the next one runs.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using ForestHunt;
using ObleRex.Shooter.Effects;
using ObleRex.Shooter.Managers;
using ObleRex.Shooter.SinglePlayer.Characters;
using ObleRex.Shooter.SinglePlayer.Characters.Bot;
using ObleRex.Shooter.SinglePlayer.Characters.FirstPerson;
using ObleRex.Shooter.SinglePlayer.Weapons;
using ObleRex.Shooter.SinglePlayer.Weapons.AnimationStatesBehaviours;
using ObleRex.Shooter.SinglePlayer.Weapons.Effects;
using UnityStandardAssets.ImageEffects;

/// <summary>
/// The two scenes, built in code as the editor would lay them out: 0 is the menu, 1 the hunt.
/// Objects are built inactive, wired, then switched on, so Awake sees the wiring as in Unity.
/// </summary>
public static class Scenes
{
    /// <summary>
    /// These are layer numbers, not masks. The ground mask used by PathWayPoints and SpawnPoint is
    /// 1 &lt;&lt; 8 = 256.
    /// </summary>
    public const int GroundLayer = 8, ZoneLayer = 9;
    /// <summary>
    /// Set by Program before Register. When it is null, AppUsers keeps its own value.
    /// </summary>
    public static string registryUrl;
    /// <summary>
    /// Holds the objects created since the last Activate; Activate empties it.
    /// </summary>
    static List<GameObject> toActivate = new List<GameObject>();

    public static void Register()
    {
        Engine.RegisterScene(0, BuildMenu);
        Engine.RegisterScene(1, BuildHunt);
    }

    /// <summary>
    /// The object is switched off at once, so components added to it are not woken yet. SetParent
    /// with false keeps the local position, rotation and scale. An object queued here but under a
    /// parent left off stays hidden until that parent is turned on, as LoadingText does under
    /// Loading.
    /// </summary>
    static GameObject Make(string name, GameObject parent = null, bool active = true)
    {
        var go = new GameObject(name);
        go.SetActive(false);
        if (parent) go.transform.SetParent(parent.transform, false);
        if (active) toActivate.Add(go);
        return go;
    }

    static T Make<T>(string name, GameObject parent = null, bool active = true) where T : Component
    {
        // The component goes on an inactive object, so its Awake waits for Activate.
        return Make(name, parent, active).AddComponent<T>();
    }

    static Text MakeText(string name, GameObject parent, string text = "")
    {
        var t = Make<Text>(name, parent);
        t.text = text;
        return t;
    }

    static AudioClip Clip(string name)
    {
        // Creates a one-channel clip of a single sample at 44100 Hz, named after the sound, so
        // each sound field holds a clip.
        return AudioClip.Create(name, 1, 1, 44100, false);
    }

    static void Activate()
    {
        // Activation follows creation order, and parents are made before their children.
        foreach (var go in toActivate) go.SetActive(true);
        toActivate.Clear();
    }

    static void BuildMenu()
    {
        Make<MainMenu>("MainMenu");
        Make<AdsManager>("AdsManager");
        var users = Make<AppUsers>("AppUsers");
        // Only the scene-0 AppUsers receives the registry address.
        if (registryUrl != null) users.registryUrl = registryUrl;

        var loader = Make<Loader>("SpecialLoading");
        // The Loading panel stays off, with its text ready inside it for the loader.
        loader.goLoading = Make("Loading", loader.gameObject, false);
        loader.txtLoading = MakeText("LoadingText", loader.goLoading);

        // The inactive root keeps Background out of view; PreLoadData gets the Background object
        // beneath it as goPrefab.
        var prefabs = Make("Prefabs", null, false);
        var background = Make("Background", prefabs);
        Make<PreLoadData>("PreLoadData").goPrefab = background;

        var mainPanel = Make("MainPanel");
        Make("MapButton", mainPanel);
        var map = Make("Map", null, false);
        var toMap = Make<GotoMapScene>("GotoMapScene");
        // GotoMapScene receives MainPanel as its only dectives entry and the inactive Map as
        // goMapScene.
        toMap.dectives = new[] { mainPanel };
        toMap.goMapScene = map;

        var levels = Make<ManagerLocation>("Levels", map);
        // The sounds are played through this AudioSource on the same object.
        levels.audioSource = levels.gameObject.AddComponent<AudioSource>();
        levels.soundBuy = Clip("buy");
        levels.soundErr = Clip("error");
        levels.soundSelect = Clip("select");
        levels.txtGold = MakeText("GoldText", map);
        // There is one entry and one button per ManagerLocation.maxLevels.
        var data = new ManagerLocation.DataUILocation[ManagerLocation.maxLevels];
        var buttons = new GameObject[data.Length];
        for (int i = 0; i < data.Length; i++)
        {
            // Buttons sit 100 units apart on x, so Level3 is at x=300.
            buttons[i] = Make("Level" + i, map);
            buttons[i].transform.position = new Vector3(i * 100, 0, 0);
            // Each level costs 100 times its index, so Level0 costs 0 and Level3 costs 300. Only
            // each level's Select child starts on; Coin, Basket and Lock start off.
            data[i] = new ManagerLocation.DataUILocation
            {
                indexLocation = i,
                costLocation = i * 100,
                goBuyReciver = levels.gameObject,
                goSelect = Make("Select" + i, buttons[i]),
                goCoin = Make("Coin" + i, buttons[i], false),
                goBascet = Make("Basket" + i, buttons[i], false),
                goLock = Make("Lock" + i, buttons[i], false),
            };
        }
        levels.arraDataUILocation = data;
        // The selector gets the same button objects that the level data hangs its children on.
        Make<UISelectObject>("Selector", map).gameObjectsUI = buttons;

        var experience = Make<GameManagmentHelper>("GameManagmentHelper");
        experience.lifeTime = 1440;
        experience.gcTime = 60;
        experience.lifeLevelUpCount = 10;
        experience.firstExpAward = 10;
        experience.awardType = GameManagmentHelper.AWARD_LINEAR;
        // The awards are given as a single coefficient of 5.
        experience.awardСfs = new[] { 5f };
        Activate();
    }

    /// <summary>
    /// Creates a weapon with an empty magazine and reserve, a hidden mesh and a muzzle half a unit
    /// ahead. Its Shot component and animator states are on the same object.
    /// </summary>
    static Weapon MakeWeapon(string name, GameObject parent, int index, PoolGameObjects[] pools, Shot.SoundData[] sounds)
    {
        var weapon = Make<Weapon>(name, parent);
        weapon.indexWeapon = index;
        weapon.ammo = 0;
        weapon.allAmmo = 0;
        // -1 has every bit set, so the shots consider all layers.
        weapon.layerMask = -1;
        weapon.meshRenderer_gun = new[] { Make(name + "Mesh", weapon.gameObject, false) };
        weapon.spawnAmmoPoint = Make(name + "Muzzle", weapon.gameObject).transform;
        weapon.spawnAmmoPoint.localPosition = new Vector3(0, 0, 0.5f);
        weapon.sound_shot = Clip(name + "Shot");
        weapon.sound_reload = Clip(name + "Reload");
        weapon.sound_getWeapon = Clip(name + "Get");
        weapon.sound_getHide = Clip(name + "Hide");
        var shot = weapon.ammoShot = weapon.gameObject.AddComponent<Shot>();
        // The pools are read by position: 0 bullets, 1 muzzle flashes, 2 hit flashes, 3 blood
        // hits, 4 bullet holes. Callers must pass them in this order.
        shot.bullet = pools[0];
        shot.flashShot = pools[1];
        shot.flashHit = pools[2];
        shot.bloodHit = pools[3];
        shot.defaultBulletHole = pools[4];
        shot.soundData = sounds;
        shot.sound_miss = Clip("miss");

        var animator = weapon.gameObject.AddComponent<Animator>();
        animator.AddState("show", 0.5f, "show", null, ScriptableObject.CreateInstance<StateShow>());
        animator.AddState("hide", 0.5f, "hide", null, ScriptableObject.CreateInstance<StateHide>());
        // The attack state carries two behaviours, StateAttak_Queue_Start and
        // StateAttak_Queue_End.
        animator.AddState("attack", 0.3f, "attack", null, ScriptableObject.CreateInstance<StateAttak_Queue_Start>(), ScriptableObject.CreateInstance<StateAttak_Queue_End>());
        animator.AddState("attack2", 0.3f, "attack2", null, ScriptableObject.CreateInstance<StateAttak2>());
        return weapon;
    }

    static PoolGameObjects Pool(string name, GameObject parent, GameObject prefab)
    {
        // Each pool holds exactly one prefab.
        var pool = Make<PoolGameObjects>(name, parent);
        pool.goPrefabs = new[] { prefab };
        return pool;
    }

    static GameObject Effect(string name, GameObject prefabs, float closeTime, TimeManager.TypeBehavior behavior)
    {
        var effect = Make<TimeManager>(name, prefabs);
        effect.closeTime = closeTime;
        effect.typeBehavior = behavior;
        // The Particles child is switched off at the start only for the
        // ActiveChildsAndDisableSelft behaviour; for the others it starts on.
        Make(name + "Particles", effect.gameObject, behavior != TimeManager.TypeBehavior.ActiveChildsAndDisableSelft);
        return effect.gameObject;
    }

    /// <summary>
    /// Places count children evenly on a circle of the given radius around the origin, each one
    /// unit up. For count 6 and radius 40, point 1 is at angle 60°, so it sits at (20, 1, 34.64).
    /// </summary>
    static GameObject Points(string name, int count, float radius)
    {
        var root = Make(name);
        for (int i = 0; i < count; i++)
        {
            float a = i * Mathf.PI * 2 / count;
            Make(name + i, root).transform.position = new Vector3(Mathf.Cos(a) * radius, 1, Mathf.Sin(a) * radius);
        }
        return root;
    }

    static void BuildHunt()
    {
        // The templates referenced by pools and spawners live under this inactive root.
        var prefabs = Make("Prefabs", null, false);
        var ground = Make<BoxCollider>("Ground");
        ground.gameObject.layer = GroundLayer;
        // The box is 2000 wide and 1 thick, centred at y = -0.5, so its top face lies at y = 0.
        ground.size = new Vector3(2000, 1, 2000);
        ground.transform.position = new Vector3(0, -0.5f, 0);

        var gameBehavior = Make<GameBehavior>("GameBehavior");
        var collector = gameBehavior.gameObject.AddComponent<WildfowlCollector>();
        // The collector sends to the GameBehavior object on which it sits itself.
        collector.goSenderFood = gameBehavior.gameObject;
        collector.animalData = new[]
        {
            new WildfowlCollector.AnimalData { nameAnimal = "Deer", cost = 50 },
            new WildfowlCollector.AnimalData { nameAnimal = "Boar", cost = 30 },
        };
        gameBehavior.goGameOver = Make("GameOver", null, false);

        // The hunter, its camera and weapons.
        var hunter = Make("Hunter");
        // The hunter starts one unit above the ground's top face.
        hunter.tag = "Player";
        hunter.transform.position = new Vector3(0, 1, 0);
        var controller = hunter.AddComponent<CharacterController>();
        var fpc = hunter.AddComponent<FirstPersonController>();
        var states = hunter.AddComponent<ManagerFPCState>();
        states.firstPersonController = fpc;
        var moves = new[]
        {
            new { type = ManagerFPCState.TypeMoving.Idle, speed = 0f, height = 2f },
            new { type = ManagerFPCState.TypeMoving.Crawl, speed = 0.5f, height = 0.5f },
            new { type = ManagerFPCState.TypeMoving.Stealthily, speed = 1f, height = 1.2f },
            new { type = ManagerFPCState.TypeMoving.Walk, speed = 2f, height = 2f },
            new { type = ManagerFPCState.TypeMoving.Run, speed = 5f, height = 2f },
        };
        // animationSpeed is 1 + speed / 5: Idle gives 1, Walk gives 1.4 and Run gives 2. Every
        // mode uses the hunter's CharacterController.
        states.dataMoving = new ManagerFPCState.DataMoving[moves.Length];
        for (int i = 0; i < moves.Length; i++)
        {
            states.dataMoving[i] = new ManagerFPCState.DataMoving
            {
                typeMoving = moves[i].type, capsuleCollider = controller, speed = moves[i].speed,
                height = moves[i].height, animationSpeed = 1 + moves[i].speed / 5,
            };
        }
        var player = hunter.AddComponent<Player>();
        player.audioSource = hunter.AddComponent<AudioSource>();
        player.firstPersonController = fpc;
        // The start points form a ring of maxLevels points, 20 units out from the origin.
        hunter.AddComponent<MoveToSpawnPoint>().useSpawnPointsWithLevels = Points("StartPoints", ManagerLocation.maxLevels, 20).AddComponent<PathWayPoints>();

        var camera = Make<Camera>("Main Camera", hunter);
        camera.tag = "MainCamera";
        camera.farClipPlane = 50;
        // The camera sits 0.8 above the hunter, at y = 1.8 in the world.
        camera.transform.localPosition = new Vector3(0, 0.8f, 0);
        player.playerCamera = camera;
        var blur = camera.gameObject.AddComponent<Blur>();
        var background = camera.gameObject.AddComponent<TakeScreensShotBakground>();

        var effects = Make("Effects");
        var bulletPrefab = Make("Bullet", prefabs);
        Make<AmmoFly>("BulletFly", bulletPrefab);
        // The order of this array must match the pool indices read in MakeWeapon.
        var pools = new[]
        {
            Pool("Bullets", effects, bulletPrefab),
            Pool("FlashShots", effects, Effect("FlashShot", prefabs, 0.1f, TimeManager.TypeBehavior.Disable)),
            Pool("FlashHits", effects, Effect("FlashHit", prefabs, 1, TimeManager.TypeBehavior.Disable)),
            Pool("BloodHits", effects, Effect("BloodHit", prefabs, 1, TimeManager.TypeBehavior.Disable)),
            Pool("BulletHoles", effects, Effect("BulletHole", prefabs, 1, TimeManager.TypeBehavior.ActiveChildsAndDisableSelft)),
        };
        var sounds = new[]
        {
            new Shot.SoundData { tag = "Bot", sound = Clip("hitAnimal") },
            new Shot.SoundData { tag = "Untagged", sound = Clip("hitGround") },
        };
        // The weapon indices 0 and 1 match the positions in player.weapons and the ammo items'
        // indexWeapon below.
        var shotGun = MakeWeapon("ShotGun", camera.gameObject, 0, pools, sounds);
        shotGun.maxAmmoInMagazine = 2;
        shotGun.isBuy = true;
        shotGun.shotGunEffect = true;
        // With shotGunEffect on, each shot fires six rays that Player.Attack scatters; the
        // magazine holds two rounds.
        shotGun.shotGunParticle = 6;
        // The shotgun's reload is chained: "reload" names "reloadOne" as its next state, which
        // continues the reload.
        shotGun.GetComponent<Animator>().AddState("reload", 0.5f, "reload", null, ScriptableObject.CreateInstance<StateReload_Start>()).next = "reloadOne";
        shotGun.GetComponent<Animator>().AddState("reloadOne", 0.5f, null, null, ScriptableObject.CreateInstance<StateReload_Continue>());
        // The karabin holds five rounds and has a single reload state.
        var karabin = MakeWeapon("Karabin", camera.gameObject, 1, pools, sounds);
        karabin.maxAmmoInMagazine = 5;
        karabin.GetComponent<Animator>().AddState("reload", 1, "reload", null, ScriptableObject.CreateInstance<StateReload>());
        // These are assigned before Activate, so Player.Awake finds both weapons when it hands
        // them its AudioSource.
        player.weapons = new[] { shotGun, karabin };
        var screenShot = camera.gameObject.AddComponent<ObleRex.Shooter.Utils.ScreenShot>();
        screenShot.goWeapons = new[] { shotGun.gameObject, karabin.gameObject };
        screenShot.stateWeapons = true;
        // This is the same folder that Program creates at startup.
        screenShot.path = Application.dataPath + "/screenshots";

        // The HUD, shown while the shop is closed.
        var hud = Make("HUD", null, false);
        player.textAmmoCount = MakeText("AmmoText", hud);
        var foodTimer = Make<FoodTimer>("FoodTimer", hud);
        foodTimer.imgeFood = Make<Image>("FoodBar", hud);
        foodTimer.goSenderFood = gameBehavior.gameObject;
        collector.textCountWildfow = MakeText("AnimalsText", hud, "0");
        var target = Make<ParticleTargetUI>("Target", hud);
        target.goParticle = Make("TargetParticle", target.gameObject, false);
        var hint = Make<Blinking>("LicenseHint", hud);
        // The blink curve runs 0 to 1 to 0 over one unit of time.
        hint.blinkAnimationCurve = new AnimationCurve(new Keyframe(0, 0), new Keyframe(0.5f, 1), new Keyframe(1, 0));
        hint.blinkingData = new[]
        {
            new Blinking.BlinkingData
            {
                renderer = hint.gameObject.AddComponent<MeshRenderer>(), bufferColor = Color.yellow,
                originalMaterials = new[] { new Material("hint") }, blinkingMaterials = new[] { new Material("hintBlink") },
            },
        };

        // The shop.
        var magazine = Make<Magazine>("Magazine");
        player.magazine = magazine;
        foodTimer.magazineInventar = magazine;
        magazine.foodTimer = foodTimer;
        magazine.player = player;
        magazine.karabin = karabin;
        magazine.shotGun = shotGun;
        magazine.mainCamera = camera;
        magazine.effectBlur = blur;
        magazine.takeScreensShotBakground = background;
        magazine.goActive = new[] { hud };
        // -1 has every bit set, so this camera mask includes every layer.
        magazine.LayerMaskMainCamera = -1;
        magazine.audioSource = magazine.gameObject.AddComponent<AudioSource>();
        magazine.soundBuy = Clip("buy");
        magazine.soundErr = Clip("error");
        magazine.allGold = MakeText("GoldText", magazine.gameObject);
        magazine.imageBackGroundImage = background.imageBackGroundImage = Make<RawImage>("ShopBackground", null, false);
        magazine.standartLicensed = Make("LicenseBadge", hud, false);
        magazine.premium = Make("PremiumBadge", hud, false);
        magazine.multiPremium = Make("MultiPremiumBadge", hud, false);
        magazine.noLicenzed = Make("NoLicenseBadge", hud, false);
        magazine.premium_licenseID = "PremiumLicense";
        magazine.multi_premium_licenseID = "MultiPremiumLicense";
        magazine.ammoKarabin = "ammoKarabin";
        var items = new List<Magazine.Item>();
        // Each tuple gives the item id, the message sent on purchase, the cost text, and whether
        // the item is counted.
        foreach (var (id, msg, cost, count) in new[]
        {
            ("Food", "OnClickFood", "10", true), ("License", "OnClickLicense", "100", false),
            ("Karabin", "OnClickKarabin", "200", false), ("ammoShotGun", "OnClickAmmoShotGun", "5", true),
            ("ammoKarabin", "OnClickAmmoKarabin", "10", true), ("Gold", "OnClickGold1", "", false),
        })
        {
            // Every button gets a txtCost text and a hidden icoStatus; counted items also get a
            // txtCount showing "0".
            var button = Make("Buy" + id, magazine.gameObject);
            MakeText("txtCost", button, cost);
            Make("icoStatus", button, false);
            if (count) MakeText("txtCount", button, "0");
            // For ammoShotGun, indexWeapon is 0, maxItems is 50, buyCount is 10 and
            // restoryOnReplay is true. For Karabin, indexWeapon is -1, maxItems is 1 and buyCount
            // is 1.
            var item = new Magazine.Item
            {
                item = id, goBtnBuy = button, goBuyReciver = magazine.gameObject, strMsg = msg, android = true,
                indexWeapon = id == "ammoShotGun" ? 0 : id == "ammoKarabin" ? 1 : -1,
                maxItems = count ? 50 : 1, buyCount = id.StartsWith("ammo") ? 10 : 1, restoryOnReplay = count,
            };
            if (id == "License")
            {
                item.isUsingGroupBuyLevel = true;
                item.levelСountUsingBuyLevel = 3;
            }
            // Gold is the only in-app item, bought as product "gold100" with a nominal of 100, and
            // its cost text is empty.
            if (id == "Gold")
            {
                item.isInApp = item.isInApp_isByGold = true;
                item.isInApp_nominal = 100;
                item.isInApp_idProduct = "gold100";
            }
            items.Add(item);
        }
        magazine.items = items.ToArray();
        gameBehavior.player = player;

        // The animals.
        var path = Points("AnimalPath", 6, 40).AddComponent<PathWayPoints>();
        // The mask is 256, so the path points are set down on the Ground box only.
        path.groundLayerMask = 1 << GroundLayer;
        var paths = Make<ChangepathPoints>("Paths");
        paths.dataPoint = new[] { new ChangepathPoints.DataPoint { points = path, timePath = 50 } };
        // Eight spawn points lie on a ring of radius 60.
        var spawnPoints = Points("SpawnPoints", 8, 60).AddComponent<SpawnPoint>();
        spawnPoints.wallsLayerMask = 1 << GroundLayer;
        var zones = Make<ZeroZones>("ZeroZones");
        var zone = Make<BoxCollider>("ZeroZone", zones.gameObject);
        zone.gameObject.layer = ZoneLayer;
        // The zero zone is a 30 × 20 × 30 box around the origin, which contains the hunter's
        // start.
        zone.size = new Vector3(30, 20, 30);
        zones.zeroZones = new[] { zone.gameObject };

        // This is the template for spawned deer; it stays inactive under Prefabs. The "Bot" tag
        // selects the hitAnimal sound in Shot.
        var deer = Make("Deer", prefabs);
        deer.tag = "Bot";
        var deerPlayer = deer.AddComponent<Player>();
        // A deer has 40 health. At zero, Player.Damage fires the "death" trigger on DeerModel's
        // animator, the first Animator found among its children.
        deerPlayer.health = 40;
        var deerBody = deer.AddComponent<BoxCollider>();
        deerBody.center = new Vector3(0, 0, 0);
        deerBody.size = new Vector3(1, 1.5f, 2);
        deer.AddComponent<ManagerBotState>();
        deer.AddComponent<NavMeshAgent>();
        deer.AddComponent<ThirdPersonCharacter>();
        var ai = deer.AddComponent<AIBotPathMovingEscape>();
        ai.pathWayPoints = path;
        // The AI receives the hunter's CharacterController.
        ai.characterControl = controller;
        var model = Make<Animator>("DeerModel", deer);
        model.AddState("Alertness", 0, null, "Alertness", ScriptableObject.CreateInstance<Alertness>());
        model.AddState("death", 1, "death", null, ScriptableObject.CreateInstance<AnimalDeath>());
        var wildfowl = deer.AddComponent<GetWildfowl>();
        wildfowl.mainPlayer = player;
        wildfowl.botPlayer = deerPlayer;
        wildfowl.goRowAnimation = Make("DeerMark", deer, false);

        var animals = Make("Animals");
        var spawnBots = Make<SpawnBots>("SpawnBots", animals);
        // At most three deer come from the one template; new deer are parented under Herd and
        // placed at the spawn points outside the zero zones.
        spawnBots.goPrefabs = new[] { deer };
        spawnBots.parent = Make("Herd", animals).transform;
        spawnBots.useArraySpawnerPositions = true;
        spawnBots.arraySpawnerPositions = spawnPoints;
        spawnBots.zeroZones = zones;
        spawnBots.personTransform = hunter.transform;
        spawnBots.time = 5;
        spawnBots.maxGos = 3;

        var arrows = camera.gameObject.AddComponent<ArrowsToAnimals>();
        arrows.mainCamera = camera;
        arrows.spawnBots = spawnBots;
        arrows.poolArrow = Pool("Arrows", camera.gameObject, Make("Arrow", prefabs));

        var direction = Make<TestDirection>("DirectionTest", hunter);
        // The target is AnimalPath0, the first path point at (40, 1, 0).
        direction.target = path.transform.GetChild(0);
        direction.pointA = Make("PointA", direction.gameObject).transform;
        direction.pointB = Make("PointB", direction.gameObject).transform;
        direction.pointC = Make("PointC", direction.gameObject).transform;

        // The warden.
        var eger = Make("Eger");
        eger.transform.position = new Vector3(10, 1, 10);
        var egerAnimator = eger.AddComponent<Animator>();
        // The check state has two events: OnShowTicket at 0.5 and OnHideTicket at 2.5.
        egerAnimator.AddState("licenseCheck", 3, "licenseCheck", null, ScriptableObject.CreateInstance<StateCheckLicense>())
            .AddEvent(0.5f, "OnShowTicket").AddEvent(2.5f, "OnHideTicket");
        var check = eger.AddComponent<CheckLicenseScript>();
        var egerMoving = eger.AddComponent<EgerMoving>();
        check.animatorEger = egerAnimator;
        check.gameBehavior = gameBehavior;
        check.egerMoving = egerMoving;
        check.giTicket = Make("Ticket", eger, false);
        // EgerMoving and CheckLicenseScript hold each other; after interval seconds of waiting,
        // EgerMoving enables CheckLicenseScript again.
        egerMoving.checkLicenseScript = check;
        Activate();
    }
}
