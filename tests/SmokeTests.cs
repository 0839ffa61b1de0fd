using UnityEngine;
using Xunit;

public class SmokeTests : GameTest
{
    [Fact]
    public void LevelRuns()
    {
        Level level = World.Level();
        Host.Run(1f);
        Assert.Equal(100, level.character.maxHP);
    }
}
