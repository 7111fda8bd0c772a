/*
 * Drives deer bots in the hunt scene and checks their states: alarm and escape from a close
 * hunter, walking a path with idle stops, and alarm by distance and by the hunter's movement mode.
 * It also covers a flock's reaction to damage, death, spawning, zero zones that refuse spawns, and
 * the camera arrows pointing at far animals. Hunt seeds Random, starts the hunt and, unless told
 * otherwise, turns the spawner off and puts the hunter at (0, 1, 0), so only bots placed by Bot or
 * Deer exist. The tests compare states by enum order and treat anything below Alerness as not
 * alarmed.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;
using ObleRex.Shooter.Managers;
using ObleRex.Shooter.SinglePlayer.Characters.Bot;
using ObleRex.Shooter.SinglePlayer.Characters.FirstPerson;
using S = AIBotPathMovingEscapeForBirds.StateAnimal;

public class AnimalTests : GameTest
{
    SpawnBots bots; Transform hunter; ManagerFPCState fpc;
    void Hunt(bool still = true)
    {
        // Seed 1 makes the scene's random choices repeat from run to run.
        Random.InitState(1);
        StartHunt();
        bots = Find<SpawnBots>("SpawnBots");
        bots.enabled = !still;
        hunter = GameObject.Find("Hunter").transform;
        fpc = hunter.GetComponent<ManagerFPCState>();
        if (still) hunter.position = new Vector3(0, 1, 0);
    }
    /// <summary>
    /// Takes a bot from the spawner's pool at p with the given yaw, under the Herd object; Deer
    /// places it at height 1 and returns its escape AI.
    /// </summary>
    GameObject Bot(Vector3 p, float yaw = 0) => bots.GetObject(p, Quaternion.Euler(0, yaw, 0), true, GameObject.Find("Herd").transform);
    AIBotPathMovingEscape Deer(float x, float z, float yaw = 0) => Bot(new Vector3(x, 1, z), yaw).GetComponent<AIBotPathMovingEscape>();

    [Fact]
    public void AnimalBehaviour()
    {
        Hunt();
        var d = Deer(0, 3);
        // The deer must move this object to each escape target it picks, so the test can follow
        // where it runs.
        var end = d.trEndPositionTest = new GameObject("End").transform;
        fpc.OnBtnClickSetWalk();
        var sides = new List<bool>();
        var last = end.position;
        bool ran = false;
        // Runs up to 1000 frames, 20 s, until the deer has sprinted in the Run state and come back
        // to Walking. At 3 units it must never pass through Alerness.
        for (int i = 0; i < 1000 && !(ran && d.stateAnimal == S.Walking); i++)
        {
            Engine.RunFrame(0.02f);
            Assert.NotEqual(S.Alerness, d.stateAnimal);
            ran |= d.stateAnimal == S.AlernessSprint && d.managerBotState.state == ManagerBotState.State.Run;
            Vector3 a = d.transform.position - hunter.position, b = end.position - d.transform.position;
            // Each time the target moves during the run, the sign of the horizontal cross product
            // of hunter-to-deer and deer-to-target tells which side of the hunter's line the
            // target lies on. For a = (0, 0, 3) and b = (1, 0, 0) it gives 3·1 − 0·0 = 3 > 0,
            // true; b = (−1, 0, 0) gives false. The first two targets must lie on opposite sides.
            if (ran && end.position != last) sides.Add(a.z * b.x - a.x * b.z > 0);
            last = end.position;
        }
        Assert.True(sides.Count >= 2 && sides[0] != sides[1]);
        Assert.Equal(S.Walking, d.stateAnimal);
        // It must end walking, at least distanceSafetAfterRun from the hunter.
        Assert.True(Vector3.Distance(d.transform.position, hunter.position) >= d.distanceSafetAfterRun);
    }

    [Fact]
    public void WalksPathAndIdlesInTurns()
    {
        Hunt();
        // At x = −30 the deer is 30 units from the still hunter; 4000 frames, 80 s, leave time for
        // several changes of state.
        var d = Deer(-30, 0);
        var seen = new List<S> { S.Walking };
        Vector3 at = default;
        for (int i = 0; i < 4000; i++)
        {
            Engine.RunFrame(0.02f);
            // seen gets a state each time the state changes, so its start is the order of states.
            if (seen[^1] != d.stateAnimal) seen.Add(d.stateAnimal);
            // at is where the first change, Walking to Idle, happened; it must lie within a unit
            // of AnimalPath3.
            if (seen.Count == 2 && at == default) at = d.transform.position;
        }
        Assert.Equal(new[] { S.Walking, S.Idle, S.Walking, S.Idle }, seen.GetRange(0, 4));
        Assert.True(Vector3.Distance(at, GameObject.Find("AnimalPath3").transform.position) < 1);
    }

    [Fact]
    public void FarBandByHunterMovement()
    {
        Hunt();
        // d, 13 units off and facing +x, is in the far band. b, at (−15, −30), is about 33.5 units
        // away, and a walking hunter must not alarm it.
        var d = Deer(13, 0, 90);
        var b = Deer(-15, -30);
        fpc.OnBtnClickSetCrawl();
        // Crawling and then moving stealthily, 1.1 s each, must leave d calm.
        Engine.Run(1.1f);
        fpc.OnBtnClickSetStealthily();
        Engine.Run(1.1f);
        Assert.True(d.stateAnimal < S.Alerness);
        fpc.OnBtnClickSetWalk();
        // Walking alarms d within 0.6 s. It then stays in Alerness for at least 4 s more and
        // sprints by 1.2 s after that.
        Engine.Run(0.6f);
        Assert.Equal(S.Alerness, d.stateAnimal);
        Assert.True(d.animator.GetBool("Alertness"));
        Assert.False(d.isMove); // looks around where it stands
        Engine.Run(4);
        Assert.Equal(S.Alerness, d.stateAnimal);
        Engine.Run(1.2f);
        Assert.Equal(S.AlernessSprint, d.stateAnimal);
        // Lets the sprint run out, for at most 20 s, then one more frame gives the state that
        // follows.
        for (int i = 0; i < 1000 && d.stateAnimal == S.AlernessSprint; i++) Engine.RunFrame(0.02f);
        Engine.RunFrame(0.02f);
        Assert.Equal(S.Walking, d.stateAnimal); // safe: the far alerts seen while alert are spent
        Assert.True(b.stateAnimal < S.Alerness);
        // The hunter is put 15 units from b and runs. Within 30 frames, 0.6 s, b must go straight
        // to AlernessSprint with no frame in Alerness.
        hunter.position = b.transform.position + new Vector3(15, 0, 0);
        fpc.OnBtnClickSetRun();
        for (int i = 0; i < 30 && b.stateAnimal < S.Alerness; i++) Engine.RunFrame(0.02f);
        Assert.Equal(S.AlernessSprint, b.stateAnimal);
    }

    [Fact]
    public void DamageFlockAndDeath()
    {
        Hunt();
        // a, b and c stand in a line at x = −30: b is 10 units from a and c is 20.
        var a = Deer(-30, 0); var b = Deer(-30, 10); var c = Deer(-30, -20);
        Engine.RunFrame(0.02f);
        // Damage sends a straight to AlernessSprint. One frame later b, 10 units away, sprints
        // too, while c at 20 stays calm.
        a.GetComponent<Player>().Damage(10, false);
        Assert.Equal(S.AlernessSprint, a.stateAnimal);
        Engine.RunFrame(0.02f);
        Assert.Equal(S.AlernessSprint, b.stateAnimal);
        Assert.True(c.stateAnimal < S.Alerness);
        // 40 damage kills b. It stops and plays the death animation at once, its state is None a
        // frame later, and its body does not move over the next second.
        b.GetComponent<Player>().Damage(40, false);
        Assert.False(b.isMove);
        Assert.True(b.GetComponentInChildren<Animator>().GetCurrentAnimatorStateInfo(0).IsName("death"));
        Engine.RunFrame(0.02f);
        Assert.Equal(S.None, b.stateAnimal);
        var fell = b.transform.position;
        Engine.Run(1);
        Assert.Equal(fell, b.transform.position);
    }

    [Fact]
    public void Spawning()
    {
        // With the spawner on and no bots placed, 1250 frames cover 25 s.
        Hunt(false);
        var times = new List<float>();
        for (int i = 0; i < 1250; i++)
        {
            int n = bots.GetActiveObjects();
            Engine.RunFrame(0.02f);
            // A rise in the active count marks a spawn; the test records the time and checks the
            // newest bot stands at height 1.
            if (bots.GetActiveObjects() > n)
            {
                times.Add(Time.time);
                Assert.Equal(1, bots.GetList[^1].transform.position.y);
            }
        }
        // Three spawns in 25 s, 5 s apart to one decimal place.
        Assert.Equal(3, times.Count);
        Assert.Equal(5, times[1] - times[0], 1);
        Assert.Equal(5, times[2] - times[1], 1);
        // After one bot is deactivated, the count is back to 3 within 5 s while the list still
        // holds 3, so the spawn reuses the pooled object instead of adding one.
        bots.GetList[0].SetActive(false);
        Engine.Run(5);
        Assert.Equal(3, bots.GetActiveObjects());
        Assert.Equal(3, bots.GetList.Count);
    }

    [Fact]
    public void ZeroZonesAndRetries()
    {
        var box = new GameObject("Z").AddComponent<BoxCollider>();
        // The box spans −2..4 along its local z and ±1 on x and y. Yaw 90 turns local z onto world
        // x and local x onto world z, so in world space it covers x −2..4, z −1..1 and y −1..1.
        box.size = new Vector3(2, 2, 6);
        box.center = new Vector3(0, 0, 1);
        box.transform.rotation = Quaternion.Euler(0, 90, 0);
        var zz = new GameObject("ZZ").AddComponent<ZeroZones>();
        zz.zeroZones = new[] { box.gameObject };
        var probe = new GameObject("P").transform;
        bool In(float x, float y, float z) { probe.position = new Vector3(x, y, z); return zz.IsZeroZones(probe); }
        // (3.5, 0, 0) lies inside. (0, 0, 1.5) would be inside the unturned box but is outside the
        // turned one, and x = −2.5 is past its end. y = 1 lies on the top face and must count as
        // outside.
        Assert.True(In(3.5f, 0, 0));
        Assert.False(In(0, 0, 1.5f));
        Assert.False(In(-2.5f, 0, 0));
        Assert.False(In(0, 1, 0));

        Hunt();
        var zone = Find<BoxCollider>("ZeroZone");
        // Grown to 200 × 20 × 200, the zone makes the creation call below add no bot.
        zone.size = new Vector3(200, 20, 200);
        Random.InitState(7);
        bots.CreateOneFromGenerator();
        float v = Random.value;
        // Reseeding with 7 and making 2000 draws of Random.Range(0, 8) reaches the same next
        // value, so the failed creation used up the random sequence exactly as those 2000 draws
        // do.
        Random.InitState(7);
        for (int i = 0; i < 2000; i++) Random.Range(0, 8);
        Assert.Equal(Random.value, v);
        Assert.Empty(bots.GetList);
        // Moved to z = −45 the zone no longer blocks, and each of four calls places a bot at (0,
        // 1, 60).
        zone.transform.position = new Vector3(0, 0, -45);
        for (int i = 0; i < 4; i++) bots.CreateOneFromGenerator();
        Assert.Equal(4, bots.GetList.Count);
        foreach (var g in bots.GetList) Assert.True(g.transform.position == new Vector3(0, 1, 60));
    }

    [Fact]
    public void ArrowsToFarAnimals()
    {
        Hunt();
        var cam = Find<Camera>("Main Camera").transform;
        var c = cam.position;
        // Bots 60 units ahead of the camera and 20 to its right, with their AI off so they stay
        // put.
        Bot(c + new Vector3(0, 0, 60)); Bot(c + new Vector3(20, 0, 0));
        foreach (var g in bots.GetList) g.GetComponent<AIBotPathMovingEscape>().enabled = false;
        var arrows = Find<PoolGameObjects>("Arrows").GetList;
        Engine.Run(0.5f);
        // After 0.5 s the pool holds two arrows. Only the first is shown, 2.5 units from the
        // camera toward the animal 60 units ahead.
        Assert.Equal(2, arrows.Count);
        Assert.True(arrows[0].activeSelf && !arrows[1].activeSelf);
        Assert.True(arrows[0].transform.position == c + new Vector3(0, 0, 2.5f));
        // After the hunter moves 2 units, the arrow is hidden when checked 0.22 s later and shown
        // again 0.22 s after that.
        hunter.position += new Vector3(2, 0, 0);
        Engine.Run(0.22f);
        Assert.False(arrows[0].activeSelf);
        Engine.Run(0.22f);
        Assert.True(arrows[0].activeSelf);
    }

    [Fact]
    public void DistanceRulesAndCameraTurn()
    {
        Hunt();
        var arrowsTo = Find<ArrowsToAnimals>("Main Camera");
        var c = arrowsTo.transform.position;
        // Here the animals are 50 units ahead and 40 to the right; at first only the first arrow
        // shows.
        Bot(c + new Vector3(0, 0, 50)); Bot(c + new Vector3(40, 0, 0));
        foreach (var g in bots.GetList) g.GetComponent<AIBotPathMovingEscape>().enabled = false;
        var arrows = Find<PoolGameObjects>("Arrows").GetList;
        Engine.Run(0.5f);
        Assert.True(arrows[0].activeSelf && !arrows[1].activeSelf);
        // With isCameraFarDistance off and animalDistance 40, a 0.9-unit move still leaves only
        // the first arrow; once the hunter moves back, both show.
        arrowsTo.isCameraFarDistance = false;
        arrowsTo.animalDistance = 40;
        hunter.position += new Vector3(0.9f, 0, 0);
        Engine.Run(0.22f);
        Assert.True(arrows[0].activeSelf && !arrows[1].activeSelf);
        hunter.position -= new Vector3(0.9f, 0, 0);
        Engine.Run(0.22f);
        Assert.True(arrows[0].activeSelf && arrows[1].activeSelf);
        // A 2° yaw turn of the hunter hides both arrows within 0.22 s.
        hunter.rotation = Quaternion.Euler(0, 2, 0);
        Engine.Run(0.22f);
        Assert.False(arrows[0].activeSelf || arrows[1].activeSelf);
    }
}
