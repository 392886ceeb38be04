/*
 * Exercises the city race scene through CityScene: each test resets the engine and statics, builds
 * and starts the scene, then advances Host's clock, moves the player car by hand and sends goal
 * and collision messages in place of physics. The checks read shown texts, the manager's HP bar
 * and private fields, PlayerPrefs and the scene the host was asked to load. Statics such as
 * LevelSelect.stageSubNumber, Garage values and Title1.modeSelect have to be set before Build for
 * the scene to see them.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class CityTests
{
    /// <summary>
    /// xUnit makes a new instance for each test, so this runs before every one and no pref or
    /// static from another test carries over.
    /// </summary>
    public CityTests() => Fresh.Start();

    /// <summary>
    /// The sub-stage is a static read while the scene is built, so it is set first; the 5.1 s then
    /// clears the five-second countdown, after which the player car exists, as the first test
    /// checks.
    /// </summary>
    static CityScene Race(int subStage = 1)
    {
        LevelSelect.stageSubNumber = subStage;
        var scene = CityScene.Build();
        scene.Start();
        Host.Run(5.1f);
        return scene;
    }

    /// <summary>
    /// Looked up by tag on each use, so it is null during the countdown.
    /// </summary>
    static GameObject Player => GameObject.FindWithTag("Player");

    // Drives the car along the road at 45 m/s, as its physics would move it.
    static void Drive(float seconds)
    {
        // Each step moves the car 0.9 on x and runs one host frame: 0.9 / 0.02 s is the 45 m/s.
        // Five seconds' worth is about 250 steps, some 225 along the road.
        for (float t = 0; t < seconds; t += 0.02f)
        {
            Player.transform.position += new Vector3(0.9f, 0f, 0f);
            Host.Frame();
        }
    }

    /// <summary>
    /// Stands in for the trigger a car raises on entering the G-tagged goal; it goes to whichever
    /// car finished, player or rival.
    /// </summary>
    static void Goal(GameObject car) => car.SendMessage("OnTriggerEnter", GameObject.FindWithTag("G").GetComponent<Collider>());

    /// <summary>
    /// A collision with a rival; each one costs HP, about a tenth of the bar in the second test.
    /// </summary>
    static void Crash() => Player.SendMessage("OnCollisionEnter", new Collision(GameObject.FindWithTag("Enemy")));

    static void GameOver(CityScene scene)
    {
        // Crashes once per frame until the game-over text is shown, so the HP is run out through
        // contacts alone.
        while (scene.Shown("gameOverText") == null) { Crash(); Host.Frame(); }
    }

    [Fact]
    public void RaceStartRevealsTheCarAfterFiveSeconds()
    {
        // Garage car index 1 is expected to spawn the Player2 prefab when the race starts.
        Garage.currentCar = 1;
        var scene = CityScene.Build();
        scene.Start();
        Assert.NotNull(GameObject.FindWithTag("G"));
        var rivals = GameObject.FindGameObjectsWithTag("Enemy");
        Assert.Equal(12, rivals.Length);
        Assert.Equal(12, rivals.Select(r => r.name).Distinct().Count());
        // Twelve rivals with distinct names, all drawn from these thirteen.
        Assert.All(rivals, r => Assert.Contains(r.name, new[] { "Gauvain", "Emmanuel", "Obadiah", "Louis", "Elick", "Ozias", "Bar", "Bruno", "Algernon", "Bradley", "Randal", "Horace", "Vyvyan" }));
        // Rivals stand at negative x, within 15 of z = 0.
        Assert.All(rivals, r => Assert.True(r.transform.position.x < 0 && System.Math.Abs(r.transform.position.z) < 15));
        Assert.Null(Player);
        Assert.StartsWith("STAGE:1-1", scene.Shown("raceText"));
        // During the countdown the main camera draws no layer.
        Assert.Equal(0, Camera.main.cullingMask);
        // Past the countdown the race has started, the player car is spawned and the stage text is
        // gone.
        Host.Run(5.1f);
        Assert.True(scene.manager.GameStartOK());
        Assert.Equal("Player2(Clone)", Player.name);
        Assert.Null(scene.Shown("raceText"));
    }

    [Fact]
    public void DrivingScoresOnTheRoadAndCostsHpOffItOrInContact()
    {
        var scene = Race();
        Drive(5f);
        // The timer reads minutes:seconds:milliseconds.
        Assert.StartsWith("00:05:", scene.Shown("timerText"));
        // Five seconds on the road give 2 of the 100 exp needed at LV1, and some score.
        Assert.Equal("2/100", scene.Shown("expText"));
        Assert.NotEqual("SCORE:0", scene.Shown("scoreText"));
        Assert.Equal(1f, scene.manager.hpBar.fill);

        // 25 sideways puts the car off the road; one second there costs about 5% of the HP bar.
        Player.transform.position += new Vector3(0f, 0f, 25f);
        Host.Run(1f);
        Assert.InRange(scene.manager.hpBar.fill, 0.94f, 0.96f);

        Player.transform.position -= new Vector3(0f, 0f, 25f);
        Host.Frame();
        // Back on the road, one contact costs about another 10%, from 0.95 to 0.85, and its text
        // clears after 2 s.
        Crash();
        Assert.InRange(scene.manager.hpBar.fill, 0.84f, 0.86f);
        Assert.NotNull(scene.Shown("contactText"));
        Host.Run(2.1f);
        Assert.Null(scene.Shown("contactText"));

        // A second near miss while the text is still up adds nothing, so two calls give 10; once 2
        // s have passed the next one adds 10 more.
        scene.manager.NearMiss();
        scene.manager.NearMiss();
        Assert.NotNull(scene.Shown("nearMissText"));
        Assert.Equal(10, Fresh.Field<int>(scene.manager, "drivePoint"));
        Host.Run(2.1f);
        scene.manager.NearMiss();
        Assert.Equal(20, Fresh.Field<int>(scene.manager, "drivePoint"));
    }

    [Fact]
    public void FinishPaysOutLevelsUpSavesAndLoadsSelection()
    {
        var scene = Race();
        // Ten seconds of racing before the finish set the time bonus checked below.
        Host.Run(10f);
        // One rival ahead, so the player places second.
        Goal(GameObject.FindWithTag("Enemy"));
        Goal(Player);
        Assert.Equal("POSITION:2", scene.Shown("positionText"));
        Assert.Equal("TIME BONUS:170", scene.Shown("timeBonusText"));
        Assert.Equal("DRIVE POINT:0", scene.Shown("drivePointText"));
        // 120 placing bonus and 170 time bonus: two level-ups, the second unlocks a car.
        Assert.Equal("LV3", scene.Shown("levelText"));
        Assert.Equal("0/150", scene.Shown("expText"));
        // HP max rises by one per level, 100 to 102, and is refilled.
        Assert.Equal("102/102", scene.Shown("hpText"));
        Assert.NotNull(scene.Shown("unlockedText"));
        // Engine torque follows the level, 600 at LV1 (see the parts test) and 621 at LV3, and is
        // set on the car too.
        Assert.Equal("MAXIMUM ENGINE TORQUE:621", scene.Shown("metText"));
        Assert.Equal(621f, Player.GetComponent<RCC_CarControllerV3>().maxEngineTorque);
        Assert.Equal("MONEY:93", scene.Shown("moneyText"));
        Assert.Equal(3, PlayerPrefs.GetInt("LV"));
        Assert.Equal(93, PlayerPrefs.GetInt("Money"));
        Assert.Equal(102, PlayerPrefs.GetInt("HPMax"));
        Assert.Equal(1, PlayerPrefs.GetInt("Possible"));
        // The clear flag is written only after the 3 s result pause, and Selection loads 3 s after
        // that.
        Assert.Equal(0, PlayerPrefs.GetInt("Clear1"));

        Host.Run(3.1f);
        Assert.Equal(1, PlayerPrefs.GetInt("Clear1"));
        Assert.Null(Host.LoadedScene);
        Host.Run(3f);
        Assert.Equal("Selection", Host.LoadedScene);
    }

    [Fact]
    public void GameOverSavesTheHighScoreAndYesRetriesWithTheStatusReset()
    {
        var scene = Race();
        Drive(2f);
        // From 2/100, 100 more exp crosses the LV1 threshold.
        scene.manager.AddExp(100);
        Assert.Equal("LV2", scene.Shown("levelText"));
        GameOver(scene);
        // Game over stores the score as HighScore and shows it.
        int high = PlayerPrefs.GetInt("HighScore");
        Assert.True(high > 0);
        Assert.Equal("HIGH SCORE:" + high, scene.Shown("highScoreText"));

        // Y at the prompt marks the retry text selected and loads City about 5 s later.
        Host.Press("y");
        Host.Frame();
        Assert.True(scene.ui["retryText"].GetComponent<Animator>().GetBool("Select"));
        Host.Run(4.9f);
        Assert.Null(Host.LoadedScene);
        Host.Run(0.2f);
        Assert.Equal("City", Host.LoadedScene);

        // A new scene without Fresh.Start, so prefs and statics are kept, yet the rerun shows LV1
        // and 100 HP after the retry.
        Host.NewScene();
        var again = Race();
        Assert.Equal("LV1", again.Shown("levelText"));
        Assert.Equal("100/100", again.Shown("hpText"));
    }

    [Fact]
    public void ContinueLoadsTheSavedStatsPlusTheGarageBonuses()
    {
        // Saved stats as a continue finds them; mode 1 makes the scene load them, the load text
        // clearing within 3.1 s.
        foreach (var (key, v) in new[] { ("MET", 630f), ("MBT", 3500f), ("HERPM", 6300f), ("MS", 150f), ("EXP", 20f) }) PlayerPrefs.SetFloat(key, v);
        foreach (var (key, v) in new[] { ("Money", 500), ("HPMax", 103), ("LV", 4), ("PNEXP", 300), ("NEXP", 550) }) PlayerPrefs.SetInt(key, v);
        Title1.modeSelect = 1;
        // Garage bonuses go on top: 630 + 10 = 640 engine torque, 150 + 40 = 190 top speed.
        Garage.carStatusNumber1 = 10;
        Garage.carStatusNumber4 = 40;
        var scene = CityScene.Build();
        scene.Start();
        Host.Run(3.1f);
        Assert.Null(scene.Shown("loadText"));
        Assert.Equal("MAXIMUM ENGINE TORQUE:640", scene.Shown("metText"));
        Assert.Equal("MAXIMUM BRAKE TORQUE:3500", scene.Shown("mbtText"));
        Assert.Equal("MAXIMUM SPEED:190", scene.Shown("msText"));
        Assert.Equal("LV4", scene.Shown("levelText"));
        // Exp shows 20 against NEXP − PNEXP = 550 − 300 = 250.
        Assert.Equal("20/250", scene.Shown("expText"));
        // Current HP starts at 100 while the saved maximum is 103.
        Assert.Equal("100/103", scene.Shown("hpText"));
        // The car gets the same summed values once it spawns.
        Host.Run(2f);
        Assert.Equal(640f, Player.GetComponent<RCC_CarControllerV3>().maxEngineTorque);
        Assert.Equal(190f, Player.GetComponent<RCC_CarControllerV3>().maxSpeed);
        Assert.Equal("MONEY:500", scene.Shown("moneyText"));
    }

    [Fact]
    public void AFittedPartCountsOnceInEveryRaceAndIsNeverSaved()
    {
        // A part worth +100 engine torque, held in a Garage static that each race adds but never
        // saves.
        Garage.carStatusNumber1 = 100;
        // Sub-stage, rivals ahead, seconds driven, and the level's engine torque at the start and
        // after the goal: a new game levels up in the first race, then a race driven 35 s is cut by
        // the demo limit, then it levels up in the next, not in the one after, and again in the last.
        foreach (var (sub, ahead, drive, start, end) in new[] { (1, 0, 0f, 600f, 621f), (2, 0, 35f, 621f, 621f), (2, 0, 0f, 621f, 631f), (3, 6, 1.5f, 631f, 631f), (4, 0, 0f, 631f, 641f) })
        {
            Host.NewScene();
            Race(sub);
            var car = Player.GetComponent<RCC_CarControllerV3>();
            // Car torque is the level's torque plus the part's 100, e.g. 621 + 100 = 721.
            Assert.Equal(start + 100f, car.maxEngineTorque);
            Host.Run(drive);
            // 5.1 s countdown plus 35 s passes the 40 s demo limit, so Title loads and this race
            // never finishes.
            if (drive == 35f) { Assert.Equal("Title", Host.LoadedScene); continue; }
            foreach (var rival in GameObject.FindGameObjectsWithTag("Enemy").Take(ahead)) Goal(rival);
            Goal(Player);
            // After the goal the car still carries the part, while the saved MET holds only the
            // level's torque.
            Assert.Equal((end + 100f, end), (car.maxEngineTorque, PlayerPrefs.GetFloat("MET")));
            Host.Run(6.1f);
            Assert.Equal("Selection", Host.LoadedScene);
        }
    }

    [Fact]
    public void DemoLimitLoadsTitleFortySecondsAfterLoadEvenAtGameOver()
    {
        var scene = Race();
        GameOver(scene);
        // Runs to 39.9 s on Time.time, however long the game over took.
        Host.Run(39.9f - Time.time);
        Assert.Null(Host.LoadedScene);
        Host.Run(0.2f);
        Assert.Equal("Title", Host.LoadedScene);
    }

    [Fact]
    public void NeedExpGrowsWithTheSquareOfTheLevel()
    {
        var scene = Race();
        // Exp is shown from the last threshold to the next; the values imply thresholds 100, 150,
        // 300, 550, 900, that is 100 + 50(L − 1)² for L = 1 to 5, so at LV4 the gap is 550 − 300 =
        // 250 and at LV5 it is 900 − 550 = 350.
        foreach (var (exp, shown) in new[] { (100, "0/50"), (50, "0/150"), (149, "149/150"), (1, "0/250"), (250, "0/350") })
        {
            scene.manager.AddExp(exp);
            Assert.Equal(shown, scene.Shown("expText"));
        }
        Assert.Equal("LV5", scene.Shown("levelText"));
    }

    [Fact]
    public void TimerPadsSecondsAndMilliseconds()
    {
        var scene = Race();
        // Each frame adds its step to the seconds field: 1.0075 shows as 00:01:007, 1.0705 as
        // 00:01:070 with the zero padding kept, and 11.5705 as 00:11:570.
        Host.Frame(1.0075f - Fresh.Field<float>(scene.manager, "seconds"));
        Assert.Equal("00:01:007", scene.Shown("timerText"));
        Host.Frame(0.063f);
        Assert.Equal("00:01:070", scene.Shown("timerText"));
        Host.Frame(10.5f);
        Assert.Equal("00:11:570", scene.Shown("timerText"));
    }

    [Fact]
    public void FinishOutsideTheRankSavesNothingAndFailsTheSeries()
    {
        foreach (var key in new[] { "Clear1", "Clear2", "Clear3" }) PlayerPrefs.SetInt(key, 1);
        // Sub-stage 4 with the first three cleared, the last race of the series.
        var scene = Race(4);
        // All twelve rivals finish first, so the player is 13th, below the rank the manager needs.
        foreach (var rival in GameObject.FindGameObjectsWithTag("Enemy")) Goal(rival);
        Goal(Player);
        Assert.Equal("POSITION:13", scene.Shown("positionText"));
        Assert.True(13 > scene.manager.Rank());
        Assert.Null(scene.Shown("saveText"));
        Assert.False(PlayerPrefs.HasKey("LV") || PlayerPrefs.HasKey("Money"));
        Host.Run(3.1f);
        Assert.NotNull(scene.Shown("failureText"));
        Assert.Null(scene.Shown("successText"));
        // Failing the last sub-stage clears all three flags.
        Assert.Equal(0, PlayerPrefs.GetInt("Clear1") + PlayerPrefs.GetInt("Clear2") + PlayerPrefs.GetInt("Clear3"));
    }

    [Fact]
    public void WinningTheFourthSubStageEndsTheSeriesInSuccess()
    {
        foreach (var key in new[] { "Clear1", "Clear2", "Clear3" }) PlayerPrefs.SetInt(key, 1);
        var scene = Race(4);
        Goal(Player);
        // A win is counted into First.
        Assert.Equal("1ST PLACE:1", scene.Shown("firstPlaceText"));
        Assert.Equal(1, PlayerPrefs.GetInt("First"));
        Host.Run(3.1f);
        Assert.NotNull(scene.Shown("successText"));
        Assert.Null(scene.Shown("failureText"));
        // Success also clears the three flags, so the series starts over.
        Assert.Equal(0, PlayerPrefs.GetInt("Clear1") + PlayerPrefs.GetInt("Clear2") + PlayerPrefs.GetInt("Clear3"));
    }

    [Fact]
    public void GameOverTakesOnlyTheFirstAnswer()
    {
        var scene = Race();
        GameOver(scene);
        // N answers the prompt with quit; the later Y is ignored and nothing loads.
        Host.Press("n");
        Host.Frame();
        Host.Press("y");
        Host.Run(5.1f);
        Assert.True(Host.QuitAsked);
        Assert.False(scene.ui["retryText"].GetComponent<Animator>().GetBool("Select"));
        Assert.Null(Host.LoadedScene);
    }

    [Fact]
    public void GatesTurnTheRainOffThenOn()
    {
        // Seeded before Race because the rain is drawn while the scene is made.
        Random.InitState(RainySeed);
        var scene = Race();
        Assert.True(scene.manager.RainOK());
        var rain = Player.transform.Find("Rain").gameObject;
        var gate = GameObject.FindWithTag("Gate").GetComponent<Collider>();
        Assert.True(rain.activeSelf);
        // The first gate turns the Rain child off; a second gate one frame later leaves it off,
        // and only one taken 0.8 s on turns it back on.
        Player.SendMessage("OnTriggerEnter", gate);
        Host.Frame();
        Assert.False(rain.activeSelf);
        Player.SendMessage("OnTriggerEnter", gate);
        Host.Frame();
        Assert.False(rain.activeSelf);
        Host.Run(0.8f);
        Player.SendMessage("OnTriggerEnter", gate);
        Host.Frame();
        Assert.True(rain.activeSelf);
    }

    // Random's draws in Awake and Create (rank, sky, rain) come out rainy with this seed.
    const int RainySeed = 1;
}
