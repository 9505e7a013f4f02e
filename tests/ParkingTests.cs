using UnityEngine;
using Xunit;

public class ParkingTests : EngineTest
{
    [Fact]
    public void ParkingTheOnlyTruckEndsTheLevelWithItsReward()
    {
        ParkingLevel level = ParkingLevel.Build(5, 1);
        Engine.Run(0.5f);
        level.Park(0);

        Assert.Equal("Green", level.spots[0].GetComponent<Renderer>().material.name);
        Assert.False(level.spots[0].gameObject.activeSelf);
        Assert.True(level.scene.nextPanel.activeSelf);
        Assert.Equal("5", level.scene.numLevelCompleteText.text);
        Assert.Equal("500", level.scene.totalRewardText.text);
        Assert.Equal(500, PlayerPrefs.GetInt("StoreTotalValue"));
        Assert.Equal("ThreeStars", level.stars.sprite.name);
        Assert.Equal(3, PlayerPrefs.GetInt("Level5"));
    }
}
