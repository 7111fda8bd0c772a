/*
 * Exercises the in-game shop in scene 1: opening and closing it, purchases, refusals, licence
 * badges, per-level wear of licences, and ammo use with snapshot replay. Item counts live in
 * PlayerPrefs under "magazine_" plus the item id, so tests read and set them directly to reach a
 * state quickly. Open loads scene 1 and runs one frame, after which a fresh profile holds one
 * licence, one food, two shotgun shells and 285 gold. Buy clears the audio clip first, so a check
 * for soundBuy or soundErr reflects only that purchase.
 */
using System;
using UnityEngine;
using Xunit;

public class ShopTests : GameTest
{
    static int Count(string id) => PlayerPrefs.GetInt("magazine_" + id);
    static int Gold => AchievementsManager.CurrentGold;
    /// <summary>
    /// Array.Find returns null when no item has the id, so Buy with an unknown id throws when it
    /// reads goBtnBuy.
    /// </summary>
    static Magazine.Item It(Magazine m, string id) => Array.Find(m.items, i => i.item == id);
    static void Buy(Magazine m, string id) { m.audioSource.clip = null; m.OnBtnClick_BuyItem(It(m, id).goBtnBuy); }

    static Magazine Open()
    {
        Engine.LoadScene(1);
        Engine.RunFrame(0.02f);
        return Find<Magazine>("Magazine");
    }

    [Fact]
    public void Shop()
    {
        var m = Open();
        // goActive[0] is the HUD object that the shop hides while open and shows again on close.
        var hud = m.goActive[0];
        Assert.Equal(1, Count("License"));
        Assert.Equal(1, Count("Food"));
        Assert.Equal(2, Count("ammoShotGun"));
        Assert.Equal(285, Gold); // 300 granted, food (10) and shotgun ammo (5) top-ups charged
        Assert.Equal("285", m.allGold.text);
        // While the shop is open, player movement, the HUD and the main camera are off, and a
        // blurred background image is shown.
        Assert.False(m.player.firstPersonController.enabled);
        Assert.False(hud.activeSelf);
        Assert.True(m.effectBlur.enabled);
        Assert.False(m.mainCamera.enabled);
        Assert.True(m.imageBackGroundImage.gameObject.activeSelf);
        Assert.NotNull(m.imageBackGroundImage.texture);

        var food = It(m, "Food");
        // Food costs 10: gold goes from 285 to 275, the count goes from 1 to 2, and the row text
        // and status icon update.
        Buy(m, "Food");
        Assert.Equal(2, Count("Food"));
        Assert.Equal("2", food.txtCostCount.text);
        Assert.True(food.goIcoStatus.activeSelf);
        Assert.Equal(275, Gold);
        Assert.Equal("275", m.allGold.text);
        Assert.Same(m.soundBuy, m.audioSource.clip);

        // The karabin costs 200 (275 down to 75) and marks the weapon as bought.
        Buy(m, "Karabin");
        Assert.True(m.karabin.isBuy);
        Assert.True(It(m, "Karabin").goIcoStatus.activeSelf);
        Assert.Equal(75, Gold);
        // One ammo pack adds 10 rounds, which the karabin splits into 5 loaded and 5 in reserve,
        // while the shotgun's 2 shells stay loaded with none in reserve.
        Buy(m, "ammoKarabin");
        Assert.Equal(10, Count("ammoKarabin"));
        Assert.Equal((5, 5), (m.karabin.ammo, m.karabin.allAmmo));
        Assert.Equal((2, 0), (m.shotGun.ammo, m.shotGun.allAmmo));

        // Zeroing the culling mask shows that closing the shop resets it to -1 (every layer) as
        // well as turning the camera, HUD and controls back on.
        m.mainCamera.cullingMask = 0;
        m.OnClickBtnClose();
        Assert.True(m.mainCamera.enabled);
        Assert.Equal(-1, m.mainCamera.cullingMask);
        Assert.True(hud.activeSelf);
        Assert.True(m.player.firstPersonController.enabled);
        Assert.False(m.effectBlur.enabled);
        Assert.False(m.gameObject.activeSelf);
        Assert.False(m.imageBackGroundImage.gameObject.activeSelf);
    }

    [Fact]
    public void RefusalsAndStackLimits()
    {
        var m = Open();
        Buy(m, "License"); // single item already owned
        Assert.Equal((1, 285), (Count("License"), Gold));
        Assert.Same(m.soundErr, m.audioSource.clip);

        // At 50, the karabin-ammo maxItems, a purchase is refused without charging.
        PlayerPrefs.SetInt("magazine_ammoKarabin", 50);
        Buy(m, "ammoKarabin"); // at maxItems
        Assert.Equal((50, 285), (Count("ammoKarabin"), Gold));
        Assert.Same(m.soundErr, m.audioSource.clip);
        // One below the limit the purchase still adds the full 10, reaching 59, and charges 10.
        PlayerPrefs.SetInt("magazine_ammoKarabin", 49);
        Buy(m, "ammoKarabin"); // below maxItems: the whole buyCount goes on top
        Assert.Equal((59, 275), (Count("ammoKarabin"), Gold));
        Assert.Same(m.soundBuy, m.audioSource.clip);

        // 285 minus 80 leaves 195, five short of the karabin's 200, so the purchase is refused.
        AchievementsManager.RemoveGold(80);
        Buy(m, "Karabin");
        Assert.Equal((0, 195), (Count("Karabin"), Gold));
        Assert.False(m.karabin.isBuy);
        Assert.Same(m.soundErr, m.audioSource.clip);
        AchievementsManager.AddGold(5);
        Buy(m, "Karabin"); // gold equal to the cost is enough
        Assert.Equal((1, 0), (Count("Karabin"), Gold));
        // With 0 gold, food at 10 is refused.
        Buy(m, "Food");
        Assert.Equal((1, 0), (Count("Food"), Gold));
        Assert.Same(m.soundErr, m.audioSource.clip);
        // With 5 gold a shotgun ammo pack costing 5 is bought, and it adds 10 shells (2 becomes
        // 12).
        AchievementsManager.AddGold(5);
        Buy(m, "ammoShotGun");
        Assert.Equal((12, 0), (Count("ammoShotGun"), Gold));
        Assert.Same(m.soundBuy, m.audioSource.clip);
    }

