/*
 * Runs one race from setup to result. Awake reads saved values and selections made on other
 * screens, builds the track, and calls Create, which places the cars, bakes navigation meshes,
 * picks sky and rain, and schedules GameBegin five seconds later. Update runs the timer, input
 * toggles and the game-over menu. FixedUpdate raycasts under the player to add score and
 * experience on the road and to drain HP off it. GoalInP ranks the player, pays out experience and
 * money and may Save, then Clear and TextDelay record the stage and load the next scene. Static
 * fields carry level, experience, stats and stage flags across scene loads; garage bonuses are
 * added at race start and removed before leaving so they do not stack.
 */
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Random = UnityEngine.Random;

/// <summary>
/// Public entry points let the scene report events: GoalIn and GoalInP count finishers, NearMiss,
/// Contact and HPMinus1 change drive points and HP, and the getters expose the start, clear,
/// game-over and rain flags.
/// </summary>
public class GameManager : MonoBehaviour

{
    /// <summary>
    /// Tracks which controller object is shown: false at start, and each JoystickButton8 press
    /// flips it, showing controller2 when it becomes true and controller1 when it becomes false.
    /// </summary>
    bool whichCon = false;
    //ゲーム開始前に表示するGameObject
    public GameObject trackGenerator;   //トラック
    public GameObject enemyCar;         //エネミーカー
    public GameObject[] playerCar;
    public Material[] skyBox;
    public int m_basicExp;              //基礎経験値
    /// <summary>
    /// Holds the previous level's m_needExp, so m_needExp minus this is the experience span of the
    /// current level; it is 0 until the first level-up, and LoadEnd restores it from the PNEXP key.
    /// </summary>
    public static int m_nextExpBase;          //次のレベルまでの基礎経験値
    public int m_nextExpInterval;       //次のレベルまでの間隔
    /// <summary>
    /// Experience earned within the current level only; AddExp resets it to 0 on each level-up.
    /// </summary>
    public static float m_exp;
    public static int m_prevNeedExp;    //前のレベルまでの必要経験値
    public static int m_needExp;        //次のレベルまでの必要経験値
    /// <summary>
    /// Static, so it survives scene reloads; only DeleteStatus (reset to 1) and LoadEnd (saved
    /// value) overwrite it outside AddExp.
    /// </summary>
    public static int m_level = 1;
    /// <summary>
    /// Must be greater than 1, because AddExp divides by m_levelMax - 1 to get the interpolation
    /// rate.
    /// </summary>
    public int m_levelMax = 30;
    /// <summary>
    /// Each From/To pair is the stat at level 1 and at m_levelMax; AddExp interpolates linearly
    /// between them by level.
    /// </summary>
    public float maximumEngineTFrom = 600f;
    public float maximumEngineTo = 900f;
    public float maximumBrakeTFrom = 3000f;
    public float maximumBrakeTTo = 8000f;
    public float highEngineRPMFrom = 6000f;
    public float highEngineRPMTo = 9000f;
    public float maximumSpeedFrom = 120f;
    public float maximumSpeedTo = 360f;
    public float courseSizeFrom = 100f;
    public float courseSizeTo = 500f;
    public SimpleHealthBar expBar;         //経験値のSimpleHealthBar
    public GameObject levelText;         //レベルのText
    public GameObject expText;         //経験値のText
    public GameObject retryText;
    public GameObject quitText;
    public AudioClip buttonSound;

    //ゲーム終了後に表示するGameObject
    public GameObject gameOverText;      //ゲームオーバーのText
    public GameObject highScoreText;    //ハイスコアのText
    public AudioClip levelUpSound;      //レベルアップ時の音

    //ゲーム中に表示するGameObject
    public GameObject raceText;            //レース開始前に表示するText
    public GameObject goalText;            //ゴールに入る度にTextを更新
    public GameObject positionText;        //プレイヤーの順位をTextで表示
    /// <summary>
    /// Indexed by the zero-based currentStage, so stage indices must stay below 7; Clear sets an
    /// entry, and a final stage (index 3 or more) or DeleteStatus clears all of them.
    /// </summary>
    public static bool[] stageClear = new bool[7];
    /// <summary>
    /// Set true by GoalInP on a finish within rankIn and cleared in Awake at stage index 0 and in
    /// Retry, so any qualifying finish since the first stage counts when Clear judges a final
    /// stage.
    /// </summary>
    public static bool missionClear;
    /// <summary>
    /// Becomes true when a stage with index 3 or more is cleared and goes back to false when Awake
    /// enters stage index 0.
    /// </summary>
    public static bool allEnd = false;
    public SimpleHealthBar hpBar;          //プレイヤーの耐久値のSimpleHealthBar
    public GameObject hpText;            //プレイヤーの耐久値のText
    public GameObject scoreText;         //スコアのText
    public GameObject metText;
    public GameObject mbtText;
    public GameObject herText;
    public GameObject msText;
    public GameObject saveText;
    public GameObject loadText;
    public GameObject firstPlaceText;
    public GameObject failureText;
    public GameObject successText;
    public GameObject speedText;
    public GameObject[] texts;
    public GameObject skyCam;
    public Material wetRoad;

    public GameObject timerText;
    public GameObject timeBonusText;
    public GameObject onRoadText;
    public GameObject nearMissText;
    public GameObject contactText;
    public GameObject drivePointText;
    public GameObject unlockedText;
    public GameObject moneyText;

    public AudioClip raceBeginSound;    //レース開始時の音
    public AudioClip goalSound;         //ゴールに入った時の音

    public GameObject rankInText;
    public GameObject controller1;
    public GameObject controller2;

    private int money;
    private bool pointOnce;
    private int skyBoxNumber;

    //統制変数
    private RCC_CarControllerV3 rccV;   //プレイヤーのRCC_CarControllerV3
    private Track_Generator trackG;     //トラックのTrack_Generator
    /// <summary>
    /// Create fills slots 1–5 and 7–11; slots 0 and 6 stay null because the two row leaders are
    /// kept in the locals enemy and enemy2.
    /// </summary>
    private GameObject[] enemyCars = new GameObject[15];  //エネミーカーを格納する

    private float speed;               //プレイヤーのスピードを入れる
    private bool gameStart = false;    //画像表示の処理が終わった後、ゲームスタートに切り替える
    private int highScore = 0;         //ハイスコアを格納する
    /// <summary>
    /// Static maximum HP: starts at 100, grows by 1 per level-up, and is saved by Save and restored
    /// by LoadEnd.
    /// </summary>
    private static int HPMax = 100;
    private bool gameOverOK = false;
    private bool buttonOnce = false;
    private Animator anim;
    private AudioSource audioSource;
    private GameObject player;
    /// <summary>
    /// Static, so score accumulates across races until Retry sets it back to 0.
    /// </summary>
    private static float score;
    private float plusTime = 0;

    private int raceNumber;
    /// <summary>
    /// Counts finished races in this session; TextDelay increments it, and Awake seeds the base
    /// stats from the From values only while it is 0 on a new game.
    /// </summary>
    private static int round;
    private Camera cockpitCam;
    private AudioListener lis1;
    private int goalCount = 0;
    private bool onRoad = false;
    private static float HP;
    private bool clearOK = false;

