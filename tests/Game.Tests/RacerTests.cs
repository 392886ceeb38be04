/*
 * Exercises the betting race scene run by GameManager3: the panel of thirteen rivals opens after 7
 * s, two picks and a stake are set with buttons and keys, Decide starts the race 5 s later, and
 * the finishers sent through the G trigger set the payout. Money is kept in PlayerPrefs across
 * scenes and the race number survives Host.NewScene, so tests chain scenes by Build, NewScene and
 * Build again. The helpers' waits follow these delays.
 */
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class RacerTests
{
    public RacerTests() => Fresh.Start();

    GameManager3 m;
    GameObject goal;

    /// <summary>
    /// The betting race scene "Racer" as its scene file would hold it. The bet panel holds its rows,
    /// texts and buttons; all of it is loaded together.
    /// </summary>
    void Build()
    {
        Host.ActiveScene = "Racer";
        var roots = new List<GameObject>();
        GameObject Root(string name) { var g = new GameObject(name); g.SetActive(false); roots.Add(g); return g; }
        GameObject Text(GameObject g) { g.AddComponent<TextMeshProUGUI>(); return g; }

        var cam = Root("Main Camera");
        cam.tag = "MainCamera";
        cam.AddComponent<Camera>();
        cam.AddComponent<AudioListener>();
        var track = Root("Track Generator");
        track.AddComponent<Track_Generator>();
        // One rival prefab: the scene is expected to clone it thirteen times, disable
        // CarController and TrackPoint and add CarController3 and TrackPoint2.
        var car = Host.Prefab("Rival");
        car.tag = "Enemy";
        car.AddComponent<CarController>();
        car.AddComponent<TrackPoint>();
        car.AddComponent<RCC_CarControllerV3>();
        car.AddComponent<BoxCollider>();
        var follow = Host.Prefab("FollowCamera");
        follow.AddComponent<Camera>();

        var gm = new GameObject("GameManager3");
        gm.SetActive(false);
        gm.AddComponent<AudioSource>();
        m = gm.AddComponent<GameManager3>();
        gm.AddComponent<RankManager>();
        m.trackGenerator = track;
        m.enemyCar = car;
        m.targetCam = follow;
        m.skyCam = Root("SkyCamera");
        m.skyCam.AddComponent<Camera>();
        m.skyBox = new[] { new Material { name = "Sky" } };
        m.buttonSound = new AudioClip { name = "Button" };
        m.successSound = new AudioClip { name = "Success" };
        var panel = m.betPanel = Root("BetPanel");
        // Thirteen rows per column, Name1 to Name13, under the panel, so what Shown gives for them
        // follows the panel.
        GameObject[] Rows(string name) => Enumerable.Range(1, 13).Select(i => Text(Host.Child(panel, name + i))).ToArray();
        m.nameText = Rows("Name");
        m.engineText = Rows("Engine");
        m.brakeText = Rows("Brake");
        m.rpmText = Rows("Rpm");
        m.speedText = Rows("Speed");
        m.ratioText = Rows("Ratio");
        m.moneyText = Text(Host.Child(panel, "Money"));
        m.firstName = Text(Host.Child(panel, "First"));
        m.secondName = Text(Host.Child(panel, "Second"));
        m.betText = Text(Host.Child(panel, "Bet"));
        m.buttons = new[] { "FirstButton", "SecondButton", "MoneyButton", "Decide" }
            .Select(n => Host.Child(panel, n).AddComponent<Button>()).ToArray();
        // Every other GameObject field is a text or an object of the race UI.
        foreach (var f in typeof(GameManager3).GetFields())
        {
            if (f.FieldType == typeof(GameObject) && f.GetValue(m) == null)
            {
                f.SetValue(m, Text(Root(f.Name)));
            }
        }
        // So the retry and quit choice can be read back as the Animator's Select bool.
        m.retryText.AddComponent<Animator>();
        m.quitText.AddComponent<Animator>();
        roots.Add(gm);
        Host.Load(roots);
        // The G-tagged goal is not built here; it exists after the load.
        goal = GameObject.FindWithTag("G");
    }

    static string Text(GameObject g) => g.GetComponent<TextMeshProUGUI>().text;
    static string Shown(GameObject g) => g.activeInHierarchy ? Text(g) : null;

    /// <summary>
    /// A row's four panel numbers in engine, brake, rpm, speed order.
    /// </summary>
    float[] Stats(int row) => new[] { m.engineText, m.brakeText, m.rpmText, m.speedText }.Select(t => float.Parse(Text(t[row]))).ToArray();
    /// <summary>
    /// Odds = (3300 − sum of the four stats) / divisor: a row summing 2800 gives 1.0 at 500, and
    /// 5.0 at 100, the divisor of the special race.
    /// </summary>
    float Odds(int row, int divisor = 500) => ((float)3300 - Stats(row).Sum()) / divisor;
    /// <summary>
    /// Finds the rival by the name its row shows, so rival objects carry their shown names.
    /// </summary>
    GameObject Car(int row) => GameObject.Find(Text(m.nameText[row]));
    void Goal(int row) => Car(row).SendMessage("OnTriggerEnter", goal.GetComponent<BoxCollider>());

    void Key(KeyCode key)
    {
        Host.Press(key);
        Host.Run(0.45f);
    }

    /// <summary>The money button, then S held until the bet shows the stake, then Decide.</summary>
    void Stake(int stake)
    {
        m.OnMoneyButton();
        Host.Hold(KeyCode.S);
        // Holds S one frame at a time until the bet reads the stake, giving up after 1000 frames;
        // the bet rises while S is held and stops at the money held, as the second test shows.
        for (int n = 0; n < 1000 && Shown(m.betText) != stake.ToString(); n++) Host.Frame();
        Host.Release(KeyCode.S);
        m.Decide();
    }

    /// <summary>A whole race from the scene's start: stake on the panel, the finishers through "G", result and next step.</summary>
    void Race(int stake, params int[] finishers)
    {
        // 7.1 s to the panel, 5.1 s from Decide to the start, then 3.1 s to the result and 8.1 s
        // more to the next scene, 11.2 in all.
        Host.Run(7.1f);
        Stake(stake);
        Host.Run(5.1f);
        foreach (var row in finishers) Goal(row);
        Host.Run(11.2f);
    }

    [Fact]
    public void ThirteenRivalsGetStatsAndThePanelListsTheirOddsAfterSevenSeconds()
    {
        Build();
        Assert.Equal("RACE NO.1", Shown(m.raceText));
        var cars = GameObject.FindGameObjectsWithTag("Enemy");
        Assert.Equal(13, cars.Length);
        // Every rival has its first controller pair disabled and the betting pair added.
        Assert.All(cars, c => Assert.True(!c.GetComponent<CarController>().enabled && !c.GetComponent<TrackPoint>().enabled
            && c.GetComponent<CarController3>() != null && c.GetComponent<TrackPoint2>() != null));
        // Rows stay hidden until the panel opens at 7 s.
        Assert.Null(Shown(m.nameText[0]));

        Host.Run(7.1f);
        Assert.Null(Shown(m.raceText));
        Assert.Equal(13, m.nameText.Select(Shown).Distinct().Count());
        for (int i = 0; i < 13; i++)
        {
            var rcc = Car(i).GetComponent<RCC_CarControllerV3>();
            // Each row shows its car's own RCC values, and its odds come from them.
            Assert.Equal(new[] { rcc.maxEngineTorque, rcc.maxBrakeTorque, rcc.maxEngineRPM, rcc.maxSpeed }, Stats(i));
            Assert.Equal(Odds(i).ToString("f1"), Shown(m.ratioText[i]));
        }
    }

    [Fact]
    public void PicksAndStakeAreSetOnThePanelAndDecideStartsTheRaceWithFollowCameras()
    {
        PlayerPrefs.SetInt("Money", 15);
        Build();
        Host.Run(7.1f);
        Assert.Equal("$ 15", Shown(m.moneyText));
        m.OnFirstButton();
        // S, S, W moves the first pick to row 1; two S then put the second pick on row 2.
        Key(KeyCode.S);
        Key(KeyCode.S);
        Key(KeyCode.W);
        m.OnSecondButton();
        Key(KeyCode.S);
        Key(KeyCode.S);
        Assert.Equal(Text(m.nameText[1]), Shown(m.firstName));
        Assert.Equal(Text(m.nameText[2]), Shown(m.secondName));

        Stake(5);
        Host.Frame();
        Assert.Equal("$ 15", Shown(m.moneyText));
        // Holding S for a second raises the bet only to 15, the money held.
        Host.Hold(KeyCode.S);
        Host.Run(1f);
        Host.Release(KeyCode.S);
        Assert.Equal("15", Shown(m.betText));
        // M saves 15 to Money.
        Key(KeyCode.M);
        Assert.Equal(15, PlayerPrefs.GetInt("Money"));
        Assert.NotNull(Shown(m.saveText));
        // L reloads Money, shown 2.6 s later as $ 20.
        PlayerPrefs.SetInt("Money", 20);
        Key(KeyCode.L);
        Assert.NotNull(Shown(m.loadText));
        Host.Run(2.6f);
        Assert.Equal("$ 20", Shown(m.moneyText));

        // Decide stakes once and leaves the panel: a second Decide and the load key do nothing.
        m.Decide();
        float decided = Time.time;
        m.Decide();
        Key(KeyCode.L);
        Assert.Null(Shown(m.loadText));
        Host.Run(3f);
        // The 15 staked is taken from 20.
        Assert.Equal("$ 5", Shown(m.moneyText));

        // The race starts 5 s after Decide: the bet text is up at 4.9 s and gone at 5.2 s.
        Host.Run(decided + 4.9f - Time.time);
        Assert.NotNull(Shown(m.betText));
        Host.Run(0.3f);
        Assert.Null(Shown(m.betText));
        Assert.False(m.skyCam.activeSelf);
        Assert.Equal("1." + Text(m.nameText[1]), Shown(m.betCar1));
        var cam = GameObject.Find("FollowCamera(Clone)");
        // The follow camera hangs under the car whose name the camera text shows.
        Assert.Equal(Shown(m.camNameText), cam.transform.parent.name);

        Host.Run(20f);
        // 20 s on, that camera is gone and another clone exists.
        Assert.True(cam == null);
        Assert.NotNull(GameObject.Find("FollowCamera(Clone)"));
    }

    [Fact]
    public void BothPicksHitPayDoubleTheOddsAndTheNextRaceLoads()
    {
        PlayerPrefs.SetInt("Money", 20);
        Build();
        Host.Run(7.1f);
        // The first pick stays on row 0; one S puts the second pick on row 1.
        m.OnSecondButton();
        Key(KeyCode.S);
        Stake(10);
        Host.Run(5.1f);
        Goal(0);
        Goal(1);
        Host.Frame();
        Assert.Equal("1st:" + Text(m.nameText[0]), Shown(m.firstGoalNameText));
        Assert.Equal("2nd:" + Text(m.nameText[1]), Shown(m.secondGoalNameText));

        Host.Run(3.1f);
        // Both picks finish first and second, so the pay is doubled: odds of 1.23 and 0.87 would
        // give 2 × (12 + 8) = 40 on a stake of 10.
        int pay = 2 * ((int)(10 * Odds(0)) + (int)(10 * Odds(1)));
        Assert.Equal("PAYMENT:" + pay, Shown(m.paymentText));
        Assert.NotNull(Shown(m.doubleText));
        // 20 − 10 staked + pay.
        Assert.Equal(10 + pay, PlayerPrefs.GetInt("Money"));
        Host.Run(8.1f);
        Assert.Equal("Racer", Host.LoadedScene);

        Host.NewScene();
        Build();
        Assert.Equal("RACE NO.2", Shown(m.raceText));
        Assert.Equal("$ " + (10 + pay), Shown(m.moneyText2));
        Host.Run(7.1f);
        Stake(10);
        // ForceQuit after staking loses the stake, leaving pay, and City loads 3 s later.
        m.ForceQuit();
        Host.Run(3.1f);
        Assert.Equal(pay, PlayerPrefs.GetInt("Money"));
        Assert.Equal("City", Host.LoadedScene);
    }

    [Fact]
    public void UnderTenMoneyEndsTheRunAndRetryStartsAgainFromRaceOneWithHundred()
    {
        PlayerPrefs.SetInt("Money", 20);
        Build();
        // Both picks stay on row 0 while rows 1 and 2 finish, so the stake is lost: 20 to 10.
        Race(10, 1, 2);
        Assert.Equal(10, PlayerPrefs.GetInt("Money"));
        Assert.Equal("Racer", Host.LoadedScene);

        Host.NewScene();
        Build();
        Assert.Equal("RACE NO.2", Shown(m.raceText));
        // 10 to 0, below 10, so the run ends and no scene loads at that point.
        Race(10, 1, 2);
        Assert.NotNull(Shown(m.gameOverText));
        Assert.Single(Host.LoadedScenes);
        // Y retries: Mode loads, Money is reset to 100, and the next Build is race 1 again.
        Host.Press(KeyCode.Y);
        Host.Run(5.1f);
        Assert.True(m.retryText.GetComponent<Animator>().GetBool("Select"));
        Assert.Equal("Mode", Host.LoadedScene);
        Assert.Equal(100, PlayerPrefs.GetInt("Money"));

        Host.NewScene();
        Build();
        Assert.Equal("RACE NO.1", Shown(m.raceText));
        Assert.Equal("$ 100", Shown(m.moneyText2));
    }

    [Fact]
    public void GoalBeforeTheStartIsIgnoredAndAThirdCarChangesNothing()
    {
        PlayerPrefs.SetInt("Money", 20);
        Build();
        Host.Run(7.1f);
        m.OnSecondButton();
        Key(KeyCode.S);
        Key(KeyCode.S);
        // A goal before Decide and one before the start 5 s later are both ignored.
        Goal(0);
        Stake(10);
        Goal(1);
        Host.Run(5.1f);
        Assert.Null(Shown(m.firstGoalNameText));

        Goal(0);
        Goal(1);
        // Only the first two finishers count: the first pick, row 0, hits and the second, row 2,
        // misses, so the pay is 10 × odds without doubling.
        Goal(2);
        Host.Frame();
        Assert.Equal("1st:" + Text(m.nameText[0]), Shown(m.firstGoalNameText));
        Assert.Equal("2nd:" + Text(m.nameText[1]), Shown(m.secondGoalNameText));
        Host.Run(3.1f);
        int pay = (int)(10 * Odds(0));
        Assert.Equal("PAYMENT:" + pay, Shown(m.paymentText));
        Assert.NotNull(Shown(m.secondMissText));
        Assert.Null(Shown(m.doubleText));
        Assert.Equal(10 + pay, PlayerPrefs.GetInt("Money"));
    }

    [Fact]
    public void EveryFifthRaceIsSpecialAndNoAtItsGameOverQuitsForGood()
    {
        PlayerPrefs.SetInt("Money", 50);
        // Four lost races at 10 each: 50 to 10.
        for (int race = 1; race < 5; race++)
        {
            Build();
            Race(10, 1, 2);
            Host.NewScene();
        }
        Build();
        Assert.Null(Shown(m.raceText));
        Assert.Equal("SPECIAL RACE NO.5", Shown(m.specialRaceText));
        // The special race's odds use 100 as divisor; losing it takes money to 0.
        Race(10, 1, 2);
        for (int i = 0; i < 13; i++)
        {
            Assert.Equal(Odds(i, 100).ToString("f1"), Text(m.ratioText[i]));
        }
        Assert.NotNull(Shown(m.gameOverText));
        // N quits; the later Y is ignored, and only the four earlier Racer loads took place.
        Host.Press(KeyCode.N);
        Host.Frame();
        Host.Press(KeyCode.Y);
        Host.Run(5.1f);
        Assert.True(Host.QuitAsked);
        Assert.Equal(new[] { "Racer", "Racer", "Racer", "Racer" }, Host.LoadedScenes);
    }
}
