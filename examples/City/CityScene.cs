using System.Collections.Generic;
using System.Reflection;
using TMPro;
using UnityEngine;

/// <summary>
/// The career race scene "City" as its scene file would hold it: every object built inactive, the
/// public fields set as the Inspector would, then set active by Start. The example and the career
/// race tests both build it here.
/// </summary>
public class CityScene
{
    public GameObject gameManagerObject;
    public GameManager manager;
    public GameObject mainCamera;
    public GameObject cockpitCamera2;
    public GameObject skyCam;
    public GameObject trackGeneratorObject;
    public GameObject enemyPrefab;
    public GameObject[] playerPrefabs;
    public readonly Dictionary<string, GameObject> ui = new Dictionary<string, GameObject>();
    readonly List<GameObject> roots = new List<GameObject>();

    /// <summary>Builds the scene inactive; Start sets it active, which runs the managers' Awake.</summary>
    public static CityScene Build()
    {
        var s = new CityScene();
        Host.ActiveScene = "City";

        s.mainCamera = s.Root("Main Camera");
        s.mainCamera.tag = "MainCamera";
        s.mainCamera.AddComponent<Camera>();
        s.mainCamera.AddComponent<AudioListener>();

        var c = s.Root("C");
        s.cockpitCamera2 = Host.Child(Host.Child(c, "Pivot"), "Camera2");
        s.cockpitCamera2.AddComponent<Camera>();

        s.skyCam = s.Root("SkyCamera");
        s.skyCam.AddComponent<Camera>();

        s.trackGeneratorObject = s.Root("Track Generator");
        s.trackGeneratorObject.AddComponent<Track_Generator>();

        s.enemyPrefab = Car("Enemy", "Enemy");
        // Car 0 is the starter; every prefab has the parts Create looks up.
        s.playerPrefabs = new[] { PlayerCar("Player"), PlayerCar("Player2"), PlayerCar("Player3") };

        s.gameManagerObject = s.Root("GameManager");
        s.gameManagerObject.AddComponent<AudioSource>();
        var m = s.manager = s.gameManagerObject.AddComponent<GameManager>();
        m.trackGenerator = s.trackGeneratorObject;
        m.enemyCar = s.enemyPrefab;
        m.playerCar = s.playerPrefabs;
        m.skyBox = new[] { Asset<Material>("Sky Day"), Asset<Material>("Sky Cloudy"), Asset<Material>("Sky Dusk"), Asset<Material>("Sky Night") };
        m.wetRoad = Asset<Material>("Wet Road");
        m.m_basicExp = 100;
        m.m_nextExpInterval = 50;
        m.buttonSound = Asset<AudioClip>("Button");
        m.levelUpSound = Asset<AudioClip>("Level Up");
        m.raceBeginSound = Asset<AudioClip>("Race Begin");
        m.goalSound = Asset<AudioClip>("Goal");
        m.skyCam = s.skyCam;
        m.controller1 = s.Root("Controller1");
        m.controller2 = s.Root("Controller2");
        m.expBar = s.Root("ExpBar").AddComponent<SimpleHealthBar>();
        m.hpBar = s.Root("HPBar").AddComponent<SimpleHealthBar>();
        m.texts = new GameObject[10];
        for (int i = 0; i < m.texts.Length; i++)
        {
            m.texts[i] = s.Text("Rank" + (i + 1));
        }

        // Every other GameObject field of GameManager is a text of the race UI.
        foreach (var f in typeof(GameManager).GetFields(BindingFlags.Public | BindingFlags.Instance))
        {
            if (f.FieldType == typeof(GameObject) && f.GetValue(m) == null)
            {
                var text = s.Text(f.Name);
                s.ui[f.Name] = text;
                f.SetValue(m, text);
            }
        }
        s.ui["retryText"].AddComponent<Animator>();
        s.ui["quitText"].AddComponent<Animator>();
        return s;
    }

    /// <summary>Sets every object of the scene active, as a scene load does.</summary>
    public void Start()
    {
        Host.Load(roots);
    }

    /// <summary>What a text of the race UI shows, or null while it is hidden.</summary>
    public string Shown(string field)
    {
        var g = ui[field];
        return g.activeInHierarchy ? g.GetComponent<TextMeshProUGUI>().text : null;
    }

    GameObject Root(string name)
    {
        var g = new GameObject(name);
        g.SetActive(false);
        roots.Add(g);
        return g;
    }

    GameObject Text(string name)
    {
        var g = Root(name);
        g.AddComponent<TextMeshProUGUI>();
        return g;
    }

    static T Asset<T>(string name) where T : Object, new()
    {
        return new T { name = name };
    }

    static GameObject Car(string name, string tag)
    {
        var car = Host.Prefab(name);
        car.tag = tag;
        car.AddComponent<CarController>();
        car.AddComponent<TrackPoint>();
        car.AddComponent<RCC_CarControllerV3>();
        var body = car.AddComponent<BoxCollider>();
        body.center = new Vector3(0f, 0.8f, 0f);
        body.size = new Vector3(2f, 1.4f, 4.5f);
        return car;
    }

    /// <summary>A player car prefab with the parts the managers' Create looks up.</summary>
    public static GameObject PlayerCar(string name)
    {
        var car = Car(name, "Player");
        car.AddComponent<Animator>();
        var body = Host.Child(car, "Car");
        Host.Child(body, "Camera", new Vector3(0f, 1.1f, 0f)).AddComponent<Camera>();
        Host.Child(Host.Child(body, "ilum"), "BrakeL");
        Host.Child(body, "Point Light").AddComponent<Light>();
        Host.Child(body, "Point Light2").AddComponent<Light>();
        Host.Child(Host.Child(body, "Caliper RL"), "RE").AddComponent<ParticleSystem>();
        Host.Child(Host.Child(body, "Caliper RR"), "RE2").AddComponent<ParticleSystem>();
        var dummy = Host.Child(car, "Dummy");
        Host.Child(dummy, "Col").AddComponent<Ghost>();
        var lod = Host.Child(dummy, "LOD0");
        Host.Child(lod, "WL");
        Host.Child(lod, "WR");
        Host.Child(car, "Rain");
        Host.Child(car, "Window");
        Host.Child(car, "Fog");
        return car;
    }
}
