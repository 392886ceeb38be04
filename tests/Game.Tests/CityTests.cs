using UnityEngine;
using Xunit;

public class CityTests
{
    public CityTests() => Fresh.Start();

    [Fact]
    public void RaceStartRevealsTheCarAfterFiveSeconds()
    {
        var scene = CityScene.Build();
        scene.Start();
        Assert.StartsWith("STAGE:1-1", scene.Shown("raceText"));
        Assert.Equal(0, Camera.main.cullingMask);
        Host.Run(5.1f);
        Assert.True(scene.manager.GameStartOK());
        Assert.NotNull(GameObject.FindWithTag("Player"));
    }
}
