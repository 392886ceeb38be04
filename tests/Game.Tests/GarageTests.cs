/*
 * Builds the Garage scene by hand and drives it with D-pad axes and keys, checking which car, part
 * image and select marker is shown, the stat texts and the PlayerPrefs written. Hand parts are
 * seeded through the HP, HPMG and HPR prefs before Build. A save with M loads City, and the fitted
 * values have to reach a new Garage and the City race through Garage's statics.
 */
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class GarageTests
{
    public GarageTests() => Fresh.Start();

    // The "Garage" scene as its scene file would hold it.
    GameObject garage, engine, brake, rpm, speed, handMG, slotMG;
    GameObject[] cars, info, hand, slotA, slotB, select;

    /// <summary>
    /// Objects are made inactive and handed to Host.Load together, as a scene's contents are; roots
    /// is cleared so a second Build in one test loads only new objects, and one frame then runs.
    /// </summary>
    void Build()
    {
        Host.ActiveScene = "Garage";
        roots.Clear();
        garage = Root("Garage");
        garage.AddComponent<AudioSource>();
        var g = garage.AddComponent<Garage>();
        g.buttonSound = new AudioClip { name = "Button" };
        g.buttonSound2 = new AudioClip { name = "Button2" };
        g.cars = cars = Many("Car", 8);
        g.carInfo = info = Many("Info", 8);
        g.engineText = engine = Text("EngineText");
        g.brakeText = brake = Text("BrakeText");
        g.rpmText = rpm = Text("RpmText");
        g.speedText = speed = Text("SpeedText");
        g.handPartMGText = handMG = Text("HandMG");
        g.carPartMG1Text = slotMG = Text("SlotMG");
        // Part images hold one per part type, at most one shown, coloured by rarity: 1 green, 2
        // purple, 3 orange. In the hand row, index 4 shows where the hand place is empty.
        g.handPartImage1 = hand = Many("Hand", 5, true);
        g.carPartImage1 = slotA = Many("SlotA", 5, true);
        g.carPartImage2 = slotB = Many("SlotB", 5, true);
        g.selectImage = select = Many("Select", 2);
        Host.Load(roots);
        Host.Frame();
    }

    readonly List<GameObject> roots = new List<GameObject>();
    GameObject Root(string name) { var o = new GameObject(name); o.SetActive(false); roots.Add(o); return o; }
    GameObject Text(string name) { var o = Root(name); o.AddComponent<TextMeshProUGUI>(); return o; }
    GameObject[] Many(string name, int n, bool image = false) =>
        Enumerable.Range(0, n).Select(i => { var o = Root(name + i); if (image) o.AddComponent<Image>(); return o; }).ToArray();

    static string Shown(GameObject o) => o.GetComponent<TextMeshProUGUI>().text;
    static string Colour(GameObject o) => o.GetComponent<Image>().color.ToString();
    /// <summary>
    /// Asserts that exactly one element of the row is active and gives its index.
    /// </summary>
    static int Only(GameObject[] row) => Assert.Single(row.Where(o => o.activeSelf).Select(o => System.Array.IndexOf(row, o)));

    /// <summary>
    /// Sets the axis for one frame, clears it and lets 0.32 s pass before the next input.
    /// </summary>
    static void Axis(string axis, float v) { Host.SetAxis(axis, v); Host.Frame(); Host.SetAxis(axis, 0f); Host.Run(0.32f); }
    static void Press(KeyCode k) { Host.Press(k); Host.Frame(); Host.Run(0.32f); }
    /// <summary>
    /// Hand place i: part type, with −1 for none, then magnitude and rarity.
    /// </summary>
    static void Hand(int i, int type, float mg, int rare) { PlayerPrefs.SetInt("HP" + i, type); PlayerPrefs.SetFloat("HPMG" + i, mg); PlayerPrefs.SetInt("HPR" + i, rare); }

    [Fact]
    public void ChosenCarAndFittedPartsReachTheRace()
    {
        PlayerPrefs.SetInt("Possible", 3);
        Hand(0, 0, 0.5f, 1);
        Hand(1, 1, 0.25f, 3);
        Hand(2, -1, 0f, 0);
        Build();
        // Right on the D-pad picks car 1; down then moves to the parts row.
        Axis("D_PAD", 1f);
        Assert.Equal(1, Only(cars));
        Assert.Equal(1, Only(info));
        Axis("D_PADV", -1f);
        Press(KeyCode.Joystick1Button0);
        // Fitting the 0.5 type-0 part on car 1 gives car 1's own +5 plus 200 × 0.5 = + 105.00.
        Assert.Equal("MAXIMUM ENGINE TORQUE: + 105.00", Shown(engine));
        Assert.Equal(0, Only(slotA));
        Assert.Equal(Color.green.ToString(), Colour(slotA[0]));
        Assert.Equal(1, Only(hand));
        // The hand closes up: the type-1 part is now at place 0, magnitude 0.25.
        Assert.Equal(" 0.25", Shown(handMG));
        Press(KeyCode.M);
        // M saves and loads City 5.8 s later.
        Host.Run(5.6f);
        Assert.Null(Host.LoadedScene);
        Host.Run(0.2f);
        Assert.Equal("City", Host.LoadedScene);
        // Slot A of car 1 is saved as PD11, P11 and PR11, and hand place 0 now holds type 1.
        Assert.Equal((0, 0.5f, 1, 1), (PlayerPrefs.GetInt("PD11"), PlayerPrefs.GetFloat("P11"), PlayerPrefs.GetInt("PR11"), PlayerPrefs.GetInt("HP0")));

        Host.NewScene();
        Build();
        Assert.Equal("MAXIMUM ENGINE TORQUE: + 105.00", Shown(engine));
        Assert.Equal("MAXIMUM BRAKE TORQUE: + 50.00", Shown(brake));
        // Garage's statics carry car 1's totals: engine 105, brake 50, rpm 100, speed 5.
        Assert.Equal((105f, 50f, 100f, 5f), (Garage.carStatusNumber1, Garage.carStatusNumber2, Garage.carStatusNumber3, Garage.carStatusNumber4));

        Host.NewScene();
        var race = CityScene.Build();
        race.Start();
        Host.Run(5.1f);
        var car = GameObject.FindWithTag("Player");
        Assert.Equal("Player2(Clone)", car.name);
        var rcc = car.GetComponent<RCC_CarControllerV3>();
        // The race adds them to the car's base: 600 + 105, 3000 + 50, 6000 + 100, 120 + 5.
        Assert.Equal((705f, 3050f, 6100f, 125f), (rcc.maxEngineTorque, rcc.maxBrakeTorque, rcc.maxEngineRPM, rcc.maxSpeed));
    }

    [Fact]
    public void CarRowStopsAtTheUnlockedCarsAndShowsEachCarsOwnParts()
    {
        PlayerPrefs.SetInt("Possible", 2);
        // Empties both slots of all eight cars, then puts one part in slot A of cars 0 and 1.
        for (int i = 0; i < 8; i++) { PlayerPrefs.SetInt("PD1" + i, -1); PlayerPrefs.SetInt("PD2" + i, -1); }
        PlayerPrefs.SetInt("PD10", 0); PlayerPrefs.SetFloat("P10", 0.5f);
        PlayerPrefs.SetInt("PD11", 1); PlayerPrefs.SetFloat("P11", 0.25f);
        Build();
        Assert.Equal("MAXIMUM ENGINE TORQUE: + 100.00", Shown(engine));
        Axis("D_PAD", 1f);
        // With Possible at 2 the second press stays on car 1.
        Axis("D_PAD", 1f);
        Assert.Equal(1, Only(cars));
        Assert.Equal("MAXIMUM ENGINE TORQUE: + 5.00", Shown(engine));
        // Car 1's brake is its own 50 plus 200 × 0.25.
        Assert.Equal("MAXIMUM BRAKE TORQUE: + 100.00", Shown(brake));
        Axis("D_PAD", -1f);
        Axis("D_PAD", -1f);
        Assert.Equal(0, Only(cars));
        Assert.Equal(0, Only(info));
    }

    [Fact]
    public void PartsFillAThenBThenBMovesToAAndAnEmptyHandFitsNothing()
    {
        Hand(0, 0, 0.5f, 0);
        Hand(1, 1, 0.25f, 2);
        Hand(2, 3, 0.1f, 3);
        Build();
        Axis("D_PADV", -1f);
        Assert.True(select[1].activeSelf && !select[0].activeSelf);
        Press(KeyCode.Joystick1Button0);
        // The first fit goes to slot A, the second to slot B.
        Press(KeyCode.Joystick1Button0);
        Assert.Equal((0, 1), (Only(slotA), Only(slotB)));
        Assert.Equal(new Color(0.5f, 0f, 0.5f).ToString(), Colour(slotB[1]));
        // The slot magnitude text sums both parts: 0.5 + 0.25.
        Assert.Equal(" 0.75", Shown(slotMG));
        // With both slots full, B's part moves to A and the new one goes into B, so the type-0
        // part drops out.
        Press(KeyCode.Joystick1Button0);
        Assert.Equal((1, 3), (Only(slotA), Only(slotB)));
        Assert.Equal(new Color(1f, 0.65f, 0f).ToString(), Colour(slotB[3]));
        // Engine is now 0, brake 200 × 0.25 and speed 200 × 0.1.
        Assert.Equal("MAXIMUM ENGINE TORQUE: + 0.00", Shown(engine));
        Assert.Equal("MAXIMUM BRAKE TORQUE: + 50.00", Shown(brake));
        Assert.Equal("MAXIMUM SPEED: + 20.00", Shown(speed));
        Assert.Equal(4, Only(hand));
        // The hand is empty, so another press fits nothing.
        Press(KeyCode.Joystick1Button0);
        Assert.Equal((1, 3), (Only(slotA), Only(slotB)));
        // Nothing was saved with M, so no scene loads.
        Host.Run(6.2f);
        Assert.Null(Host.LoadedScene);
    }

    [Fact]
    public void HandClosesUpBehindAPartTakenFromTheMiddle()
    {
        Hand(0, 0, 0.5f, 0);
        Hand(1, 1, 0.25f, 0);
        Hand(2, 2, 0.75f, 1);
        Build();
        Axis("D_PADV", -1f);
        Axis("D_PAD", 1f);
        // Takes the middle part, type 1, from hand place 1.
        Press(KeyCode.Joystick1Button0);
        Assert.Equal(1, Only(slotA));
        // Place 1 now shows the former third part, type 2.
        Assert.Equal(2, Only(hand));
        Assert.Equal(Color.green.ToString(), Colour(hand[2]));
        Assert.Equal(" 0.75", Shown(handMG));
        Axis("D_PAD", 1f);
        // Place 2 is empty now.
        Assert.Equal(4, Only(hand));
        Axis("D_PAD", -1f);
        Axis("D_PAD", -1f);
        // Two steps left reach place 0.
        Assert.Equal(0, Only(hand));
    }
}