    /// <summary>
    /// These stats are kept without garage bonuses between scenes; Create and LoadEnd add
    /// plusA–plusD and TakeOffBonuses subtracts them again.
    /// </summary>
    private static float maximumEngineT;
    private static float maximumBrakeT;
    private static float highEngineRPM;
    private static float maximumSpeed;
    private static float courseSize;
    private static int firstPlaceCount = 0;
    /// <summary>
    /// Number of extra cars unlocked; AddExp raises it at every third level from 3 to 24 and never
    /// lowers it.
    /// </summary>
    public static int possibleCarNumber;

    //FPSカメラ
    private GameObject cam1;
    private GameObject cam2;
    private Camera cam1C;
    private Camera cam2C;

    //カーに追加するGameObject
    private GameObject brakeLight;
    /// <summary>
    /// Seconds since the scene started; at 40 Update strips the bonuses and loads the Title scene,
    /// whatever state the race is in.
    /// </summary>
    private float taikenbanCounter = 0;
    /// <summary>
    /// One slot per Track- or Grass-tagged object, so more than 100 of either would overflow these
    /// arrays.
    /// </summary>
    private NavMeshSurface[] nav = new NavMeshSurface[100];
    private NavMeshSurface[] navs = new NavMeshSurface[100];
    private GameObject light1;
    private GameObject light2;
    private Light light1L;
    private Light light2R;

    //ステージナンバー
    private int stageInfo;
    private int currentStage;

    /// <summary>
    /// Sized for at most 50 Track-tagged pieces; Create writes one entry per piece found.
    /// </summary>
    GameObject[] road = new GameObject[50];
    GameObject[] trackC = new GameObject[50];

    private GameObject rain;

    /// <summary>
    /// Random.Range(7, 11) with ints gives 7 to 10; a finishing position at or below this counts as
    /// a mission clear, and it also sets how many entries of texts are shown.
    /// </summary>
    private int rankIn;

    private bool rainOK;
    private bool rainTest;

    private GameObject window;

    /// <summary>
    /// Shuffled in Awake, and its first 13 entries become charaName, so it needs at least 13 names.
    /// </summary>
    List<string> names = new List<string>()
    {
        "Gauvain", "Emmanuel", "Obadiah", "Louis", "Elick", "Ozias", "Bar",
        "Bruno", "Algernon", "Bradley", "Randal", "Horace", "Vyvyan"
    };
    string[] charaName = new string[13];

    GameObject[] roadObj = new GameObject[50];

    GameObject rainEffect1;
    GameObject rainEffect2;
    ParticleSystem re1;
    ParticleSystem re2;

    GameObject arrow;

    GameObject interior;


    GameObject spdText;

    private GameObject wiperL;
    private GameObject wiperR;

    /// <summary>
    /// Set by GoalInP; once true, Update stops advancing the race clock.
    /// </summary>
    private bool goal;
    private int timeBonus;
    /// <summary>
    /// oldSeconds works as a flag: 0 until the first timed frame, then 1 for the rest of the race.
    /// </summary>
    private int minute = 0;
    private float seconds;
    private float oldSeconds;

    private GameObject fog;
    /// <summary>
    /// Race bonus points: +10 for a 30 s on-road streak or a near miss, −10 for a contact and
    /// floored at 0; GoalInP turns them into experience and money.
    /// </summary>
    private int drivePoint;

    private float onRoadCounter;

    private GameObject body;
    private GameObject inside;

    int selectedCarNumber;

    private Slider rpmSlider;

    GameObject spdText2;
    GameObject spdText3;
    GameObject speedNeedle;
    GameObject spdText4;
    GameObject speedNeedle2;
    GameObject speedNeedle3;
    GameObject rpmNeedle;
    GameObject spdText5;
    GameObject spdText6;
    GameObject rpmText;
    GameObject speedNeedle4;
    GameObject rpmNeedle2;

    private Ghost ghostCar;

    /// <summary>
    /// Garage bonuses for engine torque, brake torque, highest RPM and top speed, read once in
    /// Awake.
    /// </summary>
    private float plusA;
    private float plusB;
    private float plusC;
    private float plusD;




    /// <summary>
    /// Order matters here: stats, names and bonuses must be set before Create runs at the end, and
    /// Load only schedules LoadEnd, which needs the car controller that Create finds.
    /// </summary>
    private void Awake()
    {
        // 普段はカーソルを非表示にする
        Cursor.visible = false;

        // PlayerPrefsにセーブされているハイスコアを取得して変数に格納する
        if (PlayerPrefs.HasKey("HighScore"))
        {
            // HighScoreというキーでセーブされていた数値を変数に格納する
            highScore = PlayerPrefs.GetInt("HighScore");
        }
        else
        {
            highScore = 0;
        }

        if (PlayerPrefs.HasKey("Possible"))
        {
            // Possibleというキーでセーブされていた数値を変数に格納する
            possibleCarNumber = PlayerPrefs.GetInt("Possible");
        }
        else
        {
            possibleCarNumber = 0;
        }

        // Converts the one-based sub-stage number to a zero-based index, for example 1 becomes 0.
        currentStage = LevelSelect.stageSubNumber - 1;

        //クリア状態を分岐する（ステージ数）
        if (currentStage == 0)
        {
            // Entering the first stage starts a new series, so the end-of-series flag is dropped.
            allEnd = false;
        }

        // PlayerPrefs.GetInt returns 0 when the key is missing, so a first run starts with no
        // money.
        money = PlayerPrefs.GetInt("Money");

        //ロード
        int mode = Title1.modeSelect;

        // With Title1.modeSelect equal to 1, saved progress is applied three seconds later by
        // LoadEnd, after Create has built the player car.
        if (mode == 1)
        {
            Load();
        }

        selectedCarNumber = Garage.currentCar;

        stageInfo = LevelSelect.currentStageInfo;
        raceNumber = LevelSelect.stageNumber;
        // Track_Generator スクリプトを取得


        trackG = trackGenerator.GetComponent<Track_Generator>();

        // Create later looks up the generated pieces by the Track and Grass tags and by the RTG
        // Track name, so the track has to be built first.
        trackG.CreateTrack(true, true, stageInfo);

        skyCam.SetActive(true);

        //レベルの必要経験値の算出
        m_needExp = this.GetNeedExp(m_level);

        //AudioSourceを取得
        audioSource = GetComponent<AudioSource>();

        //表示するSimpleHealthBarの更新
        expBar.UpdateBar(m_exp, m_needExp);

        //表示するTextの更新
        expText.GetComponent<TextMeshProUGUI>().text = ((int)m_exp) + "/" + (m_needExp - m_nextExpBase);        //経験値の表記方法を現在の経験値÷必要経験値にして、表記する数値をそのレベルだけの使った量にする
        levelText.GetComponent<TextMeshProUGUI>().text = "LV" + m_level;

        //表示するGameObjectの設定
        gameOverText.SetActive(false);
        highScoreText.SetActive(false);

        lis1 = Camera.main.GetComponent<AudioListener>();
        goalText.SetActive(false);

        // Each race starts at full HP, using the static maximum that level-ups may have raised.
        HP = HPMax;
        hpBar.UpdateBar(HP, HPMax);
        hpText.GetComponent<TextMeshProUGUI>().text = ((int)HP) + "/" + HPMax;

        //生成完了までの裏画面のための処理
        Camera.main.clearFlags = CameraClearFlags.SolidColor;
        Camera.main.backgroundColor = Color.black;
        Camera.main.cullingMask = 0;

        //セーブ、ロードのテキストをオフ
        saveText.SetActive(false);
        loadText.SetActive(false);

        //プレイ結果のテキストをオフ
        failureText.SetActive(false);
        successText.SetActive(false);

        //ボーナスタイム表示テキストをオフ
        timeBonusText.SetActive(false);

        //解放表示をオフ
        unlockedText.SetActive(false);


        // Sorting by a fresh Guid per name gives a random order, so enemy names change from race
        // to race.
        names = names.OrderBy(n => System.Guid.NewGuid()).ToList();

        minute = 0;
        seconds = 0f;
        oldSeconds = 0f;

        //エラーコースの表示をオフ
        onRoadText.SetActive(false);
        nearMissText.SetActive(false);
        contactText.SetActive(false);

        drivePointText.SetActive(false);

        // Copies the first 13 shuffled names; charaName[0..11] later name the twelve enemy cars.
        for (int i = 0; i < charaName.Length; i++)
        {
            charaName[i] = names[i];
        }


        //Status値の保管
        if (round == 0 && mode == 0)
        {
            // Only on the first race of a new game (round 0, mode 0); otherwise the static stats
            // carry over from earlier races or are replaced by LoadEnd.
            maximumEngineT = maximumEngineTFrom;
            maximumBrakeT = maximumBrakeTFrom;
            highEngineRPM = highEngineRPMFrom;
            maximumSpeed = maximumSpeedFrom;
            courseSize = courseSizeFrom;
        }

        if (currentStage == 0)
        {
            missionClear = false;
        }


        // Added to the stats in Create and removed by TakeOffBonuses, so the static values keep
        // the car-independent base.
        plusA = Garage.carStatusNumber1;
        plusB = Garage.carStatusNumber2;
        plusC = Garage.carStatusNumber3;
        plusD = Garage.carStatusNumber4;

        Debug.Log(plusA);
        Debug.Log(plusB);
        Debug.Log(plusC);
        Debug.Log(plusD);

        scoreText.GetComponent<TextMeshProUGUI>().text = "SCORE:" + (int)score;
        metText.GetComponent<TextMeshProUGUI>().text = "MAXIMUM ENGINE TORQUE:" + (int)maximumEngineT;
        mbtText.GetComponent<TextMeshProUGUI>().text = "MAXIMUM BRAKE TORQUE:" + (int)maximumBrakeT;
        herText.GetComponent<TextMeshProUGUI>().text = "HIGHEST ENGINE RPM:" + (int)highEngineRPM;
        msText.GetComponent<TextMeshProUGUI>().text = "MAXIMUM SPEED:" + (int)maximumSpeed;
        firstPlaceText.GetComponent<TextMeshProUGUI>().text = "1ST PLACE:" + firstPlaceCount;

        // Upper bound is exclusive for ints: 7, 8, 9 or 10.
        rankIn = Random.Range(7, 11);

  

        // Must run last, after the track, names, stats and garage bonuses are ready.
        Create();
    }

