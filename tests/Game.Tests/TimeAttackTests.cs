/*
 * Tests the time-attack mode through a simulated host that loads a scene built in code, advances
 * time and frames, and feeds key presses and axis values. Each test builds the scene with Load,
 * picks a course, lets the car appear, drives it into the goal trigger, and then checks the shown
 * text, the saved PlayerPrefs and the ghost files. Load must run before DecideAndStart or
 * DriveToGoal, because those helpers use the manager, goals and ui that Load fills.
 */
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using TMPro;
using UnityEngine;
using Xunit;

public class TimeAttackTests
{
    /// <summary>
    /// xUnit builds a new instance for every test, so Fresh.Start runs before each one.
    /// </summary>
    public TimeAttackTests() => Fresh.Start();

    GameManager2 manager;
    GameObject[] goals;
    /// <summary>
    /// Maps the name of each GameManager2 field that Load fills with a text object to that object,
    /// so Shown can look it up by field name.
    /// </summary>
    readonly Dictionary<string, GameObject> ui = new Dictionary<string, GameObject>();

    /// <summary>The "TimeAttack" scene as its file would hold it, built inactive, then set active.</summary>
    void Load()
    {
        ui.Clear();
        Host.ActiveScene = "TimeAttack";
        var roots = new List<GameObject>();
        GameObject Root(string name)
        {
            var g = new GameObject(name);
            // Roots start inactive and Host.Load activates them together once every manager field
            // is set, as a scene file would.
            g.SetActive(false);
            roots.Add(g);
            return g;
        }
        var cam = Root("Main Camera");
        cam.tag = "MainCamera";
        cam.AddComponent<Camera>();
        cam.AddComponent<AudioListener>();
        Host.Child(Host.Child(Root("C"), "Pivot"), "Camera2").AddComponent<Camera>();

        var courses = new GameObject[14];
        goals = new GameObject[courses.Length];
        for (int i = 0; i < courses.Length; i++)
        {
            courses[i] = Root("Course" + (i + 1));
            courses[i].tag = "Track";
            // Start grids sit 10 units apart in z, so course 14 (i = 13) starts at z = 130, which
            // the ghost test checks on the car.
            Host.Child(courses[i], "StartGrid", new Vector3(0f, 0f, 10f * i));
            Host.Child(Host.Child(courses[i], "Meshes"), "Road").AddComponent<MeshRenderer>();
            // Each goal is 200 units along x from the origin of its course, on the same z as its
            // grid.
            goals[i] = Host.Child(courses[i], "G", new Vector3(200f, 0f, 10f * i));
            goals[i].tag = "G";
            goals[i].AddComponent<BoxCollider>().isTrigger = true;
        }

        var car = CityScene.PlayerCar("Player");

        var gm = Root("GameManager2");
        gm.AddComponent<AudioSource>();
        manager = gm.AddComponent<GameManager2>();
        manager.course = courses;
        manager.playerCar = new[] { car };
        manager.skyBox = new[] { new Material(), new Material(), new Material() };
        manager.wetRoad = new Material();
        manager.buttonSound = new AudioClip();
        // Every public GameObject field still null after the assignments above gets its own root
        // with TextMeshProUGUI and Animator, so fields such as courseText or moneyText exist
        // without naming each one.
        foreach (var f in typeof(GameManager2).GetFields(BindingFlags.Public | BindingFlags.Instance))
        {
            if (f.FieldType == typeof(GameObject) && f.GetValue(manager) == null)
            {
                var text = Root(f.Name);
                text.AddComponent<TextMeshProUGUI>();
                text.AddComponent<Animator>();
                ui[f.Name] = text;
                f.SetValue(manager, text);
            }
        }
        Host.Load(roots);
    }

    /// <summary>
    /// Returns null while the object is hidden, so tests can assert that text is shown or not.
    /// </summary>
    string Shown(string field) => ui[field].activeInHierarchy ? ui[field].GetComponent<TextMeshProUGUI>().text : null;

    GameObject Car => GameObject.FindWithTag("Player");

    /// <summary>m decides the course shown; the car is built 5 s later and shown 5 s after that.</summary>
    void DecideAndStart()
    {
        Host.Press("m");
        // 10.1 s covers the 5 s until the car is built, the 5 s until it is shown, and a 0.1 s
        // margin.
        Host.Run(10.1f);
    }

    /// <summary>Drives the car 1 unit a frame for the seconds, then through the goal.</summary>
    List<Vector3> DriveToGoal(float seconds)
    {
        var path = new List<Vector3>();
        // One frame per 0.02 s of the requested time, each moving the car 1 unit in x; 2 s gives
        // about 100 units.
        for (float t = 0; t < seconds; t += 0.02f)
        {
            Car.transform.position += new Vector3(1f, 0f, 0f);
            path.Add(Car.transform.position);
            Host.Frame();
        }
        // Fires the trigger by message instead of physics, on the goal of the current course.
        Car.SendMessage("OnTriggerEnter", goals[GameManager2.currentCourse].GetComponent<BoxCollider>());
        Host.Frame();
        return path;
    }

