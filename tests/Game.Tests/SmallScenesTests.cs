/*
 * Builds objects the way a scene holds them and checks the mode select screen, the ending camera
 * and the background music. Host supplies key presses and time, and records scene loads and
 * one-shot sounds.
 */
using System;
using UnityEngine;
using Xunit;

/// <summary>Builds an object as a scene file holds it: inactive, component added, fields set, then active.</summary>
static class SmallScene
{
    /// <summary>
    /// The component is added while inactive, so Awake and OnEnable run only on activation, after
    /// set has filled its fields.
    /// </summary>
    public static T Build<T>(string name, Action<T> set = null) where T : MonoBehaviour, new()
    {
        var g = new GameObject(name);
        g.SetActive(false);
        var c = g.AddComponent<T>();
        set?.Invoke(c);
        g.SetActive(true);
        return c;
    }
}

public class SmallScenesTests
{
    public SmallScenesTests() => Fresh.Start();

    [Fact]
    public void ModeSelectAnyKeyPlaysTheSoundOnceAndLoadsCityTwoSecondsLater()
    {
        var sound = new AudioClip();
        var select = SmallScene.Build<ModeSelect>("ModeSelect", m => { m.gameObject.AddComponent<AudioSource>(); m.buttonSound = sound; });
        // The first key plays the sound once and starts the wait, and the second key adds nothing.
        Host.Press("y");
        Host.Frame();
        Host.Press(KeyCode.Z);
        // No load has happened by 1.9 seconds, City is loaded by 2.1, and two more seconds bring
        // no second load.
        Host.Run(1.9f);
        Assert.Equal(new[] { sound }, select.GetComponent<AudioSource>().OneShots);
        Assert.Empty(Host.LoadedScenes);
        Host.Run(0.2f);
        Host.Run(2f);
        Assert.Equal(new[] { "City" }, Host.LoadedScenes);
    }

    [Fact]
    public void EndingHoldsTheCameraAtSixteenThenTheCarLeavesThenOnlyAKeyLoadsTitle()
    {
        GameObject endText = new GameObject("EndText"), anyKey = new GameObject("AnyKeyText"),
            normal = new GameObject("NormalCar"), forward = new GameObject("ForwardCar");
        forward.transform.position = new Vector3(60, 0, 0);
        var cam = SmallScene.Build<CameraMove>("Main Camera", c =>
        {
            c.transform.rotation = Quaternion.Euler(0, 90, 0); // looks along +x, the road out
            c.moveSpeed = 8f; c.endText = endText; c.anyKeyText = anyKey; c.normalCar = normal; c.fowardCar = forward;
        });
        // At moveSpeed 8 the camera reaches y 8 in one second and stops exactly at 16, where the
        // end text and forward car appear.
        Host.Run(1f);
        Assert.Equal(8f, cam.transform.position.y, 2);
        Assert.False(endText.activeSelf || forward.activeSelf || anyKey.activeSelf);

        Host.Run(1.2f);
        Assert.Equal(16f, cam.transform.position.y);
        Assert.True(endText.activeSelf && forward.activeSelf && !normal.activeSelf);
        // A key pressed before the prompt shows does nothing.
        Host.Press("y");
        Host.Frame();
        Assert.Empty(Host.LoadedScenes);
        Assert.False(anyKey.activeSelf);

        // Within the next second the forward car is destroyed and the prompt appears. Only then
        // does a key load Title.
        Host.Run(1f);
        Assert.True(forward == null);
        Assert.True(anyKey.activeSelf);
        Assert.Empty(Host.LoadedScenes);
        Host.Press("y");
        Host.Frame();
        Assert.Equal("Title", Host.LoadedScene);
    }

    [Fact]
    public void BgmSetsOneOfItsClipsAndPlaysIt()
    {
        var clips = new[] { new AudioClip(), new AudioClip(), new AudioClip() };
        // After a frame the source holds one of the clips and is playing.
        var bgm = SmallScene.Build<BGM>("BGM", b => { b.gameObject.AddComponent<AudioSource>(); b.bgm = clips; });
        Host.Frame();
        var source = bgm.GetComponent<AudioSource>();
        Assert.Contains(source.clip, clips);
        Assert.True(source.isPlaying);
    }
}