    private void Update()
    {
        // Counts before the gameStart check, so the 40 s limit includes the five-second intro.
        if (taikenbanCounter < 40f)
        {
            taikenbanCounter += Time.deltaTime;
        }

        if (taikenbanCounter >= 40f)
        {
            taikenbanCounter = 0f;
            TakeOffBonuses();
            SceneManager.LoadScene("Title");
        }

        // Refreshed every frame, even before the race starts.
        rankInText.GetComponent<TextMeshProUGUI>().text = "RANK " + rankIn;

        //レース開始フラグがオフの時は処理をしないようにする
        if (!gameStart)
        {
            // Nothing below runs until GameBegin sets gameStart.
            return;
        }

        //ゲームオーバーの時、Y/Nキーのボタンの選択
        if (gameOverOK)
        {
            // && binds tighter than ||, so this reads (button0 and not buttonOnce) or (Y and not
            // buttonOnce); neither choice schedules its own ButtonDelay, so the first choice locks
            // out the other.
            if (Input.GetKeyDown(KeyCode.JoystickButton0) && !buttonOnce || Input.GetKeyDown("y") && !buttonOnce)
            {
                buttonOnce = true;
                audioSource.PlayOneShot(buttonSound);
                anim = retryText.GetComponent<Animator>();
                anim.SetBool("Select", true);
                Invoke("Retry", 5f);
            }

            if (Input.GetKeyDown(KeyCode.JoystickButton1) && !buttonOnce || Input.GetKeyDown("n") && !buttonOnce)
            {
                buttonOnce = true;
                audioSource.PlayOneShot(buttonSound);
                anim = quitText.GetComponent<Animator>();
                anim.SetBool("Select", true);
                Invoke("End", 5f);
            }

            // While game over, the timer, HP, camera and light handling below are skipped.
            return;
        }

        
        // Runs until the player finishes; GoalInP sets goal.
        if (!goal)
        {
            seconds += Time.deltaTime;

            // On the first timed frame the accumulated time is dropped and the flag set, so the
            // clock starts from 0 on the next frame.
            if (seconds > 0 && oldSeconds == 0)
            {
                seconds = 0f;
                oldSeconds = 1f;
            }

            if (oldSeconds == 1f)
            {
                // This local minute shadows the field. Example: seconds = 75.4 gives minute 1,
                // second 15 and about 400 ms, shown as "01:15:400".
                int minute = (int)seconds / 60;
                int second = (int)seconds % 60;
                int msecond = (int)((seconds * 1000) % 1000);
                string minuteStr;
                string secondStr;
                string msecondStr;
          
                //分の表示を設定
                if (minute < 10)
                {
                    minuteStr = "0" + minute;
                }
                else
                {
                    minuteStr = "" + minute;
                }

                if (second < 10)
                {
                    secondStr = "0" + second;
                }
                else
                {
                    secondStr = "" + second;
                }

                //ミリ秒の表示を設定
                if (msecond < 10)
                {
                    // Milliseconds are padded to three digits, so 7 becomes "007" and 45 becomes
                    // "045".
                    msecondStr = "00" + msecond;
                }
                else if (msecond < 100)
                {
                    msecondStr = "0" + msecond;
                }
                else
                {
                    msecondStr = "" + msecond;
                }


                //TimerのTextにレース開始からの経過時間を表示
                timerText.GetComponent<TextMeshProUGUI>().text = minuteStr + ":" + secondStr + ":" + msecondStr;
            }
        }

        // Read every frame; FixedUpdate's on-road check and the rain particles below depend on it.
        speed = rccV.Speed(); //プレイヤーのSpeedを取得し格納する


        //耐久値が0以下になったらゲームオーバー処理を呼ぶ
        if (HP <= 0)
        {
            // HP is clamped to 0 for display; GameOver guards itself with gameOverOK, and the next
            // frame returns early at the game-over branch.
            HP = 0;
            hpBar.UpdateBar(HP, HPMax);
            hpText.GetComponent<TextMeshProUGUI>().text = ((int)HP) + "/" + HPMax;
            GameOver();
        }

        //視点切り替えのためのカメラのオンオフ
        if (Input.GetKeyDown(KeyCode.JoystickButton2) && !buttonOnce || Input.GetKeyDown("c") && !buttonOnce)
        {
            // Create starts cam1 on and cam2 off, so flipping both keeps exactly one active; the
            // 0.4 s ButtonDelay debounces the key.
            buttonOnce = true;
            cam1C.enabled = !cam1C.enabled;
            cam2C.enabled = !cam2C.enabled;

            Invoke("ButtonDelay", 0.4f);
        }
        
        //ブレーキライトのオンオフ
        if (player.name == "Player4(Clone)" || player.name == "Player5(Clone)" || player.name == "Player(Clone)" || player.name == "Player6(Clone)" || player.name == "Player7(Clone)")
        {
            // brakeLight is only looked up in Create for these same prefab names, so the two lists
            // must match. A negative Vertical axis lights it.
            if (Input.GetAxisRaw("Vertical") < 0)
            {
                brakeLight.SetActive(true);
            }
            else if (Input.GetAxisRaw("Vertical") >= 0)
            {
                brakeLight.SetActive(false);
            }
        }

        //ライティング切り替えのためのオンオフ
        if (Input.GetKeyDown(KeyCode.JoystickButton3) && !buttonOnce || Input.GetKeyDown("m") && !buttonOnce)
        {
            // Both lights start off in Create; pressing the key turns both on or off together.
            buttonOnce = true;
            light1L.enabled = !light1L.enabled;
            light2R.enabled = !light2R.enabled;

            Invoke("ButtonDelay", 0.4f);
        }


        // Shows the first rankIn entries; for example rankIn 8 shows texts[0..7] and hides the
        // rest.
        for (int j = 0; j < texts.Length; j++)
        {
            if (j < rankIn )
            {
                texts[j].SetActive(true);
            }
            else
            {
                texts[j].SetActive(false);
            }
        }

        // In the cam2 view the wipers and window are hidden; in the cockpit view they are shown.
        if (cam2C.enabled)
        {
            wiperL.SetActive(false);
            wiperR.SetActive(false);
            window.SetActive(false);

            if (gameObject.name == "Player3(Clone)") {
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

        // Runs after the loop above in the same frame, so once anyone has finished, or the stage
        // is cleared, all entries stay hidden.
        if (goalCount != 0 || clearOK)
        {
            for (int j = 0; j < texts.Length; j++)
            {
                texts[j].SetActive(false);
            }
        }

        // The first block sets buttonOnce, which makes the second block fail in the same frame, so
        // one press flips the controller once; 1.2 s passes before the next press counts.
        if (Input.GetKeyDown(KeyCode.JoystickButton8) && !buttonOnce && !whichCon)
        {
                buttonOnce = true;
            whichCon = true;
            controller1.SetActive(false);
            controller2.SetActive(true);
            Invoke("ButtonDelay", 1.2f);
        }

        if (Input.GetKeyDown(KeyCode.JoystickButton8) && !buttonOnce && whichCon)
        {
            buttonOnce = true;
            whichCon = false;
            controller1.SetActive(true);
            controller2.SetActive(false);
            Invoke("ButtonDelay", 1.2f);
        }

        // Wheel spray plays only in rain and above speed 60; otherwise it is stopped every frame.
        if (rainOK && speed > 60)
        {
            re1.Play();
            re2.Play();
        }
        else
        {
            re1.Stop();
            re2.Stop();
        }


        rccV.Rpm();

        moneyText.GetComponent<TextMeshProUGUI>().text = "MONEY:" + money;
    }

    /// <summary>
    /// Clears the debounce flag shared by the camera, light, controller and game-over inputs.
    /// </summary>
    private void ButtonDelay()
    {
        buttonOnce = false;
    }

    private void FixedUpdate()
    {
        // No scoring or HP drain before the start, after clearing, or after game over.
        if (!gameStart || clearOK || gameOverOK)
        {
            return;
        }

        RaycastHit hit;

        // Casts 1 unit straight down in the car's own frame. If nothing is hit, for example while
        // airborne, onRoad keeps its last value.
        if (Physics.Raycast(player.transform.position, player.transform.TransformDirection(-Vector3.up), out hit, 1f))
        {
            //道路の当たり判定に当たった時にオンロードのフラグを立てる
            if (hit.collider.name == "Collider-Road")
            {
                // Only a collider named exactly Collider-Road counts as road; any other hit ends
                // the streak.
                onRoad = true;
                
            }
            else
            {
                onRoadCounter = 0f;
                onRoad = false;
            }
        }


        //もしカーが時速110㎞以上でロード上にいるなら経験値とスコアを増加させ続ける
        if (onRoad && speed > 110)
        {
            // The streak grows only while on road above speed 110, and it resets when the car
            // leaves the road.
            onRoadCounter += Time.deltaTime;

            // After 30 s of unbroken streak, 10 drive points are awarded once, unless a near-miss
            // or contact popup is showing. pointOnce is shared with NearMiss and Contact, so only
            // one award shows at a time until RoadDelay clears it 2 s later.
            if (onRoadCounter > 30f)
            {
                if (nearMissText.activeSelf == false)
                {
                    if (contactText.activeSelf == false)
                    {
                        if (pointOnce == false)
                        {
                            pointOnce = true;
                            onRoadText.SetActive(true);
                            onRoadCounter = 0f;
                            drivePoint += 10;
                            Invoke("RoadDelay", 2f);
                        }               
                    }
                }
            }

            // Per physics step; with a 0.02 s fixed step that is 0.5 experience and about 1.5
            // score per second on average.
            AddExp(0.01f);
            score += Random.Range(0.01f, 0.05f);
            scoreText.GetComponent<TextMeshProUGUI>().text = "SCORE:" + (int)score;
        }


        //もしカーがオフロードにいるならHPを減少させ続ける
        if (!onRoad)
        {
            // Also drains before the first road hit, since onRoad starts false. With a 0.02 s
            // step, 100 HP lasts about 20 s off road.
            HP -= 0.1f;
            hpBar.UpdateBar(HP, HPMax);
            hpText.GetComponent<TextMeshProUGUI>().text = ((int)HP) + "/" + HPMax;
        }
    }

    //フラグのディレイ
    private void RoadDelay()
    {
        // Ends the on-road popup and allows the next award.
        pointOnce = false;
        onRoadText.SetActive(false);
    }

    //レースの生成処理
    private void Create()
    {
        // ランダムでスカイボックス画像を変更する
        skyBoxNumber = Random.Range(0, skyBox.Length);

        // 表示するスカイボックスを切り替える
        RenderSettings.skybox = skyBox[skyBoxNumber];


        // Road meshes move to the Enemy layer so the road nav meshes built below collect only
        // them; at most 50 pieces fit in road.
        GameObject[] tracks = GameObject.FindGameObjectsWithTag("Track");

        for (int i = 0; i < tracks.Length; i++)
        {
            
               road[i] = tracks[i].transform.Find("Meshes/Road").gameObject;
               road[i].layer = LayerMask.NameToLayer("Enemy");
               
        }

        // The layer change above must come first, because each surface is limited to the Enemy
        // layer and baked from render meshes at once.
        GameObject[] tracks2 = GameObject.FindGameObjectsWithTag("Track");
        for (int i = 0; i < tracks2.Length; i++)
        {
            // とあるオブジェクトにNavMeshSurfaceスクリプトを追加する
            tracks2[i].transform.Find("Meshes/Road").gameObject.AddComponent<NavMeshSurface>();
            // そのオブジェクトのNavMeshSurfaceスクリプトを取得する
            nav[i] = tracks2[i].transform.Find("Meshes/Road").gameObject.GetComponent<NavMeshSurface>();
            nav[i].layerMask = LayerMask.GetMask("Enemy");
            // 作成するナビゲーションデータはレンダーメッシュから
            nav[i].useGeometry = NavMeshCollectGeometry.RenderMeshes;
            // ナビゲーションデータの生成
            nav[i].BuildNavMesh();
        }

        // Grass gets its own surfaces, built from physics colliders on the Default layer and
        // assigned area 2.
        GameObject[] grasses = GameObject.FindGameObjectsWithTag("Grass");
        for (int i = 0; i < grasses.Length; i++)
        {
            // とあるオブジェクトにNavMeshSurfaceスクリプトを追加する
            grasses[i].AddComponent<NavMeshSurface>();
            // そのオブジェクトのNavMeshSurfaceスクリプトを取得する
            navs[i] = grasses[i].GetComponent<NavMeshSurface>();

            navs[i].layerMask = LayerMask.GetMask("Default");
            navs[i].defaultArea = 2;
            // 作成するナビゲーションデータは物理コライダーから
            navs[i].useGeometry = NavMeshCollectGeometry.PhysicsColliders;
            // ナビゲーションデータの生成
            navs[i].BuildNavMesh();
        }


        // Throws if the RTG Track, GRID-02 or StartGrid path is missing.
        GameObject startGridOrigin = GameObject.Find("RTG Track").transform.Find("GRID-02").Find("StartGrid").gameObject;

        //エネミーカーの生成
        GameObject enemy = Instantiate(enemyCar, startGridOrigin.transform.position , Quaternion.Euler(0, 90, 0));
        // The lead car is nudged to grid + (−12, 0.2, −4), and five more follow every 20 units
        // along −x. With the lead at x = 0, row one sits at 0 to −100, the player at −120, and row
        // two at −10 to −110, giving twelve enemies in all.
        enemy.name = charaName[0];
        enemy.transform.position += new Vector3(-12,0.2f,-4);
        // Fills enemyCars[1..5], and enemyCars[5] is the car the player spawns behind.
        for (int i = 1; i < 6; i++)
        {
            enemyCars[i] = Instantiate(enemyCar, enemy.transform.position + new Vector3(i * -20, 0, 0), Quaternion.Euler(0, 90, 0));
            enemyCars[i].name = charaName[i];
        }

        //プレイヤーカーの生成
        player = Instantiate(playerCar[selectedCarNumber], enemyCars[5].transform.position + new Vector3(-20, 0, 0), Quaternion.Euler(0, 90, 0));
        // Throws if the chosen prefab has no Dummy/Col child with a Ghost component.
        ghostCar = player.transform.Find("Dummy/Col").gameObject.GetComponent<Ghost>();
        ghostCar.enabled = false;

        // Second row, offset from the lead car and named with charaName[6..11].
        GameObject enemy2 = Instantiate(enemyCar, enemy.transform.position + new Vector3(-10, 0.2f, 8), Quaternion.Euler(0, 90, 0));
        enemy2.name = charaName[6];
        for (int i = 1; i < 6; i++)
        {
            enemyCars[i + 6] = Instantiate(enemyCar, enemy2.transform.position + new Vector3(i * -20, 0, 0), Quaternion.Euler(0, 90, 0));
            enemyCars[i + 6].name = charaName[i + 6];
        }

        cockpitCam = player.transform.Find("Car/Camera").gameObject.GetComponent<Camera>();

        if (player.name == "Player4(Clone)" || player.name == "Player5(Clone)" || player.name == "Player(Clone)" || player.name == "Player6(Clone)" || player.name == "Player7(Clone)")
        {
            brakeLight = player.transform.Find("Car/ilum/BrakeL").gameObject;
            brakeLight.SetActive(false);
        }

        rccV = player.GetComponent<RCC_CarControllerV3>();

        //備考テキストを消去
        raceText.SetActive(false);


        //カメラのオンオフのための処理
        cam1 = player.transform.Find("Car/Camera").gameObject;
        cam1C = cam1.GetComponent<Camera>();
        // The second camera sits in the scene object named C, not on the car.
        cam2 = GameObject.Find("C").transform.Find("Pivot/Camera2").gameObject;
        cam2C = cam2.GetComponent<Camera>();

      
        // The cockpit camera starts active, which Update's toggle relies on.
        cam1C.enabled = true;
        cam2C.enabled = false;

        //ライティングのオンオフの為の処理
        light1 = player.transform.Find("Car/Point Light").gameObject;
        light2 = player.transform.Find("Car/Point Light2").gameObject;
        light1L = light1.GetComponent<Light>();
        light2R = light2.GetComponent<Light>();
        light1L.enabled = false;
        light2R.enabled = false;

        // Every prefab in playerCar must contain these children (Rain, Window, the RE emitters,
        // the wipers and Fog), or Find returns null and the next access throws.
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

        //雨が降るかどうかをランダムで決める
        int rainNumber = Random.Range(0, 2);


        // Rain happens with 50% chance, and only when one of the first three skyboxes was picked;
        // at most 50 road pieces get the wet material.
        if (rainNumber == 0 && skyBoxNumber < 3)
        {
            rainOK = true;
            rain.SetActive(true);
            GameObject[] tracks5 = GameObject.FindGameObjectsWithTag("Track");

            for (int i = 0; i < tracks5.Length; i++)
            {
                roadObj[i] = tracks5[i].transform.Find("Meshes/Road").gameObject;
                roadObj[i].GetComponent<MeshRenderer>().material = wetRoad;
            }
        }
        else
        {
            rainOK = false;
            rain.SetActive(false);
        }

        // The car stays hidden until GameBegin, so the race begins only after the intro.
        player.SetActive(false);

        speed = rccV.Speed();


        //テキストを表示
        raceText.GetComponent<TextMeshProUGUI>().text = "STAGE:" + raceNumber + "-" + (currentStage + 1);
        // For example raceNumber 2 at stage index 0 shows "STAGE:2-1".
        raceText.SetActive(true);

        // Adds the garage bonuses to the carried stats and pushes them to the controller.
        // TakeOffBonuses has to run before the next scene, or the bonuses would stack each race.
        maximumEngineT = maximumEngineT + plusA;
        maximumBrakeT = maximumBrakeT + plusB;
        highEngineRPM = highEngineRPM + plusC;
        maximumSpeed = maximumSpeed + plusD;
        rccV.METSet(maximumEngineT);
        rccV.MBTSet(maximumBrakeT);
        rccV.HERSet(highEngineRPM);
        rccV.MSSet(maximumSpeed);

        //ゲームスタートの処理を呼ぶ
        Invoke("GameBegin", 5f);
        
    }

    //ゲームスタートで呼ばれるメソッド
    private void GameBegin()
    {
        // Undoes the black loading view set in Awake.
        Camera.main.clearFlags = CameraClearFlags.Skybox;
        Camera.main.cullingMask = LayerMask.NameToLayer("Everything");
        player.SetActive(true);

        // The main camera's listener is turned off once the player's car and cameras are active.
        lis1.enabled = false;
        skyCam.SetActive(false);

        //スタート信号のテキストを非表示
        raceText.SetActive(false);


        // レース開始の音を０．６秒遅らせて鳴らす
        Invoke("Sound", 0.6f);

        //ゲーム中であることを示すフラグを立てる
        gameStart = true;

    }

    //レース開始の音
    private void Sound()
    {
        // Fires 0.6 s after GameBegin.
        audioSource.PlayOneShot(raceBeginSound);
    }

    //ゲームオーバーになった時の処理
    private void GameOver()
    {
        // Runs once; later calls do nothing because gameOverOK is already set.
        if (gameOverOK == false)
        {
            Camera.main.clearFlags = CameraClearFlags.SolidColor;
            Camera.main.backgroundColor = Color.black;
            Camera.main.cullingMask = 0;

            //ゲームオーバーフラグを立てる
            gameOverOK = true;

            //カーの制御を無効にする
            rccV.enabled = false;

            //ゲームオーバーのテキストをオンにする
            gameOverText.SetActive(true);

            //ハイスコアの判定
            if (score > highScore)
            {
                // The high score is saved only when beaten, but the text below is shown either
                // way.
                highScore = (int)score;

                //ハイスコアの保存
                PlayerPrefs.SetInt("HighScore", highScore);

                //ハイスコアのテキストを更新
                highScoreText.GetComponent<TextMeshProUGUI>().text = "HIGH SCORE:" + highScore;

                //ハイスコアのテキストをオンにする
                highScoreText.SetActive(true);
            }

            // Shows the current best even when this run did not beat it.
            highScoreText.GetComponent<TextMeshProUGUI>().text = "HIGH SCORE:" + highScore;

            //ハイスコアのテキストをオンにする
            highScoreText.SetActive(true);

        }
    }

    /// <summary>
    /// DeleteStatus resets the static stats and level; score is zeroed before reloading the City
    /// scene.
    /// </summary>
    private void Retry()
    {
        //シーンをリロードする
        DeleteStatus();
        missionClear = false;
        raceNumber = 0;
        score = 0;
        SceneManager.LoadScene("City");
    }

    /// <summary>
    /// Application.Quit has no effect in the Unity editor.
    /// </summary>
    private void End()
    {
        Application.Quit();
    }

    //ゲームオーバーフラグのgetter
    public bool GameOverOK()
    {
        return gameOverOK;
    }

    //レベル経験値、レベルアップの処理
    public void AddExp(float exp)
    {
        //増加した経験値の加算
        m_exp += exp;

        //表示するSimpleHealthBarの更新
        expBar.UpdateBar(m_exp, m_needExp);

        //表示するTextの更新
        expText.GetComponent<TextMeshProUGUI>().text = ((int)m_exp) + "/" + (m_needExp - m_nextExpBase);

        // Levels up at most once per call: any excess is dropped when m_exp resets to 0. With
        // m_basicExp 100 and m_nextExpInterval 50, level 1 needs 100; at level 2 the base is 100
        // and need is 150, so 50 more are needed; level 3 needs 300 − 150 = 150.
        if (m_level == 1)
        {
            if (m_exp < m_needExp)
            {
                return;
            }
        }
        else
        {
            if (m_exp < m_needExp - m_nextExpBase)
            {
                return;
            }
        }

        //レベルアップ時の音を鳴らす
        audioSource.PlayOneShot(levelUpSound);

        //レベルアップ
        m_level += 1;
        levelText.GetComponent<TextMeshProUGUI>().text = "LV" + m_level;

        //次のレベルの経験値に繰り下がり
        m_prevNeedExp = m_needExp;

        //次のレベルの基礎経験値に上限値をいれる
        m_nextExpBase = m_needExp;

        //レベルの必要経験値算出
        m_needExp = GetNeedExp(m_level);

        //経験値のリセット
        m_exp = 0;

        //表示するSimpleHealthBarの更新
        expBar.UpdateBar(m_exp, m_needExp);

        //表示するTextの更新
        expText.GetComponent<TextMeshProUGUI>().text = ((int)m_exp) + "/" + (m_needExp - m_nextExpBase);

        // Level 1 maps to 0 and m_levelMax to 1. For example, at level 2 of 30, rate is 1/29 and
        // engine torque is Lerp(600, 900, 1/29), which rounds to 610. The garage bonuses are
        // added on top, as in Create.
        float rate = (float)(m_level - 1) / (m_levelMax - 1);
        maximumEngineT = Mathf.RoundToInt(Mathf.Lerp(maximumEngineTFrom, maximumEngineTo, rate)) + plusA;
        rccV.METSet(maximumEngineT);
        maximumBrakeT = Mathf.RoundToInt(Mathf.Lerp(maximumBrakeTFrom, maximumBrakeTTo, rate)) + plusB;
        rccV.MBTSet(maximumBrakeT);
        highEngineRPM = Mathf.RoundToInt(Mathf.Lerp(highEngineRPMFrom, highEngineRPMTo, rate)) + plusC;
        rccV.HERSet(highEngineRPM);
        maximumSpeed = Mathf.RoundToInt(Mathf.Lerp(maximumSpeedFrom, maximumSpeedTo, rate)) + plusD;
        rccV.MSSet(maximumSpeed);

        // Every third level from 3 to 24 unlocks one more car, but only when that raises the
        // count; UnlockDelay hides the notice 3 s later.
        if (m_level == 3)
        {
            if (possibleCarNumber < 1)
            {
                unlockedText.SetActive(true);
                possibleCarNumber = 1;
            }
        }

        if (m_level == 6)
        {
            if (possibleCarNumber < 2)
            {
                unlockedText.SetActive(true);
                possibleCarNumber = 2;
            }
        }

        if (m_level == 9)
        {
            if (possibleCarNumber < 3)
            {
                unlockedText.SetActive(true);
                possibleCarNumber = 3;
            }
        }

        if (m_level == 12)
        {
            if (possibleCarNumber < 4)
            {
                unlockedText.SetActive(true);
                possibleCarNumber = 4;
            }
        }

        if (m_level == 15)
        {
            if (possibleCarNumber < 5)
            {
                unlockedText.SetActive(true);
                possibleCarNumber = 5;
            }
        }

        if (m_level == 18)
        {
            if (possibleCarNumber < 6)
            {
                unlockedText.SetActive(true);
                possibleCarNumber = 6;
            }
        }

        if (m_level == 21)
        {
            if (possibleCarNumber < 7)
            {
                unlockedText.SetActive(true);
                possibleCarNumber = 7;
            }
        }

        if (m_level == 24)
        {
            if (possibleCarNumber < 8)
            {
                unlockedText.SetActive(true);
                possibleCarNumber = 8;
            }
        }

        // Course size follows the same rate as the car stats but gets no garage bonus.
        courseSize = Mathf.RoundToInt(Mathf.Lerp(courseSizeFrom, courseSizeTo, rate));

        // Each level-up adds 1 to maximum HP and refills HP, for example 100 to 101 at level 2 on
        // a new game.
        HPMax += 1;
        HP = HPMax;
        hpBar.UpdateBar(HP, HPMax);
        hpText.GetComponent<TextMeshProUGUI>().text = ((int)HP) + "/" + HPMax;

        metText.GetComponent<TextMeshProUGUI>().text = "MAXIMUM ENGINE TORQUE:" + (int)maximumEngineT;
        mbtText.GetComponent<TextMeshProUGUI>().text = "MAXIMUM BRAKE TORQUE:" + (int)maximumBrakeT;
        herText.GetComponent<TextMeshProUGUI>().text = "HIGHEST ENGINE RPM:" + (int)highEngineRPM;
        msText.GetComponent<TextMeshProUGUI>().text = "MAXIMUM SPEED:" + (int)maximumSpeed;

        Invoke("UnlockDelay", 3f);


    }


    /// <summary>
    /// Hides the unlock notice that AddExp showed.
    /// </summary>
    private void UnlockDelay(){
        unlockedText.SetActive(false);
    }

    //レベルの必要経験値の算出
    private int GetNeedExp(int level)
    {
        // Quadratic growth: level 1 needs m_basicExp, and level n adds m_nextExpInterval × (n −
        // 1)²; with 100 and 50, level 3 needs 100 + 50 × 4 = 300.
        return m_basicExp + (m_nextExpInterval * ((level - 1) * (level - 1)));
    }

    //ゲームスタートフラグgetter
    public bool GameStartOK()
    {
        return gameStart;
    }

    //ゴールに入った時に呼ばれるメソッド
    public void GoalIn()
    {
        // Counts finishers other than the player, so the count at the player's finish gives their
        // position.
        goalCount += 1;
    }

    //プレイヤーが入った時に呼ばれるメソッド
    public void GoalInP()
    {
        // After this increment goalCount is the player's position. bonus = (140 − 10 × position) ×
        // raceNumber, so 3rd place in race 2 gives 220, and 13th of the thirteen cars still gives
        // 10 × raceNumber.
        goalCount += 1;

        goal = true;

            audioSource.PlayOneShot(goalSound);
            positionText.GetComponent<TextMeshProUGUI>().text = "POSITION:" + goalCount;

            //ゴールした順位の格納と、ボーナスの算出

            int bonus = (140 - goalCount * 10) * raceNumber;


            //プレイヤーのレース開始から終了までの時間を使ってタイムによるボーナスを算出する
            timeBonus = 180 - (int)seconds * raceNumber;

            // The cast applies to seconds before the multiply: 50.7 s in race 2 gives 180 − 50 × 2
            // = 80; a negative result is clamped to 0.
            if (timeBonus < 0)
            {
                timeBonus = 0;
            }

            // The popups stay up until Clear hides them.
            timeBonusText.GetComponent<TextMeshProUGUI>().text = "TIME BONUS:" + timeBonus;
            timeBonusText.SetActive(true);

            drivePointText.GetComponent<TextMeshProUGUI>().text = "DRIVE POINT:" + drivePoint;
            drivePointText.SetActive(true);


            //経験値を増加させる
            AddExp(drivePoint);
            // Three separate calls, so the finish can raise up to three levels, one per call.
            AddExp(bonus);
            AddExp(timeBonus);


            // The sum is halved with integer division, then scaled: timeBonus 80 and drivePoint 30
            // give 55 × 1.2 = 66 in race 2.
            money += (int)(((timeBonus + drivePoint) / 2) * (1f + raceNumber * 0.1f));

            moneyText.GetComponent<TextMeshProUGUI>().text = "MONEY:" + money;

        //勝った時にセーブ処理
        if (goalCount <= rankIn)
        {
            // Finishing within rankIn marks the mission cleared and saves; a lower finish neither
            // sets the flag nor saves.
            missionClear = true;

            if (goalCount == 1)
            {
                firstPlaceCount += 1;
                firstPlaceText.GetComponent<TextMeshProUGUI>().text = "1ST PLACE:" + firstPlaceCount;
            }
            Save();

        }


        goalText.SetActive(true);

        // Clear runs 3 s later to show the result.
        Invoke("Clear", 3f);
    }

    private void Clear()
    {
        // Runs once per race, even if called more than once.
        if (!clearOK)
        {
            clearOK = true;
            // currentStage has to be below 7, the size of stageClear.
            stageClear[currentStage] = true;

            //クリア状態をセーブ処理

            if (currentStage == 0)
            {
                PlayerPrefs.SetInt("Clear1", 1);

            }

            if (currentStage == 1)
            {
                PlayerPrefs.SetInt("Clear2", 1);
            }

            if (currentStage == 2)
            {
                PlayerPrefs.SetInt("Clear3", 1);
            }

            // Index 3 or more ends the series. Both outcomes wipe the stage flags and the
            // Clear1–Clear3 keys; missionClear, carried over from the earlier stages, decides
            // success or failure.
            if (currentStage >= 3 && !missionClear)
            {
                failureText.SetActive(true);
                allEnd = true;

                for (int i = 0; i < stageClear.Length; i++)
                {
                    stageClear[i] = false;
                }


                PlayerPrefs.SetInt("Clear1", 0);
                PlayerPrefs.SetInt("Clear2", 0);
                PlayerPrefs.SetInt("Clear3", 0);


                missionClear = false;

            }
            else if (currentStage >= 3 && missionClear)
            {
                // raceNumber is raised here for the success case.
                successText.SetActive(true);
                allEnd = true ;

                for (int i = 0; i < stageClear.Length; i++)
                {
                    stageClear[i] = false;
                }

                PlayerPrefs.SetInt("Clear1", 0);
                PlayerPrefs.SetInt("Clear2", 0);
                PlayerPrefs.SetInt("Clear3", 0);

                missionClear = true;

                raceNumber += 1;

            }

            goalText.SetActive(false);
            timeBonusText.SetActive(false);
            drivePointText.SetActive(false);
            // Resets the finisher count so the hidden texts logic in Update starts from zero
            // again.
            goalCount = 0;

            Invoke("TextDelay",3f);

        }
    }

    /// <summary>
    /// Runs 3 s after Clear: counts the round, strips the garage bonuses so they do not stack, and
    /// loads the Selection scene.
    /// </summary>
    private void TextDelay()
    {
        round += 1;
        TakeOffBonuses();
        failureText.SetActive(false);
        successText.SetActive(false);
        SceneManager.LoadScene("Selection");
    }

    // The stats carried to the next race lose the garage bonuses, which its Create adds again.
    private void TakeOffBonuses()
    {
        maximumEngineT = maximumEngineT - plusA;
        maximumBrakeT = maximumBrakeT - plusB;
        highEngineRPM = highEngineRPM - plusC;
        maximumSpeed = maximumSpeed - plusD;
    }


    //クリアフラグのgetter
    public bool ClearOK()
    {
        return clearOK;
    }

    /// <summary>
    /// Takes 10 HP with no clamp; Update clamps at 0 and calls GameOver when HP reaches 0 or less.
    /// </summary>
    public void HPMinus1()
    {
        HP -= 10;
        hpBar.UpdateBar(HP, HPMax);
        hpText.GetComponent<TextMeshProUGUI>().text = ((int)HP) + "/" + HPMax;
    }

    /// <summary>
    /// Runs only on a qualifying finish. Current HP, score and stage flags are not written here;
    /// Clear keeps the stage keys.
    /// </summary>
    private void Save()
    {
        saveText.SetActive(true);
        //HPの最大値の保存
        PlayerPrefs.SetInt("HPMax", HPMax);
        //exp関係の全保存（level,exp,prevneedex (expof lvup -1), needex (exp of lv up)

        PlayerPrefs.SetFloat("MET", maximumEngineT - plusA);
        // Stats are saved without garage bonuses so LoadEnd can add the bonuses of whichever car
        // is selected then.
        PlayerPrefs.SetFloat("MBT", maximumBrakeT - plusB);
        PlayerPrefs.SetFloat("HERPM", highEngineRPM - plusC);
        PlayerPrefs.SetFloat("MS", maximumSpeed - plusD);
        PlayerPrefs.SetFloat("CSize", courseSize);
        PlayerPrefs.SetInt("LV", m_level);

        //経験値の保存
        PlayerPrefs.SetFloat("EXP", m_exp);

        //前レベル経験値の保存
        PlayerPrefs.SetInt("PNEXP", m_prevNeedExp);

        //次レベル経験値の保存
        PlayerPrefs.SetInt("NEXP", m_needExp);

        //1位回数の保存
        PlayerPrefs.SetInt("First", firstPlaceCount);

        //解放車両数の保存
        PlayerPrefs.SetInt("Possible", possibleCarNumber);

        PlayerPrefs.SetInt("Money", money);

        // SaveEnd hides the notice after 3 s.
        Invoke("SaveEnd", 3f);
    }

    private void SaveEnd()
    {
        saveText.SetActive(false);
    }

    /// <summary>
    /// Only shows the notice and defers the restore; until LoadEnd runs, the race uses the values
    /// Awake set.
    /// </summary>
    private void Load()
    {
        //ロードで見た目の修正
        Invoke("LoadEnd", 3f);
        loadText.SetActive(true);
       

    }

    /// <summary>
    /// Missing keys read back as 0 from PlayerPrefs.
    /// </summary>
    private void LoadEnd() {
        loadText.SetActive(false);
        //貰った金額
        money = PlayerPrefs.GetInt("Money");

        //プレイヤー
        HPMax = PlayerPrefs.GetInt("HPMax");
        maximumEngineT = PlayerPrefs.GetFloat("MET");
        maximumBrakeT = PlayerPrefs.GetFloat("MBT");
        highEngineRPM = PlayerPrefs.GetFloat("HERPM");
        maximumSpeed = PlayerPrefs.GetFloat("MS");
        courseSize = PlayerPrefs.GetFloat("CSize");
        m_level = PlayerPrefs.GetInt("LV");
        m_exp = PlayerPrefs.GetFloat("EXP");
        // Setting both from PNEXP keeps the displayed span, m_needExp − m_nextExpBase, matching
        // the saved level.
        m_prevNeedExp = m_nextExpBase = PlayerPrefs.GetInt("PNEXP");
        m_needExp = PlayerPrefs.GetInt("NEXP");
        firstPlaceCount = PlayerPrefs.GetInt("First");
        possibleCarNumber = PlayerPrefs.GetInt("Possible");

        money = PlayerPrefs.GetInt("Money");


        // Overwrites the values Create already boosted, so the garage bonus is applied once on top
        // of the loaded base.
        maximumEngineT = maximumEngineT + plusA;
        maximumBrakeT = maximumBrakeT + plusB;
        highEngineRPM = highEngineRPM + plusC;
        maximumSpeed = maximumSpeed + plusD;
        rccV.METSet(maximumEngineT);
        rccV.MBTSet(maximumBrakeT);
        rccV.HERSet(highEngineRPM);
        rccV.MSSet(maximumSpeed);

        hpBar.UpdateBar(HP, HPMax);
        hpText.GetComponent<TextMeshProUGUI>().text = ((int)HP) + "/" + HPMax;

        
       

        //プレイヤー
        metText.GetComponent<TextMeshProUGUI>().text = "MAXIMUM ENGINE TORQUE:" + (int)maximumEngineT;
        mbtText.GetComponent<TextMeshProUGUI>().text = "MAXIMUM BRAKE TORQUE:" + (int)maximumBrakeT;
        herText.GetComponent<TextMeshProUGUI>().text = "HIGHEST ENGINE RPM:" + (int)highEngineRPM;
        msText.GetComponent<TextMeshProUGUI>().text = "MAXIMUM SPEED:" + (int)maximumSpeed;
        expBar.UpdateBar(m_exp, m_needExp);
        expText.GetComponent<TextMeshProUGUI>().text = ((int)m_exp) + "/" + (m_needExp - m_nextExpBase);
        levelText.GetComponent<TextMeshProUGUI>().text = "LV" + m_level;
    }

    private void Ending()
    {
    }

    //ステータスを初期状態に戻す
    private void DeleteStatus()
    {
        // Resets only these statics and the stage flags; round, firstPlaceCount,
        // possibleCarNumber, courseSize and money are left as they are.
        HP = 100f;
        HPMax = 100;
        maximumEngineT = maximumEngineTFrom;
        maximumBrakeT = maximumBrakeTFrom;
        highEngineRPM = highEngineRPMFrom;
        maximumSpeed = maximumSpeedFrom;
        m_nextExpBase = 0;
        m_exp = 0f;
        m_level = 1;

        for (int i = 0; i < stageClear.Length; i++)
        {
            stageClear[i] = false;
        }
    }

    //雨天時の全天候用カーの描画カメラの制御
    public bool RainOK()
    {
        // Fixed for the race by Create.
        return rainOK;
    }

    public int Rank()
    {
        return rankIn;
    }

    /// <summary>
    /// RainOff and RainOn change the rain object only in a rainy race, so they cannot start rain on
    /// a dry one.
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

    //エネミーのニアミス判定
    public void NearMiss(){
        // Awards 10 drive points only when no on-road or contact popup is showing and no award is
        // pending; NearDelay clears it 2 s later.
        if (onRoadText.activeSelf == false)
        {
            if (contactText.activeSelf == false)
            {
                if (pointOnce == false)
                {
                    pointOnce = true;
                    nearMissText.SetActive(true);
                    drivePoint += 10;
                    Invoke("NearDelay", 2f);

                }
            }
        }
    }

    //ニアミスのディレイ
    private void NearDelay()
    {
        // Clears both the near-miss and contact popups, since Contact can turn one into the other.
        pointOnce = false;
        contactText.SetActive(false);
        nearMissText.SetActive(false);
    }

    //エネミーの接触判定
    public void Contact()
    {
        // A contact during a near-miss popup turns it into a contact and takes the 10 points back,
        // for a net change of 0. The block below is then skipped because pointOnce is still set.
        if (nearMissText.activeSelf)
        {
            nearMissText.SetActive(false);
            contactText.SetActive(true);
            drivePoint -= 10;

            if (drivePoint < 0)
            {
                drivePoint = 0;
            }

            Invoke("NearDelay", 2f);
        }

        // A contact on its own costs 10 points, floored at 0, so 5 points drop to 0.
        if (onRoadText.activeSelf == false)
        {
            if (nearMissText.activeSelf == false)
            {
                if (pointOnce == false)
                {
                    pointOnce = true;
                    contactText.SetActive(true);
                    drivePoint -= 10;

                    if (drivePoint < 0)
                    {
                        drivePoint = 0;
                    }
                    Invoke("NearDelay", 2f);
                }
            }
        }
    }
}
