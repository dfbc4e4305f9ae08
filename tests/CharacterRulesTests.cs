// The card character's rules (PlayerCharacter), on the characters of the shipped database.
using System.Linq;
using UnityEngine;
using Xunit;

public class CharacterRulesTests : SceneTest
{
    static PlayerCharacter Character(string key) =>
        Resources.Load<PlayerCardDatabase>("PlayerCardDatabase").characters.Single(c => c.key == key);

    [Fact]
    public void DatabaseHoldsTheTenCharactersWithTheirPositions()
    {
        PlayerCharacter[] all = Resources.Load<PlayerCardDatabase>("PlayerCardDatabase").characters;
        Assert.Equal(new[] { 1, 2, 4, 5, 7, 8, 9, 10, 12, 13 }, all.Select(c => c.id).OrderBy(i => i));
        Assert.Equal(FootballPosition.Goalkeeper, Character("felix").position);
        Assert.Equal(FootballPosition.Striker, Character("leonel").position);
        Assert.Same(all[0].playerVisualsData, all[9].playerVisualsData);
    }

    [Fact]
    public void AverageUsesTheStatsOfThePosition()
    {
        PlayerCharacter keeper = Character("felix");
        Assert.Equal((keeper.baseShot + keeper.baseSpeed + keeper.baseDribble + keeper.basePass + keeper.baseReflexes + keeper.baseReach) / 6f, keeper.GetAverage(), 3);
        PlayerCharacter striker = Character("leonel");
        Assert.Equal((striker.baseShot + striker.baseSpeed + striker.baseDribble + striker.basePass + striker.baseDefense + striker.baseStamina) / 6f, striker.GetAverage(), 3);
    }

    [Fact]
    public void LevelUpSpendsCopiesAndGrowsStatsTowardsTheMax()
    {
        PlayerCharacter c = Character("leonel");
        c.copies = 3;
        Assert.Equal(2, c.copiesRequired);
        c.LevelUp();
        Assert.Equal(2, c.level);
        Assert.Equal(1, c.copies);
        Assert.Equal(4, c.copiesRequired);
        // Common: 13 levels, growth 1 -> one twelfth of the way to 20.
        Assert.Equal(c.baseShot + (20f - c.baseShot) / 12f, c.currentShot, 3);

        c.LevelUp();
        Assert.Equal(2, c.level);
        Assert.False(c.CanLevelUp());
    }

    [Fact]
    public void DebugLevelsAndCopiesStayInRange()
    {
        PlayerCharacter c = Character("rayo");
        for (int i = 0; i < 20; i++) c.LevelUpTest();
        Assert.Equal(CardRarity.Common.GetMaxLevel(), c.level);
        Assert.Equal(20f, c.currentSpeed, 3);
        c.AddCopies(500);
        Assert.False(c.CanLevelUp());
        for (int i = 0; i < 20; i++) c.LevelDown();
        Assert.Equal(1, c.level);
        c.RemoveCopies(1000);
        Assert.Equal(0, c.copies);
    }
}
