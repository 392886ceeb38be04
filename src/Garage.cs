/*
 * Runs the garage screen: picks which car the player drives and fits up to two stat parts onto it
 * from a three-slot hand. Start loads per-car part slots, the hand and the unlocked-car count from
 * PlayerPrefs. Each Update rebuilds that car's bonuses from its two slots, writes them to the UI
 * and to the static carStatusNumber fields, and then reads input. Vertical d-pad input chooses
 * between the car row and the hand row, horizontal input moves within the row, and confirm fits a
 * part or, after two delays of 3 seconds, saves through Save and loads the City scene.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using TMPro;
using UnityEngine.UI;

/// <summary>
/// Needs an AudioSource on the same GameObject. The inspector arrays must be sized to match the
/// indexing: carInfo at least as long as cars, carPartImage1, carPartImage2 and handPartImage1 at
/// least five entries, and selectImage two.
/// </summary>
public class Garage : MonoBehaviour
{
    float currentEngineData, currentBrakeData, currentRPMData, currentSpeedData;

    /// <summary>
    /// One object per car, indexed by currentCar; Update leaves only the current one active.
    /// </summary>
    public GameObject[] cars;

    /// <summary>
    /// Per-car values for up to eight cars; Start fills them from PlayerPrefs and Save writes them
    /// back under the same keys.
    /// </summary>
    float[] engineData = new float[8];
    float[] brakeData = new float[8];
    float[] rpmData = new float[8];
    float[] speedData = new float[8];

    /// <summary>
    /// Raw value of the part fitted in slot A or slot B of each car, indexed by car; 0 for an empty
    /// slot. Update multiplies it by 200 to get the stat bonus.
    /// </summary>
    float[] partA = new float[8];
    float[] partB = new float[8];

    int[] partAData = new int[8];
    int[] partBData = new int[8];

    /// <summary>
    /// Rarity of the part in slot A or B of each car, on the same 0 to 3 scale as handPartRare; it
    /// only chooses the tint of the slot image.
    /// </summary>
    int[] partARare = new int[8];
    int[] partBRare = new int[8];

    /// <summary>
    /// The hand: three slots of part type, value and rarity, where type -1 marks an empty slot.
    /// Fitting a part shifts the later slots down, so filled slots stay at the front and the free
    /// slot is at the end.
    /// </summary>
    int[] handPartNumber = new int[3];
    float[] handPartMG = new float[3];
    int[] handPartRare = new int[3];     // 0 = common, 1 = rare , 2 = epic , 3 = legendary

    /// <summary>
    /// Static, so the value outlives a scene load and Start does not reset it; the garage reopens
    /// on the last car shown. Input keeps it within 0 to possibleCarNumber - 1.
    /// </summary>
    public static int currentCar;

    public AudioClip buttonSound;

    /// <summary>
    /// Rewritten every frame by Update from the current car's index and its two fitted parts.
    /// </summary>
    public static float carStatusNumber1;   //enginetorque
    public static float carStatusNumber2;   //breaktorque
    public static float carStatusNumber3;   //RPMpower
    public static float carStatusNumber4;   //SPEEDpower

    public GameObject[] carInfo;

    public GameObject engineText;
    public GameObject brakeText;
    public GameObject rpmText;
    public GameObject speedText;

    /// <summary>
    /// Entries 0 to 3 are one image per part type, and entry 4 is the empty-slot image. Update
    /// hides all of them and then shows the one for the selected hand slot.
    /// </summary>
    public GameObject[] handPartImage1;
    public GameObject handPartMGText;

    /// <summary>
    /// Row for slot A, with the same layout as the hand images: 0 to 3 by part type and 4 for
    /// empty.
    /// </summary>
    public GameObject[] carPartImage1;            //5개 1행
    /// <summary>
    /// Row for slot B, with the same layout as carPartImage1.
    /// </summary>
    public GameObject[] carPartImage2;            //5개 2행
    public GameObject carPartMG1Text;

    private AudioSource audioSource;

    /// <summary>
    /// 0 when the car row is selected and 1 when the hand row is selected. It decides which input
    /// block in Update runs and which selectImage entry is shown.
    /// </summary>
    private int selectData;

    /// <summary>
    /// Input lock. Any accepted press sets it, and ButtonDelay clears it 0.3 seconds later, so one
    /// held d-pad direction moves only one step per 0.3 seconds.
    /// </summary>
    private bool buttonOnce;

    /// <summary>
    /// Bonus per stat from slot A (plusData1) and from slot B (plusData2), indexed 0 engine, 1
    /// brake, 2 RPM, 3 speed.
    /// </summary>
    private float[] plusData1 = new float[4];
    private float[] plusData2 = new float[4];

    public GameObject[] selectImage;
    public AudioClip buttonSound2;

    int currentPartANumber, currentPartBNumber;

    float currentPartA, currentPartB;

    int currentPartARare, currentPartBRare;

    /// <summary>
    /// Selected hand slot, from 0 to 2; the left and right checks in the hand row keep it in that
    /// range.
    /// </summary>
    int currentParts;

    /// <summary>
    /// Number of unlocked cars. Moving right stops at possibleCarNumber - 1, so with 0 or 1 the
    /// player cannot move right from car 0.
    /// </summary>
    int possibleCarNumber;

    void Start()
    {
        // Cached for the PlayOneShot calls; the confirm sound in the car row uses PlayClipAtPoint
        // and does not need it.
        audioSource = GetComponent<AudioSource>();


        // With no saved key, no car beyond index 0 can be reached by moving right.
        if (PlayerPrefs.HasKey("Possible"))
        {
            possibleCarNumber = PlayerPrefs.GetInt("Possible");
        }
        else
        {
            possibleCarNumber = 0;
        }

        // ED0 serves as the marker for the whole block. If it is missing, the four stat arrays
        // keep their default zeros.
        if (PlayerPrefs.HasKey("ED0"))
        {
            for (int i = 0; i < 8; i++)
            {      //ED = Engine data , PD = Part Data / 1 = Part A , 2 = Part B
                engineData[i] = PlayerPrefs.GetFloat("ED" + i.ToString());
                brakeData[i] = PlayerPrefs.GetFloat("BD" + i.ToString());
                rpmData[i] = PlayerPrefs.GetFloat("RD" + i.ToString());
                speedData[i] = PlayerPrefs.GetFloat("SD" + i.ToString());
            }
        }
        // The key is "PD1" joined with "0", the first key Save writes for part A. If it is
        // missing, every car starts with both slots empty (-1) and zero values.
        if (PlayerPrefs.HasKey("PD10"))
        { //PD1 = Part A , PD2 = Part B
            for (int i = 0; i < 8; i++)
            {
                partAData[i] = PlayerPrefs.GetInt("PD1" + i.ToString());
                partBData[i] = PlayerPrefs.GetInt("PD2" + i.ToString());
                partA[i] = PlayerPrefs.GetFloat("P1" + i.ToString());
                partB[i] = PlayerPrefs.GetFloat("P2" + i.ToString());
                partARare[i] = PlayerPrefs.GetInt("PR1" + i.ToString());
                partBRare[i] = PlayerPrefs.GetInt("PR2" + i.ToString());
            }
        }
        else
        {
            for (int i = 0; i < 8; i++)
            {
                partAData[i] = -1;
                partBData[i] = -1;
                partA[i] = 0;
                partB[i] = 0;
                partARare[i] = 0;
                partBRare[i] = 0;
            }
        }

        // Same marker pattern for the hand. With no save, all three slots start empty.
        if (PlayerPrefs.HasKey("HP0"))
        {
            for (int i = 0; i < 3; i++)
            {     //HP = Hand parts
                handPartNumber[i] = PlayerPrefs.GetInt("HP" + i.ToString());
                handPartMG[i] = PlayerPrefs.GetFloat("HPMG" + i.ToString());
                handPartRare[i] = PlayerPrefs.GetInt("HPR" + i.ToString());
            }
        }
        else
        {
            for (int i = 0; i < 3; i++)
            {
                handPartNumber[i] = -1;
                handPartMG[i] = 0f;
                handPartRare[i] = 0;
            }
        }

        // Highlights the car row, which matches the default selectData of 0.
        selectImage[0].SetActive(true);
        selectImage[1].SetActive(false);
    }

    /// <summary>
    /// Redraws the whole screen each frame before handling input, so a change made by input this
    /// frame shows on the next frame. Several branches in the hand-row confirm block return early
    /// and skip everything after them for that frame.
    /// </summary>
    void Update()
    {


        // partAData and partBData hold -1 for an empty slot, or a part type from 0 to 3. The type
        // picks which stat the part's value adds to: 0 engine, 1 brake, 2 RPM, 3 speed. Both
        // bonus rows are cleared every frame, so nothing stays from another car or an old part.
        {
            for (int i = 0; i < 4; i++)
            {
                plusData1[i] = 0;
            }
        }
        {
            for (int i = 0; i < 4; i++)
            {
                plusData2[i] = 0;
            }
        }

        // Only the entry matching the fitted type is written here; the others stay 0.
        if (partAData[currentCar] == 0)
        {
            plusData1[0] = partA[currentCar];
        }
        if (partAData[currentCar] == 1)
        {
            plusData1[1] = partA[currentCar];
        }
        if (partAData[currentCar] == 2)
        {
            plusData1[2] = partA[currentCar];
        }
        if (partAData[currentCar] == 3)
        {
            plusData1[3] = partA[currentCar];
        }

        if (partBData[currentCar] == 0)
        {
            plusData2[0] = partB[currentCar];
        }
        if (partBData[currentCar] == 1)
        {
            plusData2[1] = partB[currentCar];
        }
        if (partBData[currentCar] == 2)
        {
            plusData2[2] = partB[currentCar];
        }
        if (partBData[currentCar] == 3)
        {
            plusData2[3] = partB[currentCar];
        }

        Debug.Log(currentParts);

        // Each stat is a per-car base plus 200 times the summed part bonus for that stat. Example:
        // car 2 with slot A holding engine value 0.1 and slot B holding engine value 0.05 gives
        // 2*5 + 0.15*200 = 40.00.
        engineText.GetComponent<TextMeshProUGUI>().text = "MAXIMUM ENGINE TORQUE: + " + ((currentCar * 5) + ((plusData1[0] + plusData2[0]) * 200)).ToString("f2");
        brakeText.GetComponent<TextMeshProUGUI>().text = "MAXIMUM BRAKE TORQUE: + " + ((currentCar * 50) + ((plusData1[1] + plusData2[1]) * 200)).ToString("f2");
        rpmText.GetComponent<TextMeshProUGUI>().text = "HIGHEST ENGINE RPM: + " + ((currentCar * 100) + ((plusData1[2] + plusData2[2]) * 200)).ToString("f2");
        speedText.GetComponent<TextMeshProUGUI>().text = "MAXIMUM SPEED: + " + ((currentCar * 5) + ((plusData1[3] + plusData2[3]) * 200)).ToString("f2");

        // Each static gets the new bonus. Other scenes can read these statics after the scene
        // change.
        carStatusNumber1 = (currentCar * 5) + ((plusData1[0] + plusData2[0]) * 200);
        carStatusNumber2 = (currentCar * 50) + ((plusData1[1] + plusData2[1]) * 200);
        carStatusNumber3 = (currentCar * 100) + ((plusData1[2] + plusData2[2]) * 200);
        carStatusNumber4 = (currentCar * 5) + ((plusData1[3] + plusData2[3]) * 200);

        // Hides every car and its info panel, then shows the current one. carInfo is indexed with
        // the same i, so it needs at least cars.Length entries.
        for (int i = 0; i < cars.Length; i++)
        {
            cars[i].SetActive(false);
            carInfo[i].SetActive(false);
        }

        cars[currentCar].SetActive(true);
        carInfo[currentCar].SetActive(true);


        // Clears both slot rows so that exactly one image per row is shown below, chosen by that
        // slot's type from -1 to 3. Any other type leaves the row blank.
        for (int i = 0; i < 5; i++)
        {
            carPartImage1[i].SetActive(false);
            carPartImage2[i].SetActive(false);
        }

        // An empty slot A shows the placeholder image at index 4.
        if (partAData[currentCar] == -1)
        {
            carPartImage1[4].SetActive(true);
        }

        // The part type picks which image to show, and the rarity picks its tint: white for 0,
        // green for 1, and two fixed RGB colours for 2 and 3. A rarity outside 0 to 3 leaves
        // whatever tint the image already had.
        if (partAData[currentCar] == 0)
        {
            carPartImage1[0].SetActive(true);

            Image tmp = carPartImage1[0].GetComponent<Image>();

            if (partARare[currentCar] == 0)
            {
                tmp.color = Color.white;
            }
            if (partARare[currentCar] == 1)
            {
                tmp.color = Color.green;

            }
            if (partARare[currentCar] == 2)
            {
                tmp.color = new Color(0.5f, 0f, 0.5f);

            }
            if (partARare[currentCar] == 3)
            {
                tmp.color = new Color(1f, 0.65f, 0f);
            }

        }
        if (partAData[currentCar] == 1)
        {
            carPartImage1[1].SetActive(true);

            Image tmp = carPartImage1[1].GetComponent<Image>();

            if (partARare[currentCar] == 0)
            {
                tmp.color = Color.white;
            }
            if (partARare[currentCar] == 1)
            {
                tmp.color = Color.green;

            }
            if (partARare[currentCar] == 2)
            {
                tmp.color = new Color(0.5f, 0f, 0.5f);

            }
            if (partARare[currentCar] == 3)
            {
                tmp.color = new Color(1f, 0.65f, 0f);
            }

        }
        if (partAData[currentCar] == 2)
        {
            carPartImage1[2].SetActive(true);

            Image tmp = carPartImage1[2].GetComponent<Image>();

            if (partARare[currentCar] == 0)
            {
                tmp.color = Color.white;
            }
            if (partARare[currentCar] == 1)
            {
                tmp.color = Color.green;

            }
            if (partARare[currentCar] == 2)
            {
                tmp.color = new Color(0.5f, 0f, 0.5f);

            }
            if (partARare[currentCar] == 3)
            {
                tmp.color = new Color(1f, 0.65f, 0f);
            }

        }
        if (partAData[currentCar] == 3)
        {
            carPartImage1[3].SetActive(true);

            Image tmp = carPartImage1[3].GetComponent<Image>();

            if (partARare[currentCar] == 0)
            {
                tmp.color = Color.white;
            }
            if (partARare[currentCar] == 1)
            {
                tmp.color = Color.green;

            }
            if (partARare[currentCar] == 2)
            {
                tmp.color = new Color(0.5f, 0f, 0.5f);

            }
            if (partARare[currentCar] == 3)
            {
                tmp.color = new Color(1f, 0.65f, 0f);
            }
        }
        // Slot B uses the same image and tint rules as slot A, on the second row.
        if (partBData[currentCar] == -1)
        {
            carPartImage2[4].SetActive(true);
        }

        if (partBData[currentCar] == 0)
        {
            carPartImage2[0].SetActive(true);

            Image tmp = carPartImage2[0].GetComponent<Image>();

            if (partBRare[currentCar] == 0)
            {
                tmp.color = Color.white;
            }
            if (partBRare[currentCar] == 1)
            {
                tmp.color = Color.green;

            }
            if (partBRare[currentCar] == 2)
            {
                tmp.color = new Color(0.5f, 0f, 0.5f);

            }
            if (partBRare[currentCar] == 3)
            {
                tmp.color = new Color(1f, 0.65f, 0f);
            }
        }
        if (partBData[currentCar] == 1)
        {
            carPartImage2[1].SetActive(true);

            Image tmp = carPartImage2[1].GetComponent<Image>();

            if (partBRare[currentCar] == 0)
            {
                tmp.color = Color.white;
            }
            if (partBRare[currentCar] == 1)
            {
                tmp.color = Color.green;

            }
            if (partBRare[currentCar] == 2)
            {
                tmp.color = new Color(0.5f, 0f, 0.5f);

            }
            if (partBRare[currentCar] == 3)
            {
                tmp.color = new Color(1f, 0.65f, 0f);
            }
        }
        if (partBData[currentCar] == 2)
        {
            carPartImage2[2].SetActive(true);

            Image tmp = carPartImage2[2].GetComponent<Image>();

            if (partBRare[currentCar] == 0)
            {
                tmp.color = Color.white;
            }
            if (partBRare[currentCar] == 1)
            {
                tmp.color = Color.green;

            }
            if (partBRare[currentCar] == 2)
            {
                tmp.color = new Color(0.5f, 0f, 0.5f);

            }
            if (partBRare[currentCar] == 3)
            {
                tmp.color = new Color(1f, 0.65f, 0f);
            }
        }
        if (partBData[currentCar] == 3)
        {
            carPartImage2[3].SetActive(true);

            Image tmp = carPartImage2[3].GetComponent<Image>();

            if (partBRare[currentCar] == 0)
            {
                tmp.color = Color.white;
            }
            if (partBRare[currentCar] == 1)
            {
                tmp.color = Color.green;

            }
            if (partBRare[currentCar] == 2)
            {
                tmp.color = new Color(0.5f, 0f, 0.5f);

            }
            if (partBRare[currentCar] == 3)
            {
                tmp.color = new Color(1f, 0.65f, 0f);
            }
        }

        // Shows the sum of the two raw part values, not the scaled bonus: values of 0.1 and 0.05
        // display as " 0.15", while the stat line above adds 30.
        carPartMG1Text.GetComponent<TextMeshProUGUI>().text = " " + ((partA[currentCar] + partB[currentCar]).ToString("f2"));




        // Hides every hand image, then shows one for the selected slot, as for the car slots.
        for (int i = 0; i < handPartImage1.Length; i++)
        {
            handPartImage1[i].SetActive(false);
        }

        if (handPartNumber[currentParts] == -1)
        {
            handPartImage1[4].SetActive(true);
        }
        else
        {
            // The part type is used directly as the image index, so hand part types must be 0 to
            // 3.
            handPartImage1[handPartNumber[currentParts]].SetActive(true);

            Image tmp = handPartImage1[handPartNumber[currentParts]].GetComponent<Image>();

            if (handPartRare[currentParts] == 0)
            {
                tmp.color = Color.white;
            }
            if (handPartRare[currentParts] == 1)
            {
                tmp.color = Color.green;

            }
            if (handPartRare[currentParts] == 2)
            {
                tmp.color = new Color(0.5f, 0f, 0.5f);

            }
            if (handPartRare[currentParts] == 3)
            {
                tmp.color = new Color(1f, 0.65f, 0f);
            }
        }
        // Zeroes the value and rarity of an empty selected slot, so the text below shows 0.00 for
        // it.
        if (handPartNumber[currentParts] == -1)
        {
            handPartMG[currentParts] = 0;
            handPartRare[currentParts] = 0;
        }

        handPartMGText.GetComponent<TextMeshProUGUI>().text = " " + handPartMG[currentParts].ToString("f2");

        // Car row: left and right step through the unlocked cars, each accepted step plays the
        // move sound and locks input for 0.3 seconds.
        if (selectData == 0)
        {
            if (Input.GetAxisRaw("D_PAD") < 0 && currentCar > 0)
            {
                if (!buttonOnce)
                {
                    audioSource.PlayOneShot(buttonSound2);
                    buttonOnce = true;


                    currentCar -= 1;
                    Invoke("ButtonDelay", 0.3f);
                }
            }
            if (Input.GetAxisRaw("D_PAD") > 0 && currentCar < possibleCarNumber - 1)
            {
                if (!buttonOnce)
                {
                    audioSource.PlayOneShot(buttonSound2);
                    buttonOnce = true;

                    currentCar += 1;
                    Invoke("ButtonDelay", 0.3f);
                }
            }
            // Confirm in the car row plays the confirm sound at this object's position and
            // schedules Decide after 3 seconds. Because buttonOnce is now set, the shared confirm
            // check at the end of Update does not schedule a second Decide this frame.
            if (Input.GetKeyDown(KeyCode.Joystick1Button0))
            {
                if (!buttonOnce)
                {
                    buttonOnce = true;

                    AudioSource.PlayClipAtPoint(buttonSound, transform.position, 1.0f);

                    Invoke("ButtonDelay", 0.3f);

                    Invoke("Decide", 3);
                }
            }
        }
        // Hand row: left and right move between the three hand slots, and confirm fits the
        // selected part onto the current car.
        if (selectData == 1)
        {
            if (Input.GetAxisRaw("D_PAD") < 0 && currentParts > 0)
            {
                if (!buttonOnce)
                {
                    audioSource.PlayOneShot(buttonSound2);
                    buttonOnce = true;

                    currentParts -= 1;
                    Invoke("ButtonDelay", 0.3f);
                }
            }
            if (Input.GetAxisRaw("D_PAD") > 0 && currentParts < 2)
            {
                if (!buttonOnce)
                {
                    audioSource.PlayOneShot(buttonSound2);
                    buttonOnce = true;

                    currentParts += 1;
                    Invoke("ButtonDelay", 0.3f);
                }
            }


            if (Input.GetKeyDown(KeyCode.Joystick1Button0))
            {
                if (!buttonOnce)
                {
                    buttonOnce = true;

                    // An empty hand slot fits nothing. It plays the sound, re-arms input and
                    // leaves Update.
                    if (handPartNumber[currentParts] == -1)
                    {
                        audioSource.PlayOneShot(buttonSound);

                        buttonOnce = true;
                        Invoke("ButtonDelay", 0.3f);

                        return;
                    }

                    audioSource.PlayOneShot(buttonSound);

                    // Parts fill slot A first. The hand part's type, value and rarity are copied
                    // into the car's A arrays.
                    if (partAData[currentCar] == -1 && handPartNumber[currentParts] != -1)
                    {

                        partAData[currentCar] = handPartNumber[currentParts];
                        partA[currentCar] = handPartMG[currentParts];
                        partARare[currentCar] = handPartRare[currentParts];

                        // Removing slot 0 shifts slots 1 and 2 down one place and clears slot 2.
                        // Example: a hand of engine, brake, speed becomes brake, speed, empty.
                        if (currentParts == 0)
                        {
                            if (handPartNumber[currentParts + 1] == -1)
                            {
                                handPartNumber[currentParts] = -1;
                                handPartMG[currentParts] = 0;
                                handPartRare[currentParts] = 0;
                            }

                            handPartNumber[currentParts] = handPartNumber[currentParts + 1];
                            handPartMG[currentParts] = handPartMG[currentParts + 1];
                            handPartRare[currentParts] = handPartRare[currentParts + 1];

                            handPartNumber[currentParts + 1] = handPartNumber[currentParts + 2];

                            handPartMG[currentParts + 1] = handPartMG[currentParts + 2];
                            handPartRare[currentParts + 1] = handPartRare[currentParts + 2];

                            handPartNumber[currentParts + 2] = -1;
                            handPartMG[currentParts + 2] = 0;
                            handPartRare[currentParts + 2] = 0;

                        }

                        // Removing slot 1 moves slot 2 down and clears slot 2: engine, brake,
                        // speed becomes engine, speed, empty.
                        if (currentParts == 1)
                        {
                            handPartNumber[currentParts] = handPartNumber[currentParts + 1];
                            handPartMG[currentParts] = handPartMG[currentParts + 1];
                            handPartRare[currentParts] = handPartRare[currentParts + 1];

                            handPartNumber[currentParts + 1] = -1;
                            handPartMG[currentParts + 1] = 0;
                            handPartRare[currentParts + 1] = 0;
                        }

                        // Slot 2 is last, so it is simply cleared.
                        if (currentParts == 2)
                        {
                            handPartNumber[currentParts] = -1;
                            handPartMG[currentParts] = 0;
                            handPartRare[currentParts] = 0;
                        }

                        Invoke("ButtonDelay", 0.3f);

                        return;
                    }

                    // With slot A full and slot B empty, the part goes to slot B and the hand is
                    // compacted the same way as for slot A.
                    if (partAData[currentCar] != -1 && partBData[currentCar] == -1 && handPartNumber[currentParts] != -1)
                    {
                        partBData[currentCar] = handPartNumber[currentParts];
                        partB[currentCar] = handPartMG[currentParts];
                        partBRare[currentCar] = handPartRare[currentParts];

                        if (currentParts == 0)
                        {


                            handPartNumber[currentParts] = handPartNumber[currentParts + 1];
                            handPartMG[currentParts] = handPartMG[currentParts + 1];
                            handPartRare[currentParts] = handPartRare[currentParts + 1];

                            handPartNumber[currentParts + 1] = handPartNumber[currentParts + 2];

                            handPartMG[currentParts + 1] = handPartMG[currentParts + 2];
                            handPartRare[currentParts + 1] = handPartRare[currentParts + 2];

                            handPartNumber[currentParts + 2] = -1;
                            handPartMG[currentParts + 2] = 0;
                            handPartRare[currentParts + 2] = 0;

                        }

                        if (currentParts == 1)
                        {
                            handPartNumber[currentParts] = handPartNumber[currentParts + 1];
                            handPartMG[currentParts] = handPartMG[currentParts + 1];
                            handPartRare[currentParts] = handPartRare[currentParts + 1];

                            handPartNumber[currentParts + 1] = -1;
                            handPartMG[currentParts + 1] = 0;
                            handPartRare[currentParts + 1] = 0;
                        }

                        if (currentParts == 2)
                        {
                            handPartNumber[currentParts] = -1;
                            handPartMG[currentParts] = 0;
                            handPartRare[currentParts] = 0;
                        }

                        Invoke("ButtonDelay", 0.3f);

                        return;
                    }

                    // With both slots full, slot B's part moves into slot A and the new part takes
                    // slot B. The part that was in A is overwritten and does not return to the
                    // hand. Example: A engine, B brake, fitting speed gives A brake, B speed.
                    if (partAData[currentCar] != -1 && partBData[currentCar] != -1 && handPartNumber[currentParts] != -1)
                    {
                        partAData[currentCar] = partBData[currentCar];
                        partA[currentCar] = partB[currentCar];
                        partARare[currentCar] = partBRare[currentCar];

                        partBData[currentCar] = handPartNumber[currentParts];
                        partB[currentCar] = handPartMG[currentParts];
                        partBRare[currentCar] = handPartRare[currentParts];

                        if (currentParts == 0)
                        {


                            handPartNumber[currentParts] = handPartNumber[currentParts + 1];
                            handPartMG[currentParts] = handPartMG[currentParts + 1];
                            handPartRare[currentParts] = handPartRare[currentParts + 1];

                            handPartNumber[currentParts + 1] = handPartNumber[currentParts + 2];

                            handPartMG[currentParts + 1] = handPartMG[currentParts + 2];
                            handPartRare[currentParts + 1] = handPartRare[currentParts + 2];

                            handPartNumber[currentParts + 2] = -1;
                            handPartMG[currentParts + 2] = 0;
                            handPartRare[currentParts + 2] = 0;

                        }

                        if (currentParts == 1)
                        {
                            handPartNumber[currentParts] = handPartNumber[currentParts + 1];
                            handPartMG[currentParts] = handPartMG[currentParts + 1];
                            handPartRare[currentParts] = handPartRare[currentParts + 1];

                            handPartNumber[currentParts + 1] = -1;
                            handPartMG[currentParts + 1] = 0;
                            handPartRare[currentParts + 1] = 0;
                        }

                        if (currentParts == 2)
                        {
                            handPartNumber[currentParts] = -1;
                            handPartMG[currentParts] = 0;
                            handPartRare[currentParts] = 0;
                        }

                        Invoke("ButtonDelay", 0.3f);
                        return;
                    }
                }
            }
        }
        // Up on the vertical d-pad axis returns from the hand row to the car row and moves the
        // highlight.
        if (Input.GetAxisRaw("D_PADV") > 0 && selectData == 1)
        {
            if (!buttonOnce)
            {
                audioSource.PlayOneShot(buttonSound2);
                buttonOnce = true;

                selectData = 0;

                selectImage[0].SetActive(true);
                selectImage[1].SetActive(false);

                Invoke("ButtonDelay", 0.3f);
            }
        }
        // Down on the vertical axis moves from the car row to the hand row.
        if (Input.GetAxisRaw("D_PADV") < 0 && selectData == 0)
        {
            if (!buttonOnce)
            {
                audioSource.PlayOneShot(buttonSound2);
                buttonOnce = true;

                selectImage[0].SetActive(false);
                selectImage[1].SetActive(true);

                selectData = 1;

                Invoke("ButtonDelay", 0.3f);
            }
        }
        // Shared confirm, by gamepad button 0 or the M key, which schedules the save and scene
        // change. A gamepad press has usually been taken already by the row blocks above, through
        // buttonOnce or an early return. So in the hand row this is reached by the M key.
        if (Input.GetKeyDown(KeyCode.Joystick1Button0) || (Input.GetKeyDown("m")))
        {
            if (!buttonOnce)
            {
                buttonOnce = true;

                AudioSource.PlayClipAtPoint(buttonSound, transform.position, 1.0f);

                Invoke("ButtonDelay", 0.3f);

                Invoke("Decide", 3);
            }
        }
    }
    /// <summary>
    /// Invoked 0.3 seconds after each accepted press to re-arm input.
    /// </summary>
    void ButtonDelay()
    {
        buttonOnce = false;
    }
    /// <summary>
    /// Runs 3 seconds after confirm. It saves first, so the City scene sees the stored parts, and
    /// then waits another 3 seconds before loading. That makes about 6 seconds from the press to
    /// the scene change.
    /// </summary>
    void Decide()
    {
        Save();
        Invoke("ToCity", 3);
    }
    /// <summary>
    /// SceneManager.LoadScene by name needs a scene called City in the build settings.
    /// </summary>
    void ToCity()
    {
        SceneManager.LoadScene("City");
    }
    /// <summary>
    /// Stores the unlock count under the key Start reads. No other method in this class writes that
    /// key.
    /// </summary>
    public void PossibleSave()
    {
        PlayerPrefs.SetInt("Possible", possibleCarNumber);
    }
    /// <summary>
    /// Writes the same keys Start reads, including the marker keys ED0, PD10 and HP0. After the
    /// first save, Start loads every block instead of using defaults.
    /// </summary>
    void Save()
    {
        for (int i = 0; i < 8; i++)
        {      //ED = Engine data , PD = Part Data / 1 = Part A , 2 = Part B
            PlayerPrefs.SetFloat("ED" + i.ToString(), engineData[i]);
            PlayerPrefs.SetFloat("BD" + i.ToString(), brakeData[i]);
            PlayerPrefs.SetFloat("RD" + i.ToString(), rpmData[i]);
            PlayerPrefs.SetFloat("SD" + i.ToString(), speedData[i]);
        }

        for (int i = 0; i < 8; i++)
        {
            PlayerPrefs.SetInt("PD1" + i.ToString(), partAData[i]);
            PlayerPrefs.SetInt("PD2" + i.ToString(), partBData[i]);
            PlayerPrefs.SetFloat("P1" + i.ToString(), partA[i]);
            PlayerPrefs.SetFloat("P2" + i.ToString(), partB[i]);
            PlayerPrefs.SetInt("PR1" + i.ToString(), partARare[i]);
            PlayerPrefs.SetInt("PR2" + i.ToString(), partBRare[i]);
        }

        for (int i = 0; i < 3; i++)
        {
            PlayerPrefs.SetInt("HP" + i.ToString(), handPartNumber[i]);
            PlayerPrefs.SetFloat("HPMG" + i.ToString(), handPartMG[i]);
            PlayerPrefs.SetInt("HPR" + i.ToString(), handPartRare[i]);
        }
    }
}