    [Fact]
    public void LicenceBadges()
    {
        // Each case c grants one licence kind, or none when c is 3, and expects only badge c to be
        // shown; HaveLicensed is true for all three licence kinds.
        string[] ids = { "License", "PremiumLicense", "MultiPremiumLicense", null };
        for (int c = 0; c < 4; c++)
        {
            Engine.LoadScene(1);
            PlayerPrefs.DeleteAll();
            PlayerPrefs.SetInt("magazine_License", 0); // not a first run: no licence granted
            var m = Find<Magazine>("Magazine");
            if (ids[c] != null)
            {
                // Renaming the License row's id before the first frame lets that one row represent
                // each licence kind.
                It(m, "License").item = ids[c];
                PlayerPrefs.SetInt("magazine_" + ids[c], 1);
            }
            // The frame runs only after the prefs are set, so the shop starts from this state.
            Engine.RunFrame(0.02f);
            var badges = new[] { m.standartLicensed, m.premium, m.multiPremium, m.noLicenzed };
            for (int b = 0; b < 4; b++) Assert.Equal(b == c, badges[b].activeSelf);
            Assert.Equal(c < 3, m.HaveLicensed());
        }
    }

    [Fact]
    public void LevelWear()
    {
        var m = Open();
        Magazine.Item lic = It(m, "License"), kar = It(m, "Karabin");
        kar.isUsingGroupBuyLevel = true; // same group 0, larger limit
        kar.levelСountUsingBuyLevel = 5;
        m.UsingItemsByLevel(); // karabin not owned: the licence wears
        Assert.Equal((1, 0), (lic.UsingLevel, kar.UsingLevel));
        PlayerPrefs.SetInt("magazine_Karabin", 1);
        // Once the karabin is owned, the grouped item with the larger limit takes the wear and the
        // licence stays at 1.
        m.UsingItemsByLevel();
        Assert.Equal((1, 1), (lic.UsingLevel, kar.UsingLevel));
        kar.isUsingGroupBuyLevel = false;
        // With the karabin ungrouped again only the licence wears, reaching 2 of its limit of 3.
        m.UsingItemsByLevel();
        Assert.Equal((2, 1), (lic.UsingLevel, Count("License")));
        m.UsingItemsByLevel(); // at the limit of 3 one licence is spent
        Assert.Equal((0, 0), (lic.UsingLevel, Count("License")));
        m.UsingItemsByLevel(); // none owned: nothing wears
        Assert.Equal(0, lic.UsingLevel);
        PlayerPrefs.SetInt("magazine_License", 1);
        // With one licence owned again, destroying the shop leaves the licence's wear counter at
        // 1.
        UnityEngine.Object.DestroyImmediate(m.gameObject);
        Assert.Equal(1, lic.UsingLevel);
    }

    [Fact]
    public void ShootSomeGunAndReplay()
    {
        var m = Open();
        Assert.False(m.ShootSomeGun(1)); // no karabin ammo
        Assert.Equal(0, Count("ammoKarabin"));
        // Weapon 0 uses a shotgun shell: the count goes from 2 to 1 and the row text follows.
        Assert.True(m.ShootSomeGun(0));
        Assert.Equal(1, Count("ammoShotGun"));
        Assert.Equal("1", It(m, "ammoShotGun").txtCostCount.text);
        Assert.True(m.ShootSomeGun(7)); // no item for this weapon

        // Closing saves a snapshot that holds 3 food and 1 shell, so after eating and firing,
        // ReplayAction brings both counts back, but the licence keeps the 0 set afterwards.
        PlayerPrefs.SetInt("magazine_Food", 3);
        m.OnClickBtnClose(); // saves the snapshot
        m.UseFood();
        m.ShootSomeGun(0);
        PlayerPrefs.SetInt("magazine_License", 0);
        // Disabling the food timer first shows that replay turns it back on with a foodCount of
        // 180.
        m.foodTimer.enabled = false;
        m.ReplayAction();
        Assert.Equal((3, 1, 0), (Count("Food"), Count("ammoShotGun"), Count("License")));
        Assert.Equal("3", It(m, "Food").txtCostCount.text);
        Assert.True(m.foodTimer.enabled);
        Assert.Equal(180, m.foodTimer.foodCount);
        Assert.False(It(m, "ammoKarabin").goIcoStatus.activeSelf); // count 0: no status icon
        Assert.True(It(m, "Food").goIcoStatus.activeSelf);
    }
}
