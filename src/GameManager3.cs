/*
 * Runs one betting race: Awake shuffles racer names, rolls each car's stats and payout ratio, then
 * Create builds the track, bakes nav meshes and spawns 13 AI cars on a two-row grid. Seven seconds
 * later GameBegin opens the betting panel, where Update moves the first pick, second pick and bet,
 * and Decide takes the stake and starts the race through RaceBegin five seconds on. During the
 * race FixedUpdate keeps one random follow camera alive, GoalIn records the first finishers, and
 * RaceEnd pays out by ratio. NextRace then reloads the scene with the static race counter raised
 * or, below 10 money, switches to the game-over state with retry and quit input.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using System.Linq;
using UnityEngine.AI;
using TMPro;
using UnityEngine.SceneManagement;

public class GameManager3 : MonoBehaviour
{
    public GameObject trackGenerator;
    Track_Generator trackG;

    RCC_CarControllerV3 rccV;

    public Material[] skyBox;
    float speed;

    /// <summary>
    /// Holds the Road child of each Track-tagged object found in Create; at most 50 Track objects
    /// fit.
    /// </summary>
    GameObject[] road = new GameObject[50];
    GameObject[] trackC = new GameObject[50];

    public GameObject retryText;
    public GameObject quitText;

    bool gameStart;

    public AudioClip buttonSound;

    bool gameOverOK;

    /// <summary>
    /// Input lock: set when an input is taken and cleared by ButtonDelay after a short Invoke,
    /// whose delay is the repeat rate of held input; on the game-over screen nothing clears it, so
    /// only one choice is taken.
    /// </summary>
    bool buttonOnce;

    Animator anim;
    AudioSource audioSource;

    public GameObject goalText;
    public GameObject skyCam;
    AudioListener lis1;

    /// <summary>
    /// Finishers counted by GoalIn, or by GoalInP, whose follow-up Clear resets it to 0.
    /// </summary>
    int goalCount;

    bool clearOK;

    float taikenbanCounter;

    GameObject rain;

    bool rainOK;

    GameObject window;

    public Material wetRoad;

    public GameObject enemyCar;
    /// <summary>
    /// Fourteen candidate names; Awake shuffles them and copies the first 13 into charaName, so one
    /// name sits out each race.
    /// </summary>
    List<string> names = new List<string>()
    {
        "Gauvain",
        "Emmanuel",
        "Obadiah",
        "Louis",
        "Elick",
        "Ozias",
        "Bar",
        "Bruno",
        "Algernon",
        "Bradley",
        "Randal",
        "Horace",
        "Vyvyan",
        "Rob",
    };

    /// <summary>
    /// Indexed like enemyCars and the stat arrays: car i is named charaName[i], which is how
    /// RaceEnd matches a finisher back to a picked index.
    /// </summary>
    string[] charaName = new string[13];

    GameObject[] roadObj = new GameObject[50];

    int skyBoxNumber;
    /// <summary>
    /// The 13 AI racers spawned in Create; every loop over racers assumes all 13 slots are filled.
    /// </summary>
    GameObject[] enemyCars = new GameObject[13];
    /// <summary>
    /// Surfaces added to track roads (nav) and grass objects (navs); each array holds at most 100.
    /// </summary>
    NavMeshSurface[] nav = new NavMeshSurface[100];
    NavMeshSurface[] navs = new NavMeshSurface[100];

    /// <summary>
    /// True while a Target coroutine's camera exists; FixedUpdate starts a new one only when it is
    /// false.
    /// </summary>
    bool camOnce;

    int nowRank;

    GameObject gameManager3;

    //得点
    int followedCar;

    RankManager rankM;

    public GameObject gameOverText;

    public GameObject targetCam;

    public GameObject rank;

    /// <summary>
    /// Finishing cars in arrival order as GoalIn receives them; only slots 0 to 2 are written, and
    /// RaceEnd reads 0 and 1.
    /// </summary>
    GameObject[] rankName = new GameObject[13];

    //パネル
    public GameObject camNameText;

    public GameObject[] nameText;

    public GameObject[] engineText;

    public GameObject[] brakeText;

    public GameObject[] rpmText;

    public GameObject[] speedText;

    public GameObject[] ratioText;

    public GameObject betPanel;
    /// <summary>
    /// True from GameBegin until Decide or RaceBegin; while set, Update runs betting input instead
    /// of the race HUD refresh.
    /// </summary>
    bool onPanel;
    /// <summary>
    /// Which panel field vertical input edits; the On...Button handlers keep at most one of these
    /// three set.
    /// </summary>
    bool firstButton;
    bool secondButton;
    bool moneyButton;

    public GameObject moneyText;
    public Button[] buttons;

    int nowFirstName;
    public GameObject firstName;

    int nowSecondName;
    public GameObject secondName;

    /// <summary>
    /// Read from the PlayerPrefs key Money in Awake, which yields 0 if the key was never saved.
    /// </summary>
    int money;

    /// <summary>
    /// Ranges from 0 up to money on the panel; Decide accepts it only from 10 up.
    /// </summary>
    int bet;
    public GameObject betText;

    public GameObject doubleText;
    public GameObject firstGoalNameText;
    public GameObject secondGoalNameText;

    public GameObject firstHitText;
    public GameObject firstMissText;

    public GameObject secondHitText;
    public GameObject secondMissText;

    /// <summary>
    /// Winnings summed in RaceEnd, starting from 0.
    /// </summary>
    int payment;
    public GameObject paymentText;

    /// <summary>
    /// Makes GoalIn schedule RaceEnd only once per race.
    /// </summary>
    bool endOnce;

    public GameObject raceText;
    public GameObject specialRaceText;

    public GameObject bgm;
    public GameObject bgm1;
    public GameObject moneyText2;
    public GameObject saveText;
    public GameObject loadText;

    public GameObject betHead;
    public GameObject betCar1;
    public GameObject betCar2;
    public GameObject miniMap;

    /// <summary>
    /// Static, so it keeps its value across scene reloads: NextRace raises it before reloading and
    /// Retry resets it to 1. Every fifth race is a special race with larger ratios.
    /// </summary>
    static int raceNumber = 1;

    /// <summary>
    /// Per-car stats rolled in Awake; index i feeds car i through RCC_CarControllerV3 and fills
    /// panel row i.
    /// </summary>
    float[] maximumEngineT = new float[13];
    float[] maximumBrakeT = new float[13];
    float[] highEngineRPM = new float[13];
    float[] maximumSpeed = new float[13];
    /// <summary>
    /// Payout multiplier per car; stronger rolled stats give a smaller ratio.
    /// </summary>
    float[] ratio = new float[13];
    public AudioClip successSound;

    void Awake()
    {
        //Cursorを非表示に
        Cursor.visible = false;

        //名前のシャッフル
        //最初はdeltaTimeを使ったが、毎回名前が同じ順番で出てきた、、

        //ToListを使って、名前をランダムにする
        names = names.OrderBy(a => System.Guid.NewGuid()).ToList();

        // Only the first 13 shuffled names are used, one per car slot, so names must keep at least
        // 13 entries.
        for (int i = 0; i < charaName.Length; i++)
        {
            charaName[i] = names[i];
        }

        money = PlayerPrefs.GetInt("Money");

        // The scene needs an object named GameManager3 carrying a RankManager.
        gameManager3 = GameObject.Find("GameManager3");
        rankM = gameManager3.GetComponent<RankManager>();

        //コースの自動生成
        trackG = trackGenerator.GetComponent<Track_Generator>();
        // The track is generated here, before Create searches for Track and Grass tagged objects
        // and the StartGrid.
        trackG.CreateTrack(true, true, 1);

        skyCam.SetActive(true);

        audioSource = GetComponent<AudioSource>();
        lis1 = Camera.main.GetComponent<AudioListener>();

        goalText.SetActive(false);

        // Until GameBegin the main camera draws only black, with an empty culling mask and a solid
        // clear, while skyCam stays active.
        Camera.main.clearFlags = CameraClearFlags.SolidColor;
        Camera.main.backgroundColor = Color.black;
        Camera.main.cullingMask = LayerMask.GetMask();

        goalText.SetActive(false);

        skyCam.SetActive(true);

        gameOverText.SetActive(false);

        rank.SetActive(false);

        betPanel.SetActive(false);
        doubleText.SetActive(false);
        firstGoalNameText.SetActive(false);
        secondGoalNameText.SetActive(false);

        firstHitText.SetActive(false);
        firstMissText.SetActive(false);

        secondHitText.SetActive(false);
        secondMissText.SetActive(false);

        paymentText.SetActive(false);

        raceText.SetActive(false);
        specialRaceText.SetActive(false);
        bgm.SetActive(false);
        bgm1.SetActive(true);
        saveText.SetActive(false);
        loadText.SetActive(false);
        betHead.SetActive(false);
        betCar1.SetActive(false);
        betCar2.SetActive(false);
        miniMap.SetActive(false);

        // Shows the loaded balance before betting starts.
        moneyText2.GetComponent<TextMeshProUGUI>().text = "$ " + money.ToString();

        //パネルのステータスの決定
        for (int i = 0; i < 13; i++)
        {
            // Random.Range with int arguments returns an int below the upper bound, so engine 10
            // to 99, brake 100 to 999, rpm 200 to 1999 and speed 10 to 99, all whole numbers.
            maximumEngineT[i] = Random.Range(10, 100);
            maximumBrakeT[i] = Random.Range(100, 1000);
            highEngineRPM[i] = Random.Range(200, 2000);
            maximumSpeed[i] = Random.Range(10, 100);
            // Ratio falls as total stats rise. Sums range from 320 to 3196, so ratio runs about
            // 0.21 to 5.96. Example: 50, 500, 1000 and 50 sum to 1600, and (3300 - 1600) / 500 =
            // 3.4.
            ratio[i] = (3300f - (maximumEngineT[i] + maximumBrakeT[i] + highEngineRPM[i] + maximumSpeed[i])) / 500;
        }

        //ボーナスレース(5*n)の時は全体の倍率高い(hit率低い)
        if (raceNumber % 5 == 0 && raceNumber != 1)
        {
            // On races 5, 10, 15 and so on the same sums are divided by 100 instead of 500, five
            // times the normal ratio: the example car becomes 17, and the range is about 1.04 to
            // 29.8.
            for (int i = 0; i < 13; i++)
            {
                ratio[i] = (3300f - (maximumEngineT[i] + maximumBrakeT[i] + highEngineRPM[i] + maximumSpeed[i])) / 100;
            }
        }

        //レース番号表示
        if (raceNumber % 5 != 0 && raceNumber != 0)
        {
            // Normal races show RACE NO.n; multiples of 5 show SPECIAL RACE NO.n instead.
            raceText.GetComponent<TextMeshProUGUI>().text = "RACE NO." + raceNumber.ToString();
            raceText.SetActive(true);
        }
        if (raceNumber % 5 == 0 && raceNumber != 0)
        {
            specialRaceText.GetComponent<TextMeshProUGUI>().text = "SPECIAL RACE NO." + raceNumber.ToString();
            specialRaceText.SetActive(true);
        }

        // Create hands the stats rolled above to the cars, so it must run after them.
        Create();
    }

    void Update()
    {
        //一時的にタイトルに戻る
        if (taikenbanCounter < 40)
        {
            // Runs from scene load in any state: after 40 seconds of accumulated time the Title
            // scene loads, cutting off betting or racing.
            taikenbanCounter += Time.deltaTime;
        }
        if (taikenbanCounter >= 40)
        {
            taikenbanCounter = 0;
            //タイトルシーンに戻る
            SceneManager.LoadScene("Title");
        }

        //レース終了後
        if (gameOverOK)
        {
            // On the game-over screen Y or joystick button 0 picks retry and N or button 1 picks
            // quit; buttonOnce stays set, so the first choice wins and the other key is ignored
            // until the 5 second Invoke fires.
            if (Input.GetKeyDown(KeyCode.Joystick1Button0) && !buttonOnce || Input.GetKeyDown(KeyCode.Y) && !buttonOnce)
            {
                buttonOnce = true;
                audioSource.PlayOneShot(buttonSound);
                anim = retryText.GetComponent<Animator>();
                anim.SetBool("Select", true);
                Invoke("Retry", 5);
            }
            if (Input.GetKeyDown(KeyCode.Joystick1Button1) && !buttonOnce || Input.GetKeyDown(KeyCode.N) && !buttonOnce)
            {
                buttonOnce = true;
                audioSource.PlayOneShot(buttonSound);
                anim = quitText.GetComponent<Animator>();
                anim.SetBool("Select", true);
                Invoke("End", 5);
            }
        }
        //レース前
        else
        {
            //パネル表示中の操作
            if (onPanel)
            {
                // While betting, the race HUD is hidden and the panel texts are refreshed every
                // frame from the current indices and bet.
                betHead.SetActive(false);
                betCar1.SetActive(false);
                betCar2.SetActive(false);
                moneyText2.SetActive(false);
                moneyText.GetComponent<TextMeshProUGUI>().text = "$ " + money.ToString();
                firstName.GetComponent<TextMeshProUGUI>().text = charaName[nowFirstName];
                secondName.GetComponent<TextMeshProUGUI>().text = charaName[nowSecondName];
                betText.GetComponent<TextMeshProUGUI>().text = bet.ToString();

                if (firstButton)
                {
                    // W or a positive Vertical2 moves up the list (index down), S or a negative
                    // one moves down, clamped to 0 through 12; each step locks input for 0.2 s.
                    if (Input.GetAxisRaw("Vertical2") > 0 && nowFirstName > 0 && !buttonOnce || Input.GetKeyDown(KeyCode.W) && nowFirstName > 0 && !buttonOnce)
                    {
                        buttonOnce = true;
                        nowFirstName--;
                        Invoke("ButtonDelay", 0.2f);
                    }
                    if (Input.GetAxisRaw("Vertical2") < 0 && charaName.Length - 1 > nowFirstName && !buttonOnce || Input.GetKeyDown(KeyCode.S) && charaName.Length - 1 > nowFirstName && !buttonOnce)
                    {
                        buttonOnce = true;
                        nowFirstName++;
                        Invoke("ButtonDelay", 0.2f);
                    }
                }

                // Same stepping for the second pick, independent of the first, so both picks may
                // name the same car.
                if (secondButton)
                {
                    if (Input.GetAxisRaw("Vertical2") > 0 && nowSecondName > 0 && !buttonOnce || Input.GetKeyDown(KeyCode.W) && nowSecondName > 0 && !buttonOnce)
                    {
                        buttonOnce = true;
                        nowSecondName--;
                        Invoke("ButtonDelay", 0.2f);
                    }
                    if (Input.GetAxisRaw("Vertical2") < 0 && charaName.Length - 1 > nowSecondName && !buttonOnce || Input.GetKeyDown(KeyCode.S) && charaName.Length - 1 > nowSecondName && !buttonOnce)
                    {
                        buttonOnce = true;
                        nowSecondName++;
                        Invoke("ButtonDelay", 0.2f);
                    }
                }

                if (moneyButton)
                {
                    // The bet reads held keys and the axis, so holding steps it by 1 about every
                    // 0.05 s: W lowers it, S raises it, and the raise checks money > bet first so
                    // bet never exceeds money.
                    if (Input.GetAxisRaw("Vertical2") > 0 && bet > 0 && !buttonOnce || Input.GetKey(KeyCode.W) && bet > 0 && !buttonOnce)
                    {
                        buttonOnce = true;
                        bet--;
                        Invoke("ButtonDelay", 0.05f);
                    }
                    if (Input.GetAxisRaw("Vertical2") < 0 && money > bet && !buttonOnce || Input.GetKey(KeyCode.S) && money > bet && !buttonOnce)
                    {
                        buttonOnce = true;
                        bet++;
                        Invoke("ButtonDelay", 0.05f);
                    }
                }

                // M or joystick button 6 writes money to PlayerPrefs; L or button 7 reads it back
                // 3 s later through Load and LoadEnd.
                if (Input.GetKeyDown(KeyCode.Joystick1Button6) && !buttonOnce || Input.GetKeyDown(KeyCode.M) && !buttonOnce)
                {
                    buttonOnce = true;
                    Save();
                    Invoke("ButtonDelay", 0.4f);
                }

                if (Input.GetKeyDown(KeyCode.Joystick1Button7) && !buttonOnce || Input.GetKeyDown(KeyCode.L) && !buttonOnce)
                {
                    buttonOnce = true;
                    Load();
                    Invoke("ButtonDelay", 0.4f);
                }
            }

            //スタート
            else if (gameStart)
            {
                betHead.SetActive(true);
                // During the race the picks and balance are shown every frame; the balance already
                // excludes the stake taken by Decide.
                betCar1.GetComponent<TextMeshProUGUI>().text = "1." + charaName[nowFirstName];
                betCar2.GetComponent<TextMeshProUGUI>().text = "2." + charaName[nowSecondName];
                betCar1.SetActive(true);
                betCar2.SetActive(true);
                moneyText2.GetComponent<TextMeshProUGUI>().text = "$ " + money.ToString();
                moneyText2.SetActive(true);
                // followedCar is the car the current follow camera is attached to.
                camNameText.GetComponent<TextMeshProUGUI>().text = enemyCars[followedCar].name;
            }
        }
    }

    public void Decide()
    {
        // Bets under 10 are ignored, which matches NextRace ending the game when money drops below
        // 10. A decided bet leaves the panel, so its input and a second Decide do nothing.
        if (bet >= 10 && onPanel)
        {
            onPanel = false;
            audioSource.PlayOneShot(buttonSound);
            // The stake is removed now; RaceEnd only adds winnings, so a miss loses it.
            money -= bet;
            moneyText.GetComponent<TextMeshProUGUI>().text = "$ " + money.ToString();
            Invoke("RaceBegin", 5);
        }
    }
    /// <summary>
    /// Reopens input after the lock set by the caller; the Invoke delay chosen there is the repeat
    /// interval.
    /// </summary>
    void ButtonDelay()
    {
        buttonOnce = false;
    }

    void FixedUpdate()
    {
        // Only during a race and before game over. rnd is always 0 to 4 and each value starts one
        // Target, so whenever no camera exists the next physics step starts one.
        if (gameStart && !gameOverOK)
        {
            int rnd = Random.Range(0, 5);
            //カメラマン
            if (rnd == 0 && !camOnce)
            {
                camOnce = true;
                //forはBorderStaright通ると回りだすので、でかいのはコルーチンを使う
                StartCoroutine("Target1");
            }
            if (rnd == 1 && !camOnce)
            {
                camOnce = true;
                StartCoroutine("Target2");
            }
            if (rnd == 2 && !camOnce)
            {
                camOnce = true;
                StartCoroutine("Target3");
            }
            if (rnd == 3 && !camOnce)
            {
                camOnce = true;
                StartCoroutine("Target4");
            }
            if (rnd == 4 && !camOnce)
            {
                camOnce = true;
                StartCoroutine("Target5");
            }
        }
    }

    //カメラマンの動きのランダムをここで(5択)
    IEnumerator Target1()
    {
        // Picks any of the 13 cars, spawns targetCam 40 units straight above it looking down, and
        // parents it so it follows the car. After 20 s camOnce is cleared and the camera
        // destroyed, letting FixedUpdate pick again.
        followedCar = Random.Range(0, enemyCars.Length);
        var cam = Instantiate(targetCam, enemyCars[followedCar].transform.position + new Vector3(0, 40, 0), Quaternion.Euler(90, 0, 0));
        cam.transform.parent = enemyCars[followedCar].transform;
        yield return new WaitForSeconds(20);
        camOnce = false;
        //いっぱい出ると見にくいので20秒ごとにリロードする(消す)
        Destroy(cam);
    }

    IEnumerator Target2()
    {
        followedCar = Random.Range(0, enemyCars.Length);
        // Offset and rotation are world-space at spawn: 2 up and 9 along world +z, turned 180
        // degrees to face back along -z; parenting then carries that pose with the car.
        var cam = Instantiate(targetCam, enemyCars[followedCar].transform.position + new Vector3(0, 2, 9), Quaternion.Euler(0, 180, 0));
        cam.transform.parent = enemyCars[followedCar].transform;
        yield return new WaitForSeconds(20);
        camOnce = false;
        Destroy(cam);
    }

    IEnumerator Target3()
    {
        followedCar = Random.Range(0, enemyCars.Length);
        // Mirror of Target2: 9 units along world -z, facing +z.
        var cam = Instantiate(targetCam, enemyCars[followedCar].transform.position + new Vector3(0, 2, -9), Quaternion.Euler(0, 0, 0));
        cam.transform.parent = enemyCars[followedCar].transform;
        yield return new WaitForSeconds(20);
        camOnce = false;
        Destroy(cam);
    }

    IEnumerator Target4()
    {
        followedCar = Random.Range(0, enemyCars.Length);
        // These offsets use this manager's forward and up axes, not the car's: 4.5 ahead and 2 up,
        // facing 180 degrees.
        var cam = Instantiate(targetCam, enemyCars[followedCar].transform.position + this.transform.forward * 4.5f + this.transform.up * 2, Quaternion.Euler(0, 180, 0));
        cam.transform.parent = enemyCars[followedCar].transform;
        yield return new WaitForSeconds(20);
        camOnce = false;
        Destroy(cam);
    }

    IEnumerator Target5()
    {
        followedCar = Random.Range(0, enemyCars.Length);
        // Same as Target4 but 4.5 behind along the manager's forward axis.
        var cam = Instantiate(targetCam, enemyCars[followedCar].transform.position - this.transform.forward * 4.5f + this.transform.up * 2, Quaternion.Euler(0, 0, 0));
        cam.transform.parent = enemyCars[followedCar].transform;
        yield return new WaitForSeconds(20);
        camOnce = false;
        Destroy(cam);
    }

    void Create()
    {
        skyBoxNumber = Random.Range(0, skyBox.Length);
        RenderSettings.skybox = skyBox[skyBoxNumber];

        // Puts every Road mesh on the Enemy layer so the track surfaces below, which filter on
        // that layer, bake only the roads.
        var trackCol = GameObject.FindGameObjectsWithTag("Track");
        for (int i = 0; i < trackCol.Length; i++)
        {
            road[i] = trackCol[i].transform.Find("Meshes/Road").gameObject;
            road[i].layer = LayerMask.NameToLayer("Enemy");
        }

        //コースにラインをひく
        var tracks = GameObject.FindGameObjectsWithTag("Track");
        for (int i = 0; i < tracks.Length; i++)
        {
            // Each road gets its own NavMeshSurface baked from render meshes on the Enemy layer.
            tracks[i].transform.Find("Meshes/Road").gameObject.AddComponent<NavMeshSurface>();
            nav[i] = tracks[i].transform.Find("Meshes/Road").gameObject.GetComponent<NavMeshSurface>();
            nav[i].layerMask = LayerMask.GetMask("Enemy");
            nav[i].useGeometry = NavMeshCollectGeometry.RenderMeshes;
            nav[i].BuildNavMesh();
        }

        //草原にラインをひく
        var grasses = GameObject.FindGameObjectsWithTag("Grass");
        for (int i = 0; i < grasses.Length; i++)
        {
            // Grass surfaces bake from physics colliders on the Default layer and mark their area
            // with index 2.
            grasses[i].AddComponent<NavMeshSurface>();
            navs[i] = grasses[i].GetComponent<NavMeshSurface>();
            navs[i].layerMask = LayerMask.GetMask("Default");
            navs[i].defaultArea = 2;
            navs[i].useGeometry = NavMeshCollectGeometry.PhysicsColliders;
            navs[i].BuildNavMesh();
        }

        //skyboxをランダムに
        skyBoxNumber = Random.Range(0, skyBox.Length);
        // This second draw overrides the one at the top of Create and decides the skybox shown.
        RenderSettings.skybox = skyBox[skyBoxNumber];

        //車の生成
        var startGrid = GameObject.FindGameObjectWithTag("Track").transform.Find("StartGrid").gameObject;
        //1列目(エンジントルク，ブレーキトルク，エンジン最高出力値，最高速度)
        enemyCars[0] = Instantiate(enemyCar, startGrid.transform.position, Quaternion.Euler(0, 90, 0));
        enemyCars[0].name = charaName[0];
        // Car 0 sits 12 back along x, 0.2 up and 4 across from StartGrid; the rest of the grid is
        // placed relative to it.
        enemyCars[0].transform.position = enemyCars[0].transform.position + new Vector3(-12, 0.2f, -4);
        //2,3,4,5,6列目
        for (int i = 1; i < 6; i++)
        {
            // Cars 1 to 5 sit 20 units apart along -x, offsets -20 to -100 from car 0; car 6
            // continues to -120.
            enemyCars[i] = Instantiate(enemyCar, enemyCars[0].transform.position + new Vector3(20 * (-i), 0, 0), Quaternion.Euler(0, 90, 0));
            enemyCars[i].name = charaName[i];
        }

        //7列目
        enemyCars[6] = Instantiate(enemyCar, enemyCars[5].transform.position + new Vector3(-20, 0, 0), Quaternion.Euler(0, 90, 0));
        enemyCars[6].name = charaName[6];

        //2列目1行目
        enemyCars[7] = Instantiate(enemyCar, enemyCars[0].transform.position + new Vector3(-10, 0.2f, 8), Quaternion.Euler(0, 90, 0));
        enemyCars[7].name = charaName[7];

        //2列目2,3,4,5,6行目
        for (int i = 1; i < 6; i++)
        {
            // Second row: car 7 is 10 back from car 0 along x and 8 across, so the rows are
            // staggered by half a slot; cars 8 to 12 follow at 20 unit steps, giving rows of 7 and
            // 6.
            enemyCars[i + 7] = Instantiate(enemyCar, enemyCars[7].transform.position + new Vector3(20 * (-i), 0, 0), Quaternion.Euler(0, 90, 0));
            enemyCars[i + 7].name = charaName[i + 7];
        }

        for (int i = 0; i < enemyCars.Length; i++)
        {
            enemyCars[i].GetComponent<CarController>().enabled = false;//運転を放棄
            enemyCars[i].AddComponent<CarController3>();//自動運転を追加
            enemyCars[i].GetComponent<TrackPoint>().enabled = false;//ポイント検知を放棄
            enemyCars[i].AddComponent<TrackPoint2>();//ポイントと混合する検知ロジックを追加

            // The stats go in by index i, the same index the panel row, the ratio and charaName
            // use, so a pick's name, shown stats and payout all describe this car.
            rccV = enemyCars[i].GetComponent<RCC_CarControllerV3>();
            rccV.ETSet(maximumEngineT[i]);
            rccV.BTSet(maximumBrakeT[i]);
            rccV.ERSet(highEngineRPM[i]);
            rccV.SSet(maximumSpeed[i]);
        }

        // GameBegin opens the betting panel 7 s after load.
        Invoke("GameBegin", 7);
    }

    void Retry()
    {
        //所持金100、レースナンバー1に戻る
        money = 100;
        // Retry always restarts with 100 money saved and race 1, discarding the current balance.
        PlayerPrefs.SetInt("Money", money);
        raceNumber = 1;
        SceneManager.LoadScene("Mode");
    }

    void GameBegin()
    {
        raceText.SetActive(false);
        specialRaceText.SetActive(false);

        // Restores the normal rendering that Awake blacked out.
        Camera.main.clearFlags = CameraClearFlags.Skybox;
        Camera.main.cullingMask = LayerMask.NameToLayer("Everything");//AudioListenerエラーのため

        // Fills the 13 panel rows, so nameText and the other text arrays need at least 13 entries.
        // Ratios show one decimal: 3.4 reads 3.4 and 0.208 reads 0.2.
        for (int i = 0; i < 13; i++)
        {
            nameText[i].GetComponent<TextMeshProUGUI>().text = enemyCars[i].name;
            engineText[i].GetComponent<TextMeshProUGUI>().text = maximumEngineT[i].ToString();
            brakeText[i].GetComponent<TextMeshProUGUI>().text = maximumBrakeT[i].ToString();
            rpmText[i].GetComponent<TextMeshProUGUI>().text = highEngineRPM[i].ToString();
            speedText[i].GetComponent<TextMeshProUGUI>().text = maximumSpeed[i].ToString();
            ratioText[i].GetComponent<TextMeshProUGUI>().text = ratio[i].ToString("f1");
        }
        onPanel = true;
        betPanel.SetActive(true);
        // Gives the first panel button focus so a controller can navigate.
        buttons[0].Select();
    }

    void RaceBegin()
    {
        onPanel = false;
        betPanel.SetActive(false);
        bgm.SetActive(true);
        bgm1.SetActive(false);

        rank.SetActive(true);

        skyCam.SetActive(false);
        miniMap.SetActive(true);

        // Setting gameStart starts follow cameras in FixedUpdate and the race HUD in Update.
        gameStart = true;
    }

    void Save()
    {
        saveText.SetActive(true);
        // Writes money now; RaceEnd also saves after each payout.
        PlayerPrefs.SetInt("Money", money);
        Invoke("SaveEnd", 3);
    }

    void SaveEnd()
    {
        saveText.SetActive(false);
    }

    public void ForceQuit()
    {
        audioSource.PlayOneShot(buttonSound);
        // Saves the current balance, which already excludes any placed stake, before leaving for
        // City after 3 s.
        PlayerPrefs.SetInt("Money", money);
        Invoke("Return", 3);
    }

    void Return()
    {
        SceneManager.LoadScene("City");
    }

    void Load()
    {
        loadText.SetActive(true);
        Invoke("LoadEnd", 3);
    }

    void LoadEnd()
    {
        loadText.SetActive(false);
        // Replaces money with the saved value when the message hides, 3 s after the key press.
        money = PlayerPrefs.GetInt("Money");
    }

    void End()
    {
        Application.Quit();
    }

    public bool GameOverOK()
    {
        return (gameOverOK);
    }

    public bool GameStartOK()
    {
        return (gameStart);
    }

    public void GoalIn(GameObject car)
    {
        // Takes only the first three finishers and none after game over, storing them in arrival
        // order.
        if (!gameOverOK && goalCount < 3)
        {
            goalCount++;
            rankName[goalCount - 1] = car;
            goalText.SetActive(true);
            if (goalCount == 1)
            {
                firstGoalNameText.GetComponent<TextMeshProUGUI>().text = "1st:" + rankName[0].name;
                firstGoalNameText.SetActive(true);
            }
            if (goalCount == 2)
            {
                secondGoalNameText.GetComponent<TextMeshProUGUI>().text = "2nd:" + rankName[1].name;
                secondGoalNameText.SetActive(true);
            }
            // The second finisher settles both picks, so RaceEnd is scheduled 3 s later, once per
            // race through endOnce.
            if (goalCount >= 2 && !endOnce)
            {
                endOnce = true;
                Invoke("RaceEnd", 3);
            }
        }
    }

    void GameOver()
    {
        if (!gameOverOK)
        {
            // Blacks out the main camera as in Awake and sets gameOverOK, which switches Update to
            // retry and quit input; repeated calls do nothing.
            Camera.main.clearFlags = CameraClearFlags.SolidColor;
            Camera.main.backgroundColor = Color.black;
            Camera.main.cullingMask = LayerMask.GetMask();
            gameOverOK = true;
            gameOverText.SetActive(true);
        }
    }

    public void GoalInP()
    {
        // Clearing gameStart stops new follow cameras and the race HUD refresh; Clear runs 2 s
        // later.
        goalCount++;
        gameStart = false;
        goalText.SetActive(true);
        Invoke("Clear", 2);
    }

    void Clear()
    {
        // Runs once until CarStart clears clearOK, hiding the goal text and resetting goalCount to
        // 0.
        if (!clearOK)
        {
            clearOK = true;
            goalText.SetActive(false);
            goalCount = 0;
        }
    }

    public bool ClearOK()
    {
        return (clearOK);
    }

    void Ending()
    {
        SceneManager.LoadScene("Finish");
    }

    public bool RainOK()
    {
        return (rainOK);
    }

    public void RainOff()
    {
        // Both rain toggles act only when rainOK is true and leave rain untouched otherwise.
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

    public void CarStart()
    {
        // Reverses GoalInP and Clear: gameStart is set again and ClearOK reads false.
        gameStart = true;
        clearOK = false;
    }

    void Finish()
    {
        // Return2 loads the City scene 5 s later.
        Invoke("Return2", 5);
    }

    void Return2()
    {
        SceneManager.LoadScene("City");
    }

    public void OnFirstButton()
    {
        // Each handler selects one field for Update's vertical input; OnDecideButton clears all
        // three so vertical input edits nothing.
        firstButton = true;
        secondButton = false;
        moneyButton = false;
    }

    public void OnSecondButton()
    {
        secondButton = true;
        firstButton = false;
        moneyButton = false;
    }
    public void OnMoneyButton()
    {
        moneyButton = true;
        firstButton = false;
        secondButton = false;
    }
    public void OnDecideButton()
    {
        moneyButton = false;
        firstButton = false;
        secondButton = false;
    }

    void RaceEnd()
    {
        if (!gameOverOK)
        {
            goalText.SetActive(false);
            bgm.SetActive(false);
            bgm1.SetActive(true);

            // Hits are matched by name, since car i was named charaName[i]; a hit adds bet times
            // that car's ratio, truncated toward zero by the int cast.
            if (rankName[0].name == charaName[nowFirstName])
            {
                audioSource.PlayOneShot(successSound);
                firstHitText.SetActive(true);
                payment += (int)(bet * ratio[nowFirstName]);
            }
            else
            {
                firstMissText.SetActive(true);
            }

            if (rankName[1].name == charaName[nowSecondName])
            {
                audioSource.PlayOneShot(successSound);
                secondHitText.SetActive(true);
                payment += (int)(bet * ratio[nowSecondName]);
            }
            else
            {
                secondMissText.SetActive(true);
            }

            // Both picks right doubles the sum. Example: bet 20, first ratio 3.4 gives 68, second
            // ratio 1.2 gives 24, and 92 doubled is 184. The same name in both picks can never hit
            // twice.
            if (rankName[0].name == charaName[nowFirstName] && rankName[1].name == charaName[nowSecondName])
            {
                payment *= 2;
                doubleText.SetActive(true);
            }

            paymentText.GetComponent<TextMeshProUGUI>().text = "PAYMENT:" + payment.ToString();
            paymentText.SetActive(true);

            // The stake was already taken in Decide, so money rises by the full payment; saving
            // here keeps the balance if the game is left.
            money += payment;

            //泥臭いけどセーブを推奨
            PlayerPrefs.SetInt("Money", money);

            // NextRace follows 8 s later, leaving the result texts visible until then.
            Invoke("NextRace", 8);
        }
    }

    void NextRace()
    {
        firstHitText.SetActive(false);
        secondHitText.SetActive(false);
        firstGoalNameText.SetActive(false);
        secondGoalNameText.SetActive(false);
        firstMissText.SetActive(false);
        secondMissText.SetActive(false);
        paymentText.SetActive(false);
        doubleText.SetActive(false);

        // Below 10 no valid bet is possible, so the run ends in GameOver; otherwise the static
        // race count rises and the Racer scene reloads with a fresh draw of names and stats.
        if (money < 10)
        {
            GameOver();
        }
        else
        {
            raceNumber++;
            SceneManager.LoadScene("Racer");
        }
    }

    public GameObject NowPlayer()
    {
        // This returns the car the active camera follows. Before any camera has started,
        // followedCar is 0.
        return enemyCars[followedCar];
    }
}
