/*
 * Plays the hunt scene through its timers and collection: food running out and ending the game,
 * dead animals picked up for gold and counted by name, and the game warden's licence checks. Hits
 * is added to GameBehavior to count OnEndFood calls, and Over tells whether a GameOver object
 * exists. Tests set PlayerPrefs items before StartHunt so the scene starts with them, and advance
 * time with Engine.Run.
 */
using UnityEngine;
using ObleRex.Shooter.Managers;
using ObleRex.Shooter.SinglePlayer.Characters.FirstPerson;
using Xunit;

public class HuntTests : GameTest
{
    public class Hits : MonoBehaviour { public int food; void OnEndFood() => food++; }

    static Hits Listen() => GameObject.Find("GameBehavior").AddComponent<Hits>();
    static bool Over => GameObject.Find("GameOver") != null;

    [Fact]
    public void Food()
    {
        // Three food items give 180 in foodCount, 60 apiece, and one is eaten each minute.
        PlayerPrefs.SetInt("magazine_Food", 3);
        StartHunt();
        var t = Find<FoodTimer>("FoodTimer");
        var hits = Listen();
        var fpc = Find<FirstPersonController>("Hunter");
        Assert.Equal(180, t.foodCount);
        // At 59.4 s all three remain. By 60.4 s one is gone, foodCount is 120 and the bar shows
        // 2/3.
        Engine.Run(59.4f);
        Assert.Equal(3, t.magazineInventar.GetFood());
        Engine.Run(1);
        Assert.Equal((2, 120f), (t.magazineInventar.GetFood(), t.foodCount));
        Assert.Equal(2 / 3f, t.imgeFood.fillAmount, 3);
        Engine.Run(60);
        Assert.Equal(1, t.magazineInventar.GetFood());
        Engine.Run(60);
        Assert.Equal((0, 0f), (t.magazineInventar.GetFood(), t.foodCount));
        // With the food gone, the game is not yet over. OnEndFood arrives within the next second,
        // ends the game and stops the controller, and it is not sent again over the following 5 s.
        Assert.Equal(0, hits.food);
        Assert.True(fpc.enabled);
        Engine.Run(1);
        Assert.Equal(1, hits.food);
        Assert.True(Over);
        Assert.False(fpc.enabled);
        Engine.Run(5);
        Assert.Equal(1, hits.food);
    }

    [Fact]
    public void FoodTicksKeepCarry()
    {
        StartHunt();
        var t = Find<FoodTimer>("FoodTimer");
        // Frames of 0.3 s never fall on whole seconds, so 48 is reached only if the time left over
        // after each tick is kept for the next one.
        for (int i = 0; i < 41; i++) Engine.RunFrame(0.3f); // 12.32 s since the timer started
        Assert.Equal(48f, t.foodCount);
    }

    [Fact]
    public void Collecting()
    {
        StartHunt();
        int gold = AchievementsManager.CurrentGold;
        var prefab = Find<SpawnBots>("SpawnBots").goPrefabs[0];
        var at = GameObject.Find("Hunter").transform.position;
        // Two dead copies of the first bot prefab. The near one, 4 units away, is collected within
        // 1.1 s and destroyed; the far one, 6 units away, stays and shows its marker animation.
        var near = Object.Instantiate(prefab, at + new Vector3(4, 0, 0), Quaternion.identity); // 4 units: near enough
        var far = Object.Instantiate(prefab, at + new Vector3(0, 0, 6), Quaternion.identity);
        // Renaming far to Boar puts it in the second animalData entry, since animals are counted
        // by name.
        far.name = "Boar";
        near.GetComponent<Player>().isDeath = far.GetComponent<Player>().isDeath = true;
        Engine.Run(1.1f);
        var c = Find<WildfowlCollector>("GameBehavior");
        Assert.True(near == null);
        Assert.False(far == null);
        Assert.True(far.GetComponent<GetWildfowl>().goRowAnimation.activeSelf);
        // The near one pays 50 gold and adds 1 to Progress_GetAnimals; once moved onto the hunter,
        // far pays 30 more.
        Assert.Equal((1, 0), (c.animalData[0].countDie, c.animalData[1].countDie));
        Assert.Equal("1", c.textCountWildfow.text);
        Assert.Equal(gold + 50, AchievementsManager.CurrentGold);
        Assert.Equal(1, PlayerPrefs.GetInt("Progress_GetAnimals"));
        far.transform.position = at;
        Engine.Run(1);
        Assert.Equal(gold + 80, AchievementsManager.CurrentGold);

        c.OnGetWildfowl("BoarDeer"); // substring match: counts for both
        Assert.Equal((2, 2), (c.animalData[0].countDie, c.animalData[1].countDie));
        // 160 gold is 2 × 50 + 2 × 30, for the two counts of each kind.
        Assert.Equal(160, c.GetGoldFromDieAnimals());
        Assert.Equal(3, PlayerPrefs.GetInt("Progress_GetAnimals"));
        // StoryCounterDie keeps the counts and ReStoryCounterDie puts them back after another Boar
        // has raised countWildfowl to 5. ClearCounterDie sets countWildfowl to 0.
        c.StoryCounterDie();
        c.OnGetWildfowl("Boar");
        Assert.Equal(5, c.countWildfowl);
        c.ReStoryCounterDie();
        Assert.Equal((2, 2), (c.animalData[0].countDie, c.animalData[1].countDie));
        c.ClearCounterDie();
        Assert.Equal(0, c.countWildfowl);
    }

    [Fact]
    public void Warden()
    {
        Engine.LoadScene(1);
        var check = Find<CheckLicenseScript>("Eger");
        // The interval is set before the first frame so the warden uses it from the start; the
        // first check begins at once.
        check.egerMoving.interval = 10;
        Engine.RunFrame(0.02f);
        Find<Magazine>("Magazine").OnClickBtnClose();
        var fpc = Find<FirstPersonController>("Hunter");
        Assert.True(check.animatorEger.GetCurrentAnimatorStateInfo(0).IsName("licenseCheck"));
        Assert.False(check.giTicket.activeSelf);
        // The ticket shows from 0.5 s to 2.5 s into the check.
        Engine.Run(0.5f);
        Assert.True(check.giTicket.activeSelf);
        Engine.Run(2);
        Assert.False(check.giTicket.activeSelf);
        Engine.Run(0.5f); // check over with a licence: the hunt goes on
        Assert.False(check.enabled);
        Assert.False(Over);
        Assert.True(fpc.enabled);

        // With the licence taken away, the next check is due 10 s after the last one: not at 9.8
        // s, but by 10.1 s. Three seconds into that check the game is over.
        PlayerPrefs.SetInt("magazine_License", 0);
        Engine.Run(9.8f);
        Assert.False(check.enabled);
        Engine.Run(0.3f);
        Assert.True(check.enabled);
        Assert.True(check.animatorEger.GetCurrentAnimatorStateInfo(0).IsName("licenseCheck"));
        Engine.Run(3);
        Assert.True(Over);
        Assert.False(fpc.enabled);
    }
}
