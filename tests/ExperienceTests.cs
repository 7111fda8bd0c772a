/*
 * Checks GameManagmentHelper's level thresholds, awards and item prices. The first test uses the
 * helper as the menu scene sets it up; the second sets one up by hand through init and changes the
 * award type and coefficients between checks.
 */
using UnityEngine;
using Xunit;

public class ExperienceTests : GameTest
{
    [Fact]
    public void ExperienceAndPrices()
    {
        Engine.LoadScene(0);
        Engine.RunFrame(0.02f);
        var h = Find<GameManagmentHelper>("GameManagmentHelper");
        // 24 units of play, thresholds 0, 21, 106, 298, 638; a life's exp is 10*(0+1+...+23) = 2760
        Assert.Equal(3, h.getLevel(500));
        Assert.Equal(6, h.getMaxLevel());
        Assert.Equal(20f, h.getAward(4));
        Assert.Equal(5f * (5 + 6 + 7 + 8), h.getItemCost(2, 5));
    }

    [Fact]
    public void LevelsAwardsAndCosts()
    {
        var h = new GameObject("Helper").AddComponent<GameManagmentHelper>();
        h.init(1440, 60, 7, 10); // 24 units, thresholds 0, 10, 52, ... 2127, 2971
        Assert.Equal(0, h.getLevel(0));
        Assert.Equal(0, h.getLevel(9));
        Assert.Equal(1, h.getLevel(10));
        Assert.Equal(1, h.getLevel(51));
        Assert.Equal(2, h.getLevel(52));
        Assert.Equal(8, h.getMaxLevel()); // exp 2760
        h.awardType = GameManagmentHelper.AWARD_QUAD;
        h.awardСfs = new[] { 1f, 2f };
        // With the quadratic award and coefficients 1 and 2, level 4 gives 33, which is 1 + 2 ×
        // 4²; award type 0 gives nothing.
        Assert.Equal(33f, h.getAward(4));
        h.awardType = 0;
        Assert.Equal(0f, h.getAward(4));
        h.awardType = GameManagmentHelper.AWARD_LINEAR;
        // 24 / 5 = 4 units an item: the second covers units 5..8
        Assert.Equal(5f + 6 + 7 + 8, h.getItemCost(2, 5));
        Assert.Equal(0f, h.getItemCost(2, 5, 3)); // rest clamped to 0..1, that share of the cost off
        // A rest of −1 clamps to 0, so nothing comes off the 26.
        Assert.Equal(26f, h.getItemCost(2, 5, -1));
    }
}
