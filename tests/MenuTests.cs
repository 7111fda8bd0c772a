/*
 * Drives the main menu scene through the engine harness and checks level purchase, the order of
 * level locks, scene loading, the delayed switch to the map and the persistent background. OpenMap
 * loads scene 0, runs one frame, presses the map button and runs 0.2 s, then returns the level
 * manager that most tests start from. Tap and Bought find level buttons and purchase flags by
 * appending the level number to a fixed prefix, so level 1 means "Select1" and "LocationIsBuy1".
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using Xunit;

public class MenuTests : GameTest
{
    static ManagerLocation OpenMap()
    {
        Engine.LoadScene(0);
        Engine.RunFrame(0.02f);
        Find<GotoMapScene>("GotoMapScene").OnBtnClick_GoToMapScene();
        Engine.Run(0.2f);
        return Find<ManagerLocation>("Levels");
    }

    static void Tap(ManagerLocation m, int level) => m.OnClickLocation(GameObject.Find("Select" + level));
    static bool Bought(int level) => PlayerPrefs.GetInt("LocationIsBuy" + level) == 1;

    [Fact]
    public void LevelSelectAndPurchase()
    {
        var m = OpenMap();
        Assert.True(Bought(0));
        // With 150 gold the asserts below expect 50 left after buying level 1, so level 1 costs
        // 100.
        AchievementsManager.AddGold(150);
        Tap(m, 1);
        Assert.True(Bought(1));
        Assert.Equal(50, AchievementsManager.CurrentGold);
        Assert.Equal("50", m.txtGold.text);
        Assert.Same(m.soundBuy, m.audioSource.clip);
        var d = m.arraDataUILocation;
        // After the purchase, level 1 shows no coin, basket or lock, level 2 becomes buyable, and
        // level 3 stays locked until level 2 is bought.
        Assert.False(d[1].goCoin.activeSelf || d[1].goBascet.activeSelf || d[1].goLock.activeSelf);
        Assert.True(d[2].goCoin.activeSelf && d[2].goBascet.activeSelf && !d[2].goLock.activeSelf);
        Assert.True(d[3].goLock.activeSelf);
        // A second tap on an owned level selects it and starts loading instead of charging again,
        // so gold stays at 50.
        Tap(m, 1);
        Assert.Equal(1, ManagerLocation.currentIndexLocation);
        Assert.True(GameObject.Find("Loading"));
        Assert.Equal(50, AchievementsManager.CurrentGold);
    }

    [Fact]
    public void LockAndPurchaseOrder()
    {
        var m = OpenMap();
        // 300 gold covers level 1 (100) and level 2 (200) together and leaves 0, which then blocks
        // level 3.
        AchievementsManager.AddGold(300);
        Tap(m, 2); // locked while level 1 is unbought
        Assert.False(Bought(2));
        Assert.Equal(300, AchievementsManager.CurrentGold);
        Assert.Same(m.soundErr, m.audioSource.clip);
        Tap(m, 1);
        Tap(m, 2); // cost 200 equals the balance
        Assert.True(Bought(2));
        Assert.Equal(0, AchievementsManager.CurrentGold);
        Tap(m, 3); // unaffordable
        Assert.False(Bought(3));
        Assert.Same(m.soundErr, m.audioSource.clip);
        Assert.Equal(0, AchievementsManager.CurrentGold);
        // No tap in this test starts loading, because every tap here is a purchase or a refusal.
        Assert.Null(GameObject.Find("Loading"));
    }

    [Fact]
    public void SceneLoading()
    {
        var m = OpenMap();
        Tap(m, 0);
        var text = Find<Text>("LoadingText");
        // After one frame the loading text shows 30%.
        Engine.RunFrame(0.02f);
        Assert.Equal("Loading... 30%", text.text);
        // A further 0.1 s is enough for the hunting scene to replace the menu.
        Engine.Run(0.1f);
        Assert.Null(GameObject.Find("MainMenu"));
        Assert.True(GameObject.Find("Hunter"));
    }

    [Fact]
    public void MapMenuSwitch()
    {
        Engine.LoadScene(0);
        Engine.RunFrame(0.02f);
        var go = Find<GotoMapScene>("GotoMapScene");
        var panel = GameObject.Find("MainPanel");
        go.OnBtnClick_GoToMapScene();
        // The switch is delayed: at 0.08 s the main panel is still shown, and by 0.12 s it is
        // hidden, the map is active and the menu state is Levels.
        Engine.Run(0.08f);
        Assert.True(panel.activeSelf);
        Assert.False(go.goMapScene.activeSelf);
        Engine.Run(0.04f);
        Assert.False(panel.activeSelf);
        Assert.True(go.goMapScene.activeSelf);
        Assert.Equal(MainMenu.State.Levels, MainMenu.Instance.state);
        // Showing the panel again by hand checks that the hide fires once per button press and not
        // on every frame.
        panel.SetActive(true);
        Engine.Run(0.2f);
        Assert.True(panel.activeSelf); // once per raise
        go.OnBtnClick_GoToMapScene();
        Engine.Run(0.08f);
        Assert.True(panel.activeSelf); // a new raise waits again
        Engine.Run(0.04f);
        Assert.False(panel.activeSelf);
    }

    [Fact]
    public void MenuSelector()
    {
        var m = OpenMap();
        var s = Find<UISelectObject>("Selector");
        // Clicking Level3 moves the selector to (300,0,0), and a later click on Select4 leaves it
        // there.
        s.OnClick(GameObject.Find("Level3"));
        Assert.Equal(new Vector3(300, 0, 0), s.transform.position);
        s.OnClick(GameObject.Find("Select4"));
        Assert.Equal(new Vector3(300, 0, 0), s.transform.position);
    }

    [Fact]
    public void PersistentBackground()
    {
        Engine.LoadScene(0);
        Engine.RunFrame(0.02f);
        // The background clone made on the first load must survive two more loads, including a
        // switch to scene 1, and remain the only copy, so reloading scene 0 does not add a
        // duplicate.
        var bg = GameObject.Find("Background(Clone)");
        Engine.LoadScene(0);
        Engine.RunFrame(0.02f);
        Engine.LoadScene(1);
        Engine.RunFrame(0.02f);
        Assert.True(bg.activeInHierarchy);
        int n = 0;
        foreach (var r in SceneManager.GetActiveScene().GetRootGameObjects())
            foreach (var t in r.GetComponentsInChildren<Transform>(true))
                if (t.name == "Background(Clone)") n++;
        Assert.Equal(1, n);
    }
}