    [Fact]
    public void TimedRunShowsBestTimeAndPaysSecondsGainedOnARecord()
    {
        // High1 is the record for course 2 (index 1), so after d the best time reads 00:20:500,
        // while course 1 has no record and shows 10:00:000.
        PlayerPrefs.SetFloat("High1", 20.5f);
        PlayerPrefs.SetInt("Money", 50);
        Load();
        Host.Frame();
        Assert.Equal("1", Shown("courseText"));
        Assert.Equal("10:00:000", Shown("bestLapText2"));
        Host.Press("d");
        Host.Run(0.5f);
        Assert.Equal("2", Shown("courseText"));
        Assert.Equal("00:20:500", Shown("bestLapText2"));

        Host.Press("m");
        Host.Run(5.1f);
        var car = Fresh.Field<GameObject>(manager, "player");
        Assert.Equal("Player(Clone)", car.name);
        Assert.False(car.activeSelf);
        Assert.NotNull(car.GetComponent<CarController2>());
        Assert.False(car.GetComponent<CarController>().enabled);
        Assert.False(car.GetComponent<TrackPoint>().enabled);
        Host.Run(5f);
        Assert.True(car.activeSelf);
        Assert.True(manager.GameStartOK());

        DriveToGoal(3f);
        Assert.False(manager.GameStartOK());
        Assert.Equal("00:03:0", Shown("goalTimeText").Substring(0, 7));
        Assert.NotNull(Shown("updateText"));
        float best = PlayerPrefs.GetFloat("High1");
        Assert.InRange(best, 3f, 3.1f);
        // A 3 s run against the 20.5 s record gains about 17.5 s, and the money rises from 50 to
        // 67.
        Assert.Equal("MONEY:67", Shown("moneyText"));
        Assert.Equal(67, PlayerPrefs.GetInt("Money"));
    }

    [Fact]
    public void FirstRunSavesItsGhostAndTheNextRunReplaysIt()
    {
        // Holding the pad right steps through the courses up to the last, 14 (index 13).
        Load();
        Host.SetAxis("D_PAD", 1f);
        Host.Run(6.5f);
        Host.SetAxis("D_PAD", 0f);
        Assert.Equal("14", Shown("courseText"));
        DecideAndStart();
        Assert.Null(GameObject.FindWithTag("Ghost"));
        var path = DriveToGoal(2f);
        // The ghost file is named after the course number, 14, not its index.
        Assert.True(File.Exists(Path.Combine(Application.persistentDataPath, "Ghost14")));

        Host.NewScene();
        Load();
        Host.Frame();
        Assert.Equal("14", Shown("courseText"));
        DecideAndStart();
        var ghost = GameObject.FindWithTag("Ghost");
        Assert.Equal("GhostPrefab(Clone)", ghost.name);
        Host.Run(0.5f);
        var at = ghost.transform.position;
        // The replaying ghost stands on a position recorded during the first run.
        Assert.Contains(at, path);
        // At half the recorded frame rate the ghost keeps the recorded pace, 1 unit each 0.02 s.
        Host.Run(0.5f, 0.04f);
        // 0.5 s at the recorded pace of 1 unit per 0.02 s is 25 units, even though only about 12
        // frames run.
        Assert.InRange(ghost.transform.position.x - at.x, 24.9f, 25.1f);
        // The player car was not moved in this run and still sits on the course 14 grid.
        Assert.Equal(new Vector3(0f, 0.5f, 130f), Car.transform.position);
    }

    [Fact]
    public void PauseMenuClosesSavesMoneyForTheCityOrReloads()
    {
        PlayerPrefs.SetInt("Money", 70);
        Load();
        Host.Frame();
        DecideAndStart();
        Host.Run(1f);
        // Button 7 opens the pause menu, which needs about 1 s to appear.
        Host.Press(KeyCode.Joystick1Button7);
        Host.Run(1.1f);
        Assert.NotNull(Shown("backToCityText"));
        string timer = Shown("timerText");
        Host.Press(KeyCode.Joystick1Button1);
        Host.Run(0.5f);
        // While paused, the timer text does not change.
        Assert.Equal(timer, Shown("timerText"));
        Host.Run(1.1f);
        Assert.Null(Shown("backToCityText"));
        Assert.NotEqual(timer, Shown("timerText"));

        // The money read at load is written back: clear the saved one to see the write.
        Host.Press(KeyCode.Joystick1Button7);
        Host.Run(1.1f);
        PlayerPrefs.SetInt("Money", 0);
        Host.Press(KeyCode.Joystick1Button0);
        // At 2.9 s the money is already written but no scene is loaded, and by 3.1 s City is.
        Host.Run(2.9f);
        Assert.Equal(70, PlayerPrefs.GetInt("Money"));
        Assert.Null(Host.LoadedScene);
        Host.Run(0.2f);
        Assert.Equal("City", Host.LoadedScene);

        Host.NewScene();
        Load();
        DecideAndStart();
        Host.Press(KeyCode.Joystick1Button7);
        Host.Run(1.1f);
        // Button 2 reloads the TimeAttack scene itself.
        Host.Press(KeyCode.Joystick1Button2);
        Host.Run(1.1f);
        Assert.Equal("TimeAttack", Host.LoadedScene);
    }

    [Fact]
    public void SlowerRunKeepsRecordMoneyAndGhost()
    {
        PlayerPrefs.SetFloat("High0", 1.5f);
        PlayerPrefs.SetInt("Money", 50);
        Load();
        Host.Frame();
        DecideAndStart();
        // The 2 s run is slower than the 1.5 s record on course 1, so the record, the money and
        // the data folder all stay as they were.
        DriveToGoal(2f);
        Assert.NotNull(Shown("goalTimeText"));
        Assert.Null(Shown("updateText"));
        Assert.Equal(1.5f, PlayerPrefs.GetFloat("High0"));
        Assert.Equal("MONEY:50", Shown("moneyText"));
        Assert.Empty(Directory.GetFiles(Application.persistentDataPath));
    }
}
