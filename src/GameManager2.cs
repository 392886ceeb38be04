/*
 * Runs a time-attack race scene: on load it blacks out the main camera and shows a course picker,
 * and once a course is confirmed it spawns the chosen car at the track's StartGrid, picks a random
 * skybox and possibly rain, then reveals the scene. Update works as a staged state machine: an
 * idle timeout back to Title, the return-to-city menu, course selection, and then per-frame race
 * work (lap timer, ghost recording and playback, camera, light and wiper toggles). Timing begins
 * only when the public CarStart sets gameStart, and GoalInP ends a lap by comparing it with the
 * per-course best kept in PlayerPrefs, paying money, saving the ghost and scheduling Clear. Button
 * handlers are debounced through the shared buttonOnce flag, which each handler sets and a delayed
 * ButtonDelay call clears.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using TMPro;
using UnityEngine.UI;

public class GameManager2 : MonoBehaviour
{

    [SerializeField] private GameObject[] road = new GameObject[50];
    [SerializeField] private GameObject[] trackC = new GameObject[50];
    public GameObject[] playerCar;
    public Material[] skyBox;
    public GameObject retryText;
    public GameObject quitText;
    public AudioClip buttonSound;
    public GameObject goalText;
    public GameObject speedText;
    public GameObject skyCam;
    public Material wetRoad;
    public GameObject timerText;
    public GameObject[] course;
    public GameObject selectText;
    public GameObject courseText;
    public GameObject goalTimeText;
    public GameObject updateText;
    public GameObject bestLapText;
    public GameObject bestLapText2;
    public GameObject bestLapHead;
    public GameObject moneyText;
    public GameObject backToCityText;
    public GameObject yesText;
    public GameObject noText;
    public GameObject courseSelectText;
    public GameObject bgm;
    public GameObject select1;
    public GameObject select2;
    public GameObject controller1;
    public GameObject controller2;
    public GameObject infoImage;

    /// <summary>
    /// Chooses which of controller1 or controller2 is shown during a race; Joystick button 8 flips
    /// it.
    /// </summary>
    private bool whichCon = false;

    /// <summary>
    /// While true, Update handles only the return-to-city menu buttons and returns before any
    /// selection or race logic.
    /// </summary>
    private bool backToCityOK = false;


    private RCC_CarControllerV3 rccV;
    private float speed;
    private bool gameStart;
    private static int HPMax = 100;
    private bool gameOverOK = false;
    /// <summary>
    /// Shared debounce flag: every input handler checks it, sets it, and schedules ButtonDelay to
    /// clear it, so one press cannot fire several handlers or repeat on following frames.
    /// </summary>
    private bool buttonOnce = false;
    private Animator anim;
    private AudioSource audioSource;
    private string[] charaName = new string[13];
    private GameObject player;
    private float plusTime = 0f;
    private Camera cockpitCam;
    private AudioListener lis1;
    private int goalCount = 0;
    private bool onRoad;
    private static float HP;
    private bool clearOK;
    private GameObject[] roadObj = new GameObject[50];
    private GameObject cam1;
    private GameObject cam2;
    private Camera cam1C, cam2C;
    private GameObject brakeLight;
    /// <summary>
    /// Counts up by frame time; at 40 it resets and loads the Title scene, whatever state the race
    /// or menus are in.
    /// </summary>
    private float taikenbanCounter = 0f;

    //ライト用
    private GameObject light1, light2;
    private Light light1L, light2R;

    //雨用
    private GameObject rain;
    private bool rainOK;
    private GameObject window;

    private GameObject rainEffect1, rainEffect2;
    private ParticleSystem re1, re2;

    private GameObject arrow;
    private GameObject interior;

    //コックピット用

    private GameObject spdText;
    private GameObject wiperL, wiperR;

    private bool goal;

    private int timeBonus;

    private int minute;
    private int second;
    private int msecond;

    private int minute2;
    private int second2;
    private int msecond2;

    /// <summary>
    /// Running lap time in seconds; oldSeconds acts as a 0/1 flag marking that the timer has been
    /// zeroed on the first counted frame.
    /// </summary>
    private float seconds = 0f;
    private float oldSeconds = 0f;

    /// <summary>
    /// Best time per course, indexed by currentCourse and stored under the keys High0 to High19;
    /// 600 means no record yet.
    /// </summary>
    private float[] highGoalTime = new float[20];
    private GameObject fog;
    private GameObject body;
    private GameObject inside;
    private bool pointOnce = false;
    private int skyBoxNumber;

    private bool courseSelect = false;

    /// <summary>
    /// Static, so the selected course survives the TimeAttack scene reload done by CourseS.
    /// </summary>
    public static int currentCourse;
    private Ghost ghostCar;
    private float goalTime;
    private string minText, secText, msecText;

    private string minText2, secText2, msecText2;

    private bool ghostExist;
    private bool ghostRec;
    private bool ghostPlay;
    /// <summary>
    /// Set once a course is confirmed so the confirm button cannot schedule Create a second time;
    /// exposed through Decide.
    /// </summary>
    private bool decide=false;

    private int currentCar;

    private GameObject spdText2;

    private GameObject spdText3;

    private GameObject spdText4;

    private GameObject speedNeedle3;

    private GameObject rpmNeedle;

    private GameObject spdText6;

    private GameObject spdText5;

    private GameObject rpmText;

    private GameObject rpmNeedle3;

    private GameObject rpmNeedle2;

    private Slider rpmSlider;

    private GameObject speedNeedle;

    private GameObject speedNeedle2;

    private GameObject speedNeedle4;

    private TrackPoint trackP;
    private CarController carC;

    private int money;

    private Animator anim2;

    private void Awake()
    {
        // PlayerPrefs.GetFloat returns 0 for a missing key, so a course with no saved record gets
        // 600 seconds, which formats as 10:00:000 and lets any finish below ten minutes count as a
        // new best.
        Cursor.visible = false;

        
        for (int i = 0; i < highGoalTime.Length; i++)
        {
            highGoalTime[i] = PlayerPrefs.GetFloat("High" + i.ToString());
            if (highGoalTime[i] == 0f)
            {
                highGoalTime[i] = 600f;
            }
        }
        infoImage.SetActive(false);
        backToCityText.SetActive(false);

        // Money loaded here is written back only by Save, which runs on a rewarded best lap and
        // when leaving for the City scene.
        money = PlayerPrefs.GetInt("Money");

        currentCar = Garage.currentCar;

        skyCam.SetActive(true);

        audioSource = GetComponent<AudioSource>();
        lis1 = Camera.main.GetComponent<AudioListener>();

        goalText.SetActive(false);

        //背景色を黒に
        Camera.main.clearFlags = CameraClearFlags.SolidColor;
        Camera.main.backgroundColor = Color.black;
        // An empty mask makes the main camera draw nothing over its black background while the
        // selection screen is up; GameBegin restores the skybox.
        Camera.main.cullingMask = LayerMask.GetMask();
        goalText.SetActive(false);
        select1.SetActive(true);
        select2.SetActive(false);
        skyCam.SetActive(true);

        goalTimeText.SetActive(false);
        updateText.SetActive(false);
        bestLapHead.SetActive(false);
        bestLapText2.SetActive(false);
        selectText.SetActive(false);
        bgm.SetActive(true);
        minute = 0;
        seconds = 0f;
        oldSeconds = 0f;
        CourseSelect();
    }
    private void Update()
    {
        // Idle limit: after 40 seconds of accumulated frame time the scene returns to Title.
        if (taikenbanCounter < 40)
        {
            taikenbanCounter += Time.deltaTime;
        }
        if (taikenbanCounter >= 40)
        {
            taikenbanCounter = 0;
            SceneManager.LoadScene("Title");
            
            
        }

        Debug.Log(gameStart);
        if (backToCityOK)
        {
            // Button 0 confirms going back: money is saved right away and the City scene loads
            // after 3 seconds, while the button lock lifts after 0.8 seconds.
            if (Input.GetKeyDown(KeyCode.Joystick1Button0) && !buttonOnce)
            {
                buttonOnce = true;
                audioSource.PlayOneShot(buttonSound);
                anim2 = yesText.GetComponent<Animator>();
                anim2.SetBool("Select", true);
                Save(); 
                Invoke("CityTo", 3f);
                Invoke("ButtonDelay", 0.8f);
            }
            // Button 1 cancels; Back runs after one second to close the menu and reset the No
            // animation, and the button lock lifts half a second after that.
            if (Input.GetKeyDown(KeyCode.Joystick1Button1) && !buttonOnce)
            {
                buttonOnce = true;
                audioSource.PlayOneShot(buttonSound);
                anim2 = noText.GetComponent<Animator>();
                anim2.SetBool("Select", true);
                Invoke("Back", 1f);
                Invoke("ButtonDelay", 1.5f);
            }
            // Button 2 reloads the TimeAttack scene after one second; the static currentCourse
            // keeps the course that was last selected.
            if (Input.GetKeyDown(KeyCode.Joystick1Button2) && !buttonOnce)
            {
                buttonOnce = true;
                audioSource.PlayOneShot(buttonSound);
                anim2 = courseSelectText.GetComponent<Animator>();
                anim2.SetBool("Select", true);
                Invoke("CourseS", 1f);
                Invoke("ButtonDelay", 1.5f);
            }
            // With the menu open nothing below runs, so the timer, ghost and race input pause for
            // those frames.
            return;

        }

        // Course selection runs until a course is confirmed; it shows the best time and preview
        // object for currentCourse every frame.
        if (!courseSelect)
        {

            controller1.SetActive(false);
            controller2.SetActive(false);
            infoImage.SetActive(true);
            bestLapHead.SetActive(true);

            // Splits the stored best into parts; for 75.5 seconds, minute2 is 1, second2 is 15 and
            // msecond2 is 75500 % 1000 = 500, giving 01:15:500.
            minute2 = (int)highGoalTime[currentCourse] / 60;
            second2 = (int)highGoalTime[currentCourse] % 60;
            msecond2 = (int)((highGoalTime[currentCourse] * 1000f) % 1000f);
            


            if (minute2 < 10)
            {
                    minText2 = "0" + minute2.ToString();
            }
            else
            {
                    minText2 = minute2.ToString();
            }

            if (second2 < 10)
            {
                    secText2 = "0" + second2.ToString();
            }
            else
            {
                    secText2 = second2.ToString();
            }

            // Milliseconds are padded to three digits: 7 becomes 007 and 42 becomes 042.
            if (msecond2 < 10)
            {
                    msecText2 = "00" + msecond2.ToString();
            }
            else if (msecond2 < 100)
            {
                    msecText2 = "0" + msecond2.ToString();
            }
            else
            {
                    msecText2 = msecond2.ToString();
            }

            bestLapText2.GetComponent<TextMeshProUGUI>().text = minText2 + ":" + secText2 + ":" + msecText2;

            bestLapText2.SetActive(true);
            selectText.SetActive(true);
            // Courses are shown numbered from 1 while currentCourse counts from 0.
            courseText.GetComponent<TextMeshProUGUI>().text = (currentCourse + 1).ToString();


            for (int i = 0; i < course.Length; i++)
            {
                course[i].SetActive(false);
            }
            // Only the selected preview stays active; currentCourse must be a valid index into
            // course and, because it also indexes highGoalTime, stay below 20.
            course[currentCourse].SetActive(true);

            // The D-pad axis or the a and d keys step the course by one within 0 to course.Length
            // - 1; the 0.4 second lock keeps a held D-pad from skipping several courses.
            if (Input.GetAxisRaw("D_PAD") < 0 && currentCourse > 0 && !buttonOnce || Input.GetKeyDown("a") && currentCourse > 0 && !buttonOnce)
            {
                buttonOnce = true;
                currentCourse--;
                Invoke("ButtonDelay", 0.4f);
            }
            if (Input.GetAxisRaw("D_PAD") > 0 && currentCourse < course.Length - 1 && !buttonOnce || Input.GetKeyDown("d") && currentCourse < course.Length - 1 && !buttonOnce)
            {
                buttonOnce = true;
                currentCourse++;
                Invoke("ButtonDelay", 0.4f);
            }
            // Confirming the course schedules Create five seconds later, and setting courseSelect
            // ends this selection branch from the next frame.
            if (Input.GetKeyDown(KeyCode.Joystick1Button0) && !buttonOnce && !decide || Input.GetKeyDown("m") && !buttonOnce && !decide)
            {
                decide = true;
                buttonOnce = true;
                courseSelect = true;
                audioSource.PlayOneShot(buttonSound);
                Invoke("ButtonDelay", 0.4f);
                Invoke("Create", 5f);
            }
        }
        else
        {
            infoImage.SetActive(false);
        }
  

        // Before CarStart and after GameOver, Update stops here, which also keeps the frame away
        // from player, rccV and ghostCar before Create has assigned them.
        if (!gameStart || gameOverOK)
        {
            return;
        }

        moneyText.GetComponent<TextMeshProUGUI>().text = "MONEY:" + money.ToString();

        if (gameStart)
        {
            // On the first counted frame seconds is reset to 0 and oldSeconds set to 1, so the
            // frame time that passed before the start is dropped; Clear sets oldSeconds back to 0
            // for the next lap.
            seconds += Time.deltaTime;
            if (seconds > 0 && oldSeconds == 0)
            {
                seconds = 0;
                oldSeconds = 1;
            }
            if (oldSeconds == 1)
            {
                // Same minute, second and millisecond split as the best-time display; the text
                // built here is reused by GoalInP as the finish time.
                minute = (int)seconds / 60;
                second = (int)seconds % 60;
                msecond = (int)((seconds * 1000f) % 1000f);

                if (minute < 10)
                {
                    minText = "0" + minute.ToString();
                }
                else
                {
                    minText = minute.ToString();
                }

                if (second < 10)
                {
                    secText = "0" + second.ToString();
                }
                else
                {
                    secText = second.ToString();
                }

                if (msecond < 10)
                {
                    msecText = "00" + msecond.ToString();
                }
                else if (msecond < 100)
                {
                    msecText = "0" + msecond.ToString();
                }
                else
                {
                    msecText = msecond.ToString();
                }

                timerText.GetComponent<TextMeshProUGUI>().text = minText + ":" + secText + ":" + msecText;
            }

            // The best time is formatted again every race frame so bestLapText picks up a new
            // record right after GoalInP stores it.
            minute2 = (int)highGoalTime[currentCourse] / 60;
            second2 = (int)highGoalTime[currentCourse] % 60;
            msecond2 = (int)((highGoalTime[currentCourse] * 1000f) % 1000f);

            if (minute2 < 10)
            {
                minText2 = "0" + minute2.ToString();
            }
            else
            {
                minText2 = minute2.ToString();
            }

            if (second2 < 10)
            {
                secText2 = "0" + second2.ToString();
            }
            else
            {
                secText2 = second2.ToString();
            }

            if (msecond2 < 10)
            {
                msecText2 = "00" + msecond2.ToString();
            }
            else if (msecond2 < 100)
            {
                msecText2 = "0" + msecond2.ToString();
            }
            else
            {
                msecText2 = msecond2.ToString();
            }

            bestLapText.GetComponent<TextMeshProUGUI>().text = minText2 + ":" + secText2 + ":" + msecText2;
        }
        // The two checks read the same key press, but the first sets buttonOnce, so the second
        // cannot also fire on that frame and undo the switch.
        if (Input.GetKeyDown(KeyCode.Joystick1Button8) && !buttonOnce && !whichCon)
        {
            buttonOnce = true;
            whichCon = true;
            controller1.SetActive(false);
            controller2.SetActive(true);
            Invoke("ButtonDelay", 1.2f);
        }
        if (Input.GetKeyDown(KeyCode.Joystick1Button8) && !buttonOnce && whichCon)
        {
            buttonOnce = true;
            whichCon = false;
            controller1.SetActive(true);
            controller2.SetActive(false);
            Invoke("ButtonDelay", 1.2f);
        }
        // After selection, the controller overlay matching whichCon is forced on every frame.
        if (courseSelect)
        {
            if (!whichCon)
            {
                controller1.SetActive(true);
                controller2.SetActive(false);
            }
            else
            {
                controller1.SetActive(false);
                controller2.SetActive(true);
            }
        }

        ghostExist = ghostCar.GhostExist();

        // Recording starts once per lap; GoalInP clears ghostRec and ghostPlay so the next lap
        // records again and restarts playback.
        if (!ghostRec)
        {
            ghostRec = true;
            ghostCar.StartRecordingGhost();
        }

        // When a saved ghost exists, Default is called once before playback and playGhostRecording
        // then runs every frame.
        if (ghostExist && !ghostPlay)
        {
            ghostPlay = true;
            ghostCar.Default();
        }
        if (ghostExist && ghostPlay)
        {
            ghostCar.playGhostRecording();
        }
        Debug.Log("GHOSTEXIST" + ghostExist.ToString());
        Debug.Log("GHOSTREC" + ghostRec.ToString());
        Debug.Log("GHOSTPLAY" + ghostPlay.ToString());

        speed = rccV.Speed();

        // Button 2 or the c key switches between the car's cockpit camera and the scene's Camera2
        // by flipping both enabled flags; Create starts them opposite, so one is always on.
        if (Input.GetKeyDown(KeyCode.Joystick1Button2) && !buttonOnce || Input.GetKeyDown("c") && !buttonOnce)
        {
            buttonOnce = true;
            cam1C.enabled = !cam1C.enabled;

            cam2C.enabled = !cam2C.enabled;
            Invoke("ButtonDelay", 0.4f);
        }
        // Only these prefabs have a brake light; Instantiate adds (Clone) to the prefab name, and
        // Create assigns brakeLight under the same name check.
        if (player.name == "Player4(Clone)" || player.name == "Player5(Clone)" || player.name == "Player(Clone)" || player.name == "Player6(Clone)" || player.name == "Player7(Clone)")
        {
            // A negative Vertical axis, treated as braking, turns the light on; any other value
            // turns it off.
            if (Input.GetAxisRaw("Vertical") < 0)
            {
                brakeLight.SetActive(true);
            }
            else if (Input.GetAxisRaw("Vertical") >= 0)
            {
                brakeLight.SetActive(false);
            }
        }

        // Both headlights flip together; Create starts them off.
        if (Input.GetKeyDown(KeyCode.Joystick1Button3) && !buttonOnce)
        {
            Debug.Log("LIGHTON");
            buttonOnce = true;
            light1L.enabled = !light1L.enabled;
            light2R.enabled = !light2R.enabled;
            Invoke("ButtonDelay", 0.4f);
        }

        // Button 7 opens the return-to-city menu, and from the next frame the backToCityOK branch
        // at the top of Update takes over.
        if (Input.GetKeyDown(KeyCode.Joystick1Button7) && !buttonOnce && !backToCityOK && gameStart)
        {
            buttonOnce = true;
            audioSource.PlayOneShot(buttonSound);
            backToCityOK = true;
            backToCityText.SetActive(true);
            Invoke("ButtonDelay", 1f);
        }

        // With Camera2 active the wipers and window are hidden; with the cockpit camera they are
        // shown.
        if (cam2C.enabled)
        {
            wiperL.SetActive(false);
            wiperR.SetActive(false);
            window.SetActive(false);
            if(gameObject.name=="Player3(Clone)")
            {
                interior.SetActive(false);
                body.SetActive(true);
                inside.SetActive(true);
            }
        }
        else
        {
            if (gameObject.name == "Player3(Clone)")
            {
                interior.SetActive(true);
                body.SetActive(false);
                inside.SetActive(false);
            }
            wiperR.SetActive(true);
            wiperL.SetActive(true);
            window.SetActive(true);
        }
        // Wheel spray plays only in rain above speed 60 and stops when there is no rain; in rain
        // at or below 60 the particle systems keep whatever state they had.
        if (rainOK && speed > 60)
        {
            re1.Play();
            re2.Play();
        }
        else if (!rainOK)
        {
            re1.Stop();
            re2.Stop();
        }
        rccV.Rpm();
    }

    /// <summary>
    /// Run by Invoke from the menu; resets the Select animation before the TimeAttack scene
    /// reloads.
    /// </summary>
    private void CourseS()
    {
        anim2 = courseSelectText.GetComponent<Animator>();
        anim2.SetBool("Select", false);
        SceneManager.LoadScene("TimeAttack");
    }

    private void Save()
    {
        PlayerPrefs.SetInt("Money", money);
    }

    private void CityTo()
    {
        SceneManager.LoadScene("City");
    }
    /// <summary>
    /// Closes the menu without leaving; the next frame returns to normal Update flow.
    /// </summary>
    private void Back()
    {
        anim2 = noText.GetComponent<Animator>();
        anim2.SetBool("Select", false);
        backToCityOK = false;
        backToCityText.SetActive(false);
    }

    /// <summary>
    /// Invoked by name through Invoke, so renaming it would leave buttonOnce set for good and block
    /// all input.
    /// </summary>
    private void ButtonDelay()
    {
        buttonOnce = false;
    }
    /// <summary>
    /// Ground check runs only while a lap is being timed.
    /// </summary>
    private void FixedUpdate()
    {
        if (!gameStart || clearOK || gameOverOK)
        {
            return;
        }

        //ここからレイを発射
        RaycastHit hit;
        // Casts one unit straight down from the car; when nothing is hit, onRoad keeps its last
        // value.
        if (Physics.Raycast(player.transform.position, player.transform.TransformDirection(-Vector3.up), out hit, 1f))
        {
            if (hit.collider.name == "Collider-Road")
            {
                onRoad = true;
            }
            else
            {
                onRoad = false;
            }
        }


    }

    /// <summary>
    /// Runs five seconds after the course is confirmed; builds the car and environment while the
    /// main camera still shows black, then GameBegin reveals them five seconds later.
    /// </summary>
    private void Create()
    {

        selectText.SetActive(false);
        courseText.SetActive(false);
        bestLapText2.SetActive(false);
        bestLapHead.SetActive(false);
        skyCam.SetActive(false);
        // Random.Range with integer bounds excludes the maximum, so any skybox index in the array
        // can be picked.
        skyBoxNumber = Random.Range(0, skyBox.Length);
        RenderSettings.skybox = skyBox[skyBoxNumber];
        // Expects an object tagged Track with a child named StartGrid; the car spawns half a unit
        // above it, turned 90 degrees around the vertical axis.
        GameObject startGrid = GameObject.FindGameObjectWithTag("Track").transform.Find("StartGrid").gameObject;

        player = Instantiate(playerCar[currentCar], startGrid.transform.position + new Vector3(0f, 0.5f, 0f), Quaternion.Euler(0, 90, 0));

        trackP = player.GetComponent<TrackPoint>();
        // The prefab's TrackPoint and CarController are switched off and a CarController2 is added
        // for this mode.
        trackP.enabled = false;
        carC = player.GetComponent<CarController>();
        carC.enabled = false;
        player.AddComponent<CarController2>();
        GameObject cockpit = player.transform.Find("Car/Camera").gameObject;
        cockpitCam = cockpit.GetComponent<Camera>();

        if (player.name == "Player4(Clone)" || player.name == "Player5(Clone)" || player.name == "Player(Clone)" || player.name == "Player6(Clone)" || player.name == "Player7(Clone)")
        {
            brakeLight = player.transform.Find("Car/ilum/BrakeL").gameObject;
            brakeLight.SetActive(false);
        }

        rccV = player.GetComponent<RCC_CarControllerV3>();

        cam1 = player.transform.Find("Car/Camera").gameObject;
        cam1C = cam1.GetComponent<Camera>();
        // Camera2 comes from a scene object named C rather than from the car, so the second view
        // belongs to the scene.
        cam2 = GameObject.Find("C").transform.Find("Pivot/Camera2").gameObject;
        cam2C = cam2.GetComponent<Camera>();
        cam1C.enabled = true;
        cam2C.enabled = false;

        light1 = player.transform.Find("Car/Point Light").gameObject;
        light2 = player.transform.Find("Car/Point Light2").gameObject;
        light1L = light1.GetComponent<Light>();
        light2R = light2.GetComponent<Light>();

        light1L.enabled = false;
        light2R.enabled = false;

        rain = player.transform.Find("Rain").gameObject;
        window = player.transform.Find("Window").gameObject;

        rainEffect1 = player.transform.Find("Car/Caliper RL/RE").gameObject;
        rainEffect2 = player.transform.Find("Car/Caliper RR/RE2").gameObject;
        re1 = rainEffect1.GetComponent<ParticleSystem>();
        re2 = rainEffect2.GetComponent<ParticleSystem>();
        re1.Stop();
        re2.Stop();

        wiperL = player.transform.Find("Dummy/LOD0/WL").gameObject;
        wiperR = player.transform.Find("Dummy/LOD0/WR").gameObject;
        fog = player.transform.Find("Fog").gameObject;
        ghostCar = player.transform.Find("Dummy/Col").gameObject.GetComponent<Ghost>();

        // Rain needs a 0 from Random.Range(0, 2), one chance in two, and one of the first two
        // skyboxes; the roads of every object tagged Track then get the wet material.
        int rainCheck = Random.Range(0, 2);
        if (rainCheck == 0 && skyBoxNumber < 2)
        {
            rainOK = true;
            rain.SetActive(true);
            GameObject[] tracks = GameObject.FindGameObjectsWithTag("Track");
            for (int i = 0; i < tracks.Length; i++)
            {
                // roadObj has 50 slots, so at most 50 objects tagged Track can be handled here.
                roadObj[i] = tracks[i].transform.Find("Meshes/Road").gameObject;
                roadObj[i].GetComponent<MeshRenderer>().material = wetRoad;
            }
        }
        else
        {
            rainOK = false;
            rain.SetActive(false);
        }
        // The car stays hidden until GameBegin.
        player.SetActive(false);

        speed = rccV.Speed();
        Invoke("GameBegin", 5f);

    }
    /// <summary>
    /// Loads the ghost data, restores the skybox, shows the car, and swaps the selection UI and
    /// music for the race UI; the main camera's AudioListener is turned off at this point.
    /// </summary>
    void GameBegin()
    {
        ghostCar.LoadData();

        //背景色戻す
        Camera.main.clearFlags = CameraClearFlags.Skybox;
        Camera.main.cullingMask = LayerMask.NameToLayer("Everything");


        //選択画面除去
        player.SetActive(true);
        lis1.enabled = false;
        select1.SetActive(false);
        select2.SetActive(true);
        skyCam.SetActive(false);
        bgm.SetActive(false);
    }
    /// <summary>
    /// Blacks out the view, disables the car controller, and sets gameOverOK, which stops Update
    /// and FixedUpdate and makes GoalInP ignore later finishes.
    /// </summary>
    void GameOver()
    {
        if (!gameOverOK)
        {
            //背景色を黒に
            Camera.main.clearFlags = CameraClearFlags.SolidColor;
            Camera.main.backgroundColor = Color.black;
            Camera.main.cullingMask = LayerMask.GetMask();

            gameOverOK = true;
            rccV.enabled = false;
        }
    }

    //終了用
    void End()
    {
        Application.Quit();
    }

    public bool GameOverOK()
    {
        return gameOverOK;
    }
    public bool GameStartOK()
    {
        return gameStart;
    }
    /// <summary>
    /// Only counts a goal crossing, without ending the lap; Clear resets the count.
    /// </summary>
    public void GoalIn()
    {
        goalCount++;
    }
    /// <summary>
    /// Ends the player's lap: clearing gameStart stops the timer, so the text formatted on the last
    /// frame becomes the shown finish time.
    /// </summary>
    public void GoalInP()
    {
        if (gameOverOK)
        {
            return;
        }

        goalCount++;
        goal = true;
        gameStart = false;
        ghostRec = false;
        ghostPlay = false;
        goalText.SetActive(true);
        ghostCar.StopRecordingGhost();
        goalTime = seconds;
        goalTimeText.GetComponent<TextMeshProUGUI>().text = minText + ":" + secText + ":" + msecText;
        goalTimeText.SetActive(true);

        // Beating the best pays the whole seconds saved, both times cut to whole seconds: a best
        // of 95.4 against 90.7 gives 95 - 90 = 5 money. No money is paid while the best is still
        // 600.
        if (goalTime < highGoalTime[currentCourse])
        {
            Debug.Log("GOALOK");
            if (highGoalTime[currentCourse] != 600)
            {
                money += (int)highGoalTime[currentCourse] - (int)seconds;
                Save();
                moneyText.GetComponent<TextMeshProUGUI>().text = "MONEY:" + money.ToString();
            }
            updateText.SetActive(true);
            // Each course index from 0 to 19 has its own ghost save call.
            if (currentCourse == 0)
            {
                ghostCar.SaveGhostToFile1();
            }
            if (currentCourse == 1)
            {
                ghostCar.SaveGhostToFile2();
            }
            if (currentCourse == 2)
            {
                ghostCar.SaveGhostToFile3();
            }
            if (currentCourse == 3)
            {
                ghostCar.SaveGhostToFile4();
            }
            if (currentCourse == 4)
            {
                Debug.Log("SAVEDATAOK");
                ghostCar.SaveGhostToFile5();
            }
            if (currentCourse == 5)
            {
                ghostCar.SaveGhostToFile6();
            }
            if (currentCourse == 6)
            {
                ghostCar.SaveGhostToFile7();
            }
            if (currentCourse == 7)
            {
                ghostCar.SaveGhostToFile8();
            }
            if (currentCourse == 8)
            {
                ghostCar.SaveGhostToFile9();
            }
            if (currentCourse == 9)
            {
                ghostCar.SaveGhostToFile10();
            }
            if (currentCourse == 10)
            {
                Debug.Log("SAVEDATA");
                ghostCar.SaveGhostToFile11();
            }
            if (currentCourse == 11)
            {
                Debug.Log("SAVEDATA");
                ghostCar.SaveGhostToFile12();
            }
            if (currentCourse == 12)
            {
                ghostCar.SaveGhostToFile13();
            }
            if (currentCourse == 13)
            {
                ghostCar.SaveGhostToFile14();
            }
            if (currentCourse == 14)
            {
                ghostCar.SaveGhostToFile15();
            }
            if (currentCourse == 15)
            {
                ghostCar.SaveGhostToFile16();
            }
            if (currentCourse == 16)
            {
                ghostCar.SaveGhostToFile17();
            }
            if (currentCourse == 17)
            {
                ghostCar.SaveGhostToFile18();
            }
            if (currentCourse == 18)
            {
                ghostCar.SaveGhostToFile19();
            }
            if (currentCourse == 19)
            {
                ghostCar.SaveGhostToFile20();
            }



            // The new best replaces the old one, and all 20 entries are written back to
            // PlayerPrefs.
            highGoalTime[currentCourse] = seconds;
            for (int i = 0; i < highGoalTime.Length; i++)
            {
                PlayerPrefs.SetFloat("High" + i.ToString(), highGoalTime[i]);
            }

        }
        // Clear runs two seconds later whether or not a record was set.
        Invoke("Clear", 2f);
    }

    /// <summary>
    /// Runs once per finished lap; clearOK blocks a repeat until CarStart clears it for the next
    /// lap.
    /// </summary>
    private void Clear()
    {
        if (!clearOK)
        {
            clearOK = true;

            seconds = 0f;
            minute = 0;
            oldSeconds = 0;
            goalText.SetActive(false);
            goalTimeText.SetActive(false);
            updateText.SetActive(false);
            goalCount = 0;
            timerText.GetComponent<TextMeshProUGUI>().text = "00:00:000";
        }
    }

    public bool ClearOK()
    {
        return clearOK;
    }

    private void Ending()
    {
        SceneManager.LoadScene("Finish");
    }

    public bool RainOK()
    {
        return rainOK;
    }

    /// <summary>
    /// Only hides or shows the rain effect on runs where rain was chosen; rainOK itself stays
    /// unchanged.
    /// </summary>
    public void RainOff()
    {
        if (rainOK)
        {
            rain.SetActive(false);
        }
    }

    public void RainOn()
    {
        if (rainOK)
        {
            rain.SetActive(true);
        }
    }

    private void CourseSelect()
    {
    }

    /// <summary>
    /// The only place gameStart becomes true; it also clears clearOK so Clear can run again after
    /// the next finish.
    /// </summary>
    public void CarStart()
    {
        gameStart = true;
        clearOK = false;
    }
    public bool Decide()
    {
        return decide;
    }
    /// <summary>
    /// Shows the stored best for the current course and loads the Mode scene five seconds later
    /// through Return.
    /// </summary>
    private void Finish()
    {
        minute2 = (int)highGoalTime[currentCourse] / 60;
        second2 = (int)highGoalTime[currentCourse] % 60;
        msecond2 = (int)((highGoalTime[currentCourse] * 1000f) % 1000f);

        if (minute2 < 10)
        {
            minText2 = "0" + minute2.ToString();
        }
        else
        {
            minText2 = minute2.ToString();
        }

        if (second2 < 10)
        {
            secText2 = "0" + second2.ToString();
        }
        else
        {
            secText2 = second2.ToString();
        }

        if (msecond2 < 10)
        {
            msecText2 = "00" + msecond2.ToString();
        }
        else if (msecond2 < 100)
        {
            msecText2 = "0" + msecond2.ToString();
        }
        else
        {
            msecText2 = msecond2.ToString();
        }

        bestLapText2.GetComponent<TextMeshProUGUI>().text = minText2 + ":" + secText2 + ":" + msecText2;
        bestLapHead.SetActive(true);
        bestLapText2.SetActive(true);

        Invoke("Return", 5f);
    }

    private void Return()
    {
        SceneManager.LoadScene("Mode");
    }

}
