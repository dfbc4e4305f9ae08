// The card character's rules (PlayerCharacter) that the card texts rest on, on the shipped database.
using System.Linq;
using UnityEngine;
using Xunit;

public class CharacterRulesTests : SceneTest
{
    static PlayerCharacter Character(string key) =>
        Resources.Load<PlayerCardDatabase>("PlayerCardDatabase").characters.Single(c => c.key == key);

    [Fact]
    public void AverageTakesTheSixStatsOfThePosition()
    {
        Assert.Equal(8.5f, Character("felix").GetAverage(), 3);     // goalkeeper: reflexes and reach
        Assert.Equal(9.5f, Character("leonel").GetAverage(), 3);    // striker: defense and stamina
    }

    [Fact]
    public void LevelsGrowStatsTowardsTheMaxWithinTheRarityCaps()
    {
        PlayerCharacter c = Character("leonel");
        c.LevelUp();
        // Common: 13 levels, growth 1 -> one twelfth of the way from 14 to 20.
        Assert.Equal(14.5f, c.currentShot, 3);
        for (int i = 0; i < 20; i++) c.LevelUpTest();
        Assert.Equal(13, c.level);
        Assert.Equal(20f, c.currentSpeed, 3);
        c.AddCopies(5000);
        Assert.False(c.CanLevelUp());
        for (int i = 0; i < 20; i++) c.LevelDown();
        Assert.Equal(1, c.level);
        c.RemoveCopies(10000);
        Assert.Equal(0, c.copies);
    }
}
