/*
 * Records a moving object's pose each frame, keeps that recording as a replay, saves and loads it
 * per course with BinaryFormatter, and plays it back on a separately spawned ghost object. Update
 * drives everything, and only once GameManager2 reports the game has started. A pending start
 * request resets the buffer, and each later frame appends a time-stamped snapshot of this
 * component's own transform. StopRecordingGhost or a SaveGhostToFile method copies the buffer into
 * lastReplayList, which LoadData also fills from disk. While playRecording is set and
 * lastReplayList is non-null, MoveGhost interpolates the ghost between the two snapshots around
 * the accumulated replay time, looping when it reaches the end.
 */
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;

public class Ghost : MonoBehaviour
{
    /// <summary>
    /// Live recording buffer. StartRecording replaces it with a new empty list and RecordFrame
    /// appends to it, so it stays null until a recording has been started.
    /// </summary>
    private List<GhostShot> framesList = null;
    private List<GhostShot> framesList2 = null;
    /// <summary>
    /// Snapshots that MoveGhost replays. StopRecordingGhost, any SaveGhostToFile method or LoadData
    /// fills it, and Update replays only while it is non-null.
    /// </summary>
    private List<GhostShot> lastReplayList = null;
    private List<GhostShot> ghostReplayList = null;
    private GameObject gameManager;
    private GameManager2 manager;
    private bool ghostOnce = false;
    private GameObject player = null;
    private bool loadOnce = false;
    private bool gameStart = false;
    /// <summary>
    /// The ghost instance that DoLerp moves; it is assigned only when CreateGhost actually
    /// instantiates one.
    /// </summary>
    private GameObject theGhost = null;
    /// <summary>
    /// Index of the later of the two snapshots being interpolated. MoveGhost keeps it at 1 or more
    /// while playing and sets it back to 0 when the list is exhausted.
    /// </summary>
    private int replayIndex = 0;
    /// <summary>
    /// Milliseconds accumulated since StartRecording, stamped into each snapshot's timeMark.
    /// </summary>
    private float recordTime = 0.0f;
    /// <summary>
    /// Milliseconds of playback elapsed, compared against the timeMark values; it returns to 0 when
    /// playback wraps.
    /// </summary>
    private float replayTime = 0.0f;
    /// <summary>
    /// LoadData sets this to whether the current course's ghost file was found. A course number
    /// outside 0 to 19 leaves it unchanged.
    /// </summary>
    public bool ghostExist = false;
    private bool decide = false;
    /// <summary>
    /// Request flag set by StartRecordingGhost. Update consumes it and calls StartRecording, so
    /// recording begins inside the game loop and only after the game has started.
    /// </summary>
    private bool startRecording = false;
    /// <summary>
    /// True from StartRecording until StopRecordingGhost; while it is true, each started Update
    /// appends one snapshot.
    /// </summary>
    private bool recordingFrame = false;
    private bool recordHighScore = false;
    /// <summary>
    /// Set by playGhostRecording and cleared by StartRecording, so starting a new recording pauses
    /// playback of the old one.
    /// </summary>
    private bool playRecording = false;
    /// <summary>
    /// Multiplier on playback speed: 1 replays at the recorded pace, and 2 would advance replayTime
    /// twice as fast per frame.
    /// </summary>
    float replayTimescale = 1.0f;
    void Start()
    {
        player = GameObject.FindGameObjectWithTag("Player");
        gameManager = GameObject.Find("GameManager2");
        // GetComponent is used without a null check, so the scene must contain an object named
        // GameManager2 carrying that component, or Update fails on its first call.
        manager = gameManager.GetComponent<GameManager2>();
    }

    void Update()
    {
        // Both values are re-read every frame. Until the game has started nothing below runs, so
        // recording and playback freeze in place rather than reset.
        gameStart = manager.GameStartOK();
        decide = manager.Decide();

        if(gameStart == false)
        {
            return;
        }
        Debug.Log(lastReplayList);
        Debug.Log(playRecording);
        // Playback runs before the recording step, so in the same frame the ghost can move and a
        // new snapshot can be recorded independently of each other.
        if(lastReplayList != null)
        {
            if(playRecording == true)
            {
            
                MoveGhost();
            }
        }
        
        // The start request and per-frame recording are exclusive branches. The frame that
        // consumes the request only resets the buffer, so the first snapshot is taken on the next
        // started frame.
        if (startRecording == true)
        {
            Debug.Log("STARTREC");
            startRecording = false;
            StartRecording();
        }
        else if (recordingFrame == true)
        {
            RecordFrame();
        }
    }

    /// <summary>
    /// Picks the ghost file for GameManager2.currentCourse and, when it exists, spawns the ghost
    /// and replaces lastReplayList with the file's contents. Course 0 reads Ghost00, while course n
    /// from 1 to 19 reads the file numbered n + 1; for example, course 4 reads Ghost05. This
    /// matches SaveGhostToFileN writing the file for course N - 1. Any other course value touches
    /// nothing.
    /// </summary>
    public void LoadData()
    {
        int course = GameManager2.currentCourse;

        if (course == 0)
        {
            if (File.Exists(Application.persistentDataPath + "/Ghost00"))
            {
                // ghostExist is set and the list cleared before reading, so Update skips playback
                // while the list is null. If deserialization throws, the list stays null and no
                // replay runs.
                ghostExist = true;
                lastReplayList = null;
                // CreateGhost spawns only if no object tagged Ghost exists, so loading again for
                // another course reuses the ghost already in the scene.
                CreateGhost();
                BinaryFormatter bf = new BinaryFormatter();
                FileStream file = File.Open(Application.persistentDataPath + "/Ghost00", FileMode.Open);
                // The cast requires the file to hold a List<GhostShot> written by BinaryFormatter,
                // as the SaveGhostToFile methods produce; a file with other contents throws here.
                lastReplayList = (List<GhostShot>)bf.Deserialize(file);
                file.Close();
            }
            else
            {
                Debug.Log("No Ghost Found");
                ghostExist = false;
            }
        }
        // Each course block repeats the same steps with its own file name. The checks are separate
        // ifs, but only one can match a given course value.
        if (course == 1)
        {
            if (File.Exists(Application.persistentDataPath + "/Ghost02"))
            {
                ghostExist = true;
                lastReplayList = null;
                CreateGhost();
                BinaryFormatter bf = new BinaryFormatter();
                FileStream file = File.Open(Application.persistentDataPath + "/Ghost02", FileMode.Open);
                lastReplayList = (List<GhostShot>)bf.Deserialize(file);
                file.Close();
            }
            else
            {
                Debug.Log("No Ghost Found");
                ghostExist = false;
            }
        }
        if (course == 2)
        {
            if (File.Exists(Application.persistentDataPath + "/Ghost03"))
            {
                ghostExist = true;
                lastReplayList = null;
                CreateGhost();
                BinaryFormatter bf = new BinaryFormatter();
                FileStream file = File.Open(Application.persistentDataPath + "/Ghost03", FileMode.Open);
                lastReplayList = (List<GhostShot>)bf.Deserialize(file);
                file.Close();
            }
            else
            {
                Debug.Log("No Ghost Found");
                ghostExist = false;
            }
        }
        if (course == 3)
        {
            if (File.Exists(Application.persistentDataPath + "/Ghost04"))
            {
                ghostExist = true;
                lastReplayList = null;
                CreateGhost();
                BinaryFormatter bf = new BinaryFormatter();
                FileStream file = File.Open(Application.persistentDataPath + "/Ghost04", FileMode.Open);
                lastReplayList = (List<GhostShot>)bf.Deserialize(file);
                file.Close();
            }
            else
            {
                Debug.Log("No Ghost Found");
                ghostExist = false;
            }
        }
        if (course == 4)
        {
            if (File.Exists(Application.persistentDataPath + "/Ghost05"))
            {
                ghostExist = true;
                lastReplayList = null;
                CreateGhost();
                BinaryFormatter bf = new BinaryFormatter();
                FileStream file = File.Open(Application.persistentDataPath + "/Ghost05", FileMode.Open);
                lastReplayList = (List<GhostShot>)bf.Deserialize(file);
                file.Close();
            }
            else
            {
                Debug.Log("No Ghost Found");
                ghostExist = false;
            }
        }
        if (course == 5)
        {
            if (File.Exists(Application.persistentDataPath + "/Ghost06"))
            {
                ghostExist = true;
                lastReplayList = null;
                CreateGhost();
                BinaryFormatter bf = new BinaryFormatter();
                FileStream file = File.Open(Application.persistentDataPath + "/Ghost06", FileMode.Open);
                lastReplayList = (List<GhostShot>)bf.Deserialize(file);
                file.Close();
            }
            else
            {
                Debug.Log("No Ghost Found");
                ghostExist = false;
            }
        }
        if (course == 6)
        {
            if (File.Exists(Application.persistentDataPath + "/Ghost07"))
            {
                ghostExist = true;
                lastReplayList = null;
                CreateGhost();
                BinaryFormatter bf = new BinaryFormatter();
                FileStream file = File.Open(Application.persistentDataPath + "/Ghost07", FileMode.Open);
                lastReplayList = (List<GhostShot>)bf.Deserialize(file);
                file.Close();
            }
            else
            {
                Debug.Log("No Ghost Found");
                ghostExist = false;
            }
        }
        if (course == 7)
        {
            if (File.Exists(Application.persistentDataPath + "/Ghost08"))
            {
                ghostExist = true;
                lastReplayList = null;
                CreateGhost();
                BinaryFormatter bf = new BinaryFormatter();
                FileStream file = File.Open(Application.persistentDataPath + "/Ghost08", FileMode.Open);
                lastReplayList = (List<GhostShot>)bf.Deserialize(file);
                file.Close();
            }
            else
            {
                Debug.Log("No Ghost Found");
                ghostExist = false;
            }
        }
        if (course == 8)
        {
            if (File.Exists(Application.persistentDataPath + "/Ghost09"))
            {
                ghostExist = true;
                lastReplayList = null;
                CreateGhost();
                BinaryFormatter bf = new BinaryFormatter();
                FileStream file = File.Open(Application.persistentDataPath + "/Ghost09", FileMode.Open);
                lastReplayList = (List<GhostShot>)bf.Deserialize(file);
                file.Close();
            }
            else
            {
                Debug.Log("No Ghost Found");
                ghostExist = false;
            }
        }
        if (course == 9)
        {
            if (File.Exists(Application.persistentDataPath + "/Ghost10"))
            {
                ghostExist = true;
                lastReplayList = null;
                CreateGhost();
                BinaryFormatter bf = new BinaryFormatter();
                FileStream file = File.Open(Application.persistentDataPath + "/Ghost10", FileMode.Open);
                lastReplayList = (List<GhostShot>)bf.Deserialize(file);
                file.Close();
            }
            else
            {
                Debug.Log("No Ghost Found");
                ghostExist = false;
            }
        }
        if (course == 10)
        {
            if (File.Exists(Application.persistentDataPath + "/Ghost11"))
            {
                ghostExist = true;
                lastReplayList = null;
                CreateGhost();
                BinaryFormatter bf = new BinaryFormatter();
                FileStream file = File.Open(Application.persistentDataPath + "/Ghost11", FileMode.Open);
                lastReplayList = (List<GhostShot>)bf.Deserialize(file);
                file.Close();
            }
            else
            {
                Debug.Log("No Ghost Found");
                ghostExist = false;
            }
        }
        if (course == 11)
        {
            if (File.Exists(Application.persistentDataPath + "/Ghost12"))
            {
                ghostExist = true;
                lastReplayList = null;
                CreateGhost();
                BinaryFormatter bf = new BinaryFormatter();
                FileStream file = File.Open(Application.persistentDataPath + "/Ghost12", FileMode.Open);
                lastReplayList = (List<GhostShot>)bf.Deserialize(file);
                file.Close();
            }
            else
            {
                Debug.Log("No Ghost Found");
                ghostExist = false;
            }
        }
        if (course == 12)
        {
            if (File.Exists(Application.persistentDataPath + "/Ghost13"))
            {
                ghostExist = true;
                lastReplayList = null;
                CreateGhost();
                BinaryFormatter bf = new BinaryFormatter();
                FileStream file = File.Open(Application.persistentDataPath + "/Ghost13", FileMode.Open);
                lastReplayList = (List<GhostShot>)bf.Deserialize(file);
                file.Close();
            }
            else
            {
                Debug.Log("No Ghost Found");
                ghostExist = false;
            }
        }
        if (course == 13)
        {
            if (File.Exists(Application.persistentDataPath + "/Ghost14"))
            {
                ghostExist = true;
                lastReplayList = null;
                CreateGhost();
                BinaryFormatter bf = new BinaryFormatter();
                FileStream file = File.Open(Application.persistentDataPath + "/Ghost14", FileMode.Open);
                lastReplayList = (List<GhostShot>)bf.Deserialize(file);
                file.Close();
            }
            else
            {
                Debug.Log("No Ghost Found");
                ghostExist = false;
            }
        }
        if (course == 14)
        {
            if (File.Exists(Application.persistentDataPath + "/Ghost15"))
            {
                ghostExist = true;
                lastReplayList = null;
                CreateGhost();
                BinaryFormatter bf = new BinaryFormatter();
                FileStream file = File.Open(Application.persistentDataPath + "/Ghost15", FileMode.Open);
                lastReplayList = (List<GhostShot>)bf.Deserialize(file);
                file.Close();
            }
            else
            {
                Debug.Log("No Ghost Found");
                ghostExist = false;
            }
        }
        if (course == 15)
        {
            if (File.Exists(Application.persistentDataPath + "/Ghost16"))
            {
                ghostExist = true;
                lastReplayList = null;
                CreateGhost();
                BinaryFormatter bf = new BinaryFormatter();
                FileStream file = File.Open(Application.persistentDataPath + "/Ghost16", FileMode.Open);
                lastReplayList = (List<GhostShot>)bf.Deserialize(file);
                file.Close();
            }
            else
            {
                Debug.Log("No Ghost Found");
                ghostExist = false;
            }
        }
        if (course == 16)
        {
            if (File.Exists(Application.persistentDataPath + "/Ghost17"))
            {
                ghostExist = true;
                lastReplayList = null;
                CreateGhost();
                BinaryFormatter bf = new BinaryFormatter();
                FileStream file = File.Open(Application.persistentDataPath + "/Ghost17", FileMode.Open);
                lastReplayList = (List<GhostShot>)bf.Deserialize(file);
                file.Close();
            }
            else
            {
                Debug.Log("No Ghost Found");
                ghostExist = false;
            }
        }
        if (course == 17)
        {
            if (File.Exists(Application.persistentDataPath + "/Ghost18"))
            {
                ghostExist = true;
                lastReplayList = null;
                CreateGhost();
                BinaryFormatter bf = new BinaryFormatter();
                FileStream file = File.Open(Application.persistentDataPath + "/Ghost18", FileMode.Open);
                lastReplayList = (List<GhostShot>)bf.Deserialize(file);
                file.Close();
            }
            else
            {
                Debug.Log("No Ghost Found");
                ghostExist = false;
            }
        }
        if (course == 18)
        {
            if (File.Exists(Application.persistentDataPath + "/Ghost19"))
            {
                ghostExist = true;
                lastReplayList = null;
                CreateGhost();
                BinaryFormatter bf = new BinaryFormatter();
                FileStream file = File.Open(Application.persistentDataPath + "/Ghost19", FileMode.Open);
                lastReplayList = (List<GhostShot>)bf.Deserialize(file);
                file.Close();
            }
            else
            {
                Debug.Log("No Ghost Found");
                ghostExist = false;
            }
        }
        if (course == 19)
        {
            if (File.Exists(Application.persistentDataPath + "/Ghost20"))
            {
                ghostExist = true;
                lastReplayList = null;
                CreateGhost();
                BinaryFormatter bf = new BinaryFormatter();
                FileStream file = File.Open(Application.persistentDataPath + "/Ghost20", FileMode.Open);
                lastReplayList = (List<GhostShot>)bf.Deserialize(file);
                file.Close();
            }
            else
            {
                Debug.Log("No Ghost Found");
                ghostExist = false;
            }
        }
    }

   

    void RecordFrame()
    {
        // Time.smoothDeltaTime is in seconds, so times are kept in milliseconds. At a steady 60
        // frames per second the marks run about 16.7, 33.3, 50 and so on, and the first mark is
        // one frame's time rather than 0.
        recordTime += (Time.smoothDeltaTime * 1000);

        GhostShot newShot = new GhostShot();
        newShot.timeMark = recordTime;
        // The pose recorded is this component's own transform. framesList must already exist,
        // which StartRecording ensures before it sets recordingFrame.
        newShot.posMark = transform.position;
        newShot.rotMark = transform.rotation;

        framesList.Add(newShot);
    }
    /// <summary>
    /// Resets the buffer and recording clock and switches Update into recording mode. It also stops
    /// playback and sets replayIndex to 0 while leaving replayTime as it was.
    /// </summary>
    public void StartRecording()
    {
        framesList = new List<GhostShot>();
        replayIndex = 0;
        recordTime = 0.0f;
        recordingFrame = true;
        playRecording = false;
        
    }

    /// <summary>
    /// Ends recording and makes a copy of the buffer the replay, so later recordings into a new
    /// framesList leave that replay intact. If StartRecording has never run, null reaches the List
    /// constructor, which throws ArgumentNullException.
    /// </summary>
    public void StopRecordingGhost()
    {
        Debug.Log("Stop Recording");
        recordingFrame = false;
        lastReplayList = new List<GhostShot>(framesList);
    }

    /// <summary>
    /// Only sets the flag. Update then calls MoveGhost on each started frame once lastReplayList is
    /// also non-null, and StartRecording clears the flag again.
    /// </summary>
    public void playGhostRecording()
    {
        playRecording = true;
        
        
    }

    /// <summary>
    /// Defers the actual start to the next Update; see startRecording.
    /// </summary>
    public void StartRecordingGhost()
    {
        startRecording = true;

    }

    /// <summary>
    /// Advances the ghost along lastReplayList by one frame's worth of playback time, looping to
    /// the start when the list runs out. Because &amp;&amp; binds tighter than ||, the loop always
    /// moves replayIndex past 0, so replayIndex - 1 below is a valid index. With marks 16, 33, 50
    /// and replayTime 20, the index goes from 0 to 1 and stops because 33 is not below 20. The
    /// ghost is then placed about 4/17 of the way from the first snapshot to the second.
    /// </summary>
    public void MoveGhost()
    {

        // Steps to the first frame whose time mark the replay time has not passed, so the ghost
        // keeps the recorded pace at any frame rate.
        while (replayIndex == 0 || replayIndex < lastReplayList.Count && lastReplayList[replayIndex].timeMark < replayTime)
        {
            replayIndex++;
        }

        // An empty or one-snapshot list never enters this branch. The index reaches 1, the reset
        // below runs every frame, and the ghost is not moved.
        if (replayIndex < lastReplayList.Count)
        {
            GhostShot entry = lastReplayList[replayIndex];

            DoLerp(lastReplayList[replayIndex - 1], entry);

            // replayTime advances only after interpolating. The first frame of each loop therefore
            // uses replayTime 0, which InverseLerp clamps to a fraction of 0, placing the ghost
            // exactly on the first snapshot.
            replayTime += (Time.smoothDeltaTime * 1000) * replayTimescale;
        }

        // Running past the last snapshot sets both index and time back to 0, so the replay repeats
        // from the beginning on the next call.
        if (replayIndex >= lastReplayList.Count)
        {
            replayIndex = 0;
            replayTime = 0.0f;
        }
    }

    /// <summary>
    /// Places theGhost between two snapshots at the fraction of their time span that replayTime has
    /// reached. Mathf.InverseLerp clamps that fraction to 0..1, so a replayTime beyond b holds the
    /// ghost at b. The presence check looks for any object tagged Ghost, while the object moved is
    /// whatever CreateGhost last instantiated.
    /// </summary>
    void DoLerp(GhostShot a, GhostShot b)
    {
        if (GameObject.FindWithTag("Ghost") != null)
        {
            // Vector3.Slerp treats the two positions as vectors from the world origin, turning
            // between their directions and blending their lengths.
            theGhost.transform.position = Vector3.Slerp(a.posMark, b.posMark, Mathf.InverseLerp(a.timeMark, b.timeMark, replayTime));
            theGhost.transform.rotation = Quaternion.Slerp(a.rotMark, b.rotMark, Mathf.InverseLerp(a.timeMark, b.timeMark, replayTime));
        }
    }

    /// <summary>
    /// Copies the recording into lastReplayList and writes it with BinaryFormatter to Ghost00 under
    /// Application.persistentDataPath, which LoadData reads for course 0. File.Create overwrites an
    /// existing file. framesList must have been created by StartRecording or the copy throws, and
    /// GhostShot must be serializable by BinaryFormatter.
    /// </summary>
    public void SaveGhostToFile1()
    {
        
        lastReplayList = new List<GhostShot>(framesList);
        BinaryFormatter bf = new BinaryFormatter();
        FileStream file = File.Create(Application.persistentDataPath + "/Ghost00");
        Debug.Log("File Location: " + Application.persistentDataPath + "/Ghost00");
        lastReplayList = new List<GhostShot>(framesList);
        // The object serialized is the in-memory replay itself, so the recording just saved can be
        // played back without reloading it.
        bf.Serialize(file, lastReplayList);
        file.Close();
    }
    /// <summary>
    /// Same steps as SaveGhostToFile1 but for Ghost02, which LoadData reads for course 1. Each
    /// later SaveGhostToFileN writes the file numbered N and pairs with course N - 1.
    /// </summary>
    public void SaveGhostToFile2()
    {
        lastReplayList = new List<GhostShot>(framesList);
        BinaryFormatter bf = new BinaryFormatter();
        FileStream file = File.Create(Application.persistentDataPath + "/Ghost02");
        Debug.Log("File Location: " + Application.persistentDataPath + "/Ghost02");
        lastReplayList = new List<GhostShot>(framesList);
        bf.Serialize(file, lastReplayList);
        file.Close();
    }
    public void SaveGhostToFile3()
    {
        lastReplayList = new List<GhostShot>(framesList);
        BinaryFormatter bf = new BinaryFormatter();
        FileStream file = File.Create(Application.persistentDataPath + "/Ghost03");
        Debug.Log("File Location: " + Application.persistentDataPath + "/Ghost03");
        lastReplayList = new List<GhostShot>(framesList);
        bf.Serialize(file, lastReplayList);
        file.Close();
    }
    public void SaveGhostToFile4()
    {
        lastReplayList = new List<GhostShot>(framesList);
        BinaryFormatter bf = new BinaryFormatter();
        FileStream file = File.Create(Application.persistentDataPath + "/Ghost04");
        Debug.Log("File Location: " + Application.persistentDataPath + "/Ghost04");
        lastReplayList = new List<GhostShot>(framesList);
        bf.Serialize(file, lastReplayList);
        file.Close();
    }
    public void SaveGhostToFile5()
    {
        lastReplayList = new List<GhostShot>(framesList);
        BinaryFormatter bf = new BinaryFormatter();
        FileStream file = File.Create(Application.persistentDataPath + "/Ghost05");
        Debug.Log("File Location: " + Application.persistentDataPath + "/Ghost05");
        lastReplayList = new List<GhostShot>(framesList);
        bf.Serialize(file, lastReplayList);
        file.Close();
    }
    public void SaveGhostToFile6()
    {
        lastReplayList = new List<GhostShot>(framesList);
        BinaryFormatter bf = new BinaryFormatter();
        FileStream file = File.Create(Application.persistentDataPath + "/Ghost06");
        Debug.Log("File Location: " + Application.persistentDataPath + "/Ghost06");
        lastReplayList = new List<GhostShot>(framesList);
        bf.Serialize(file, lastReplayList);
        file.Close();
    }
    public void SaveGhostToFile7()
    {
        lastReplayList = new List<GhostShot>(framesList);
        BinaryFormatter bf = new BinaryFormatter();
        FileStream file = File.Create(Application.persistentDataPath + "/Ghost07");
        Debug.Log("File Location: " + Application.persistentDataPath + "/Ghost07");
        lastReplayList = new List<GhostShot>(framesList);
        bf.Serialize(file, lastReplayList);
        file.Close();
    }
    public void SaveGhostToFile8()
    {
        lastReplayList = new List<GhostShot>(framesList);
        BinaryFormatter bf = new BinaryFormatter();
        FileStream file = File.Create(Application.persistentDataPath + "/Ghost08");
        Debug.Log("File Location: " + Application.persistentDataPath + "/Ghost08");
        lastReplayList = new List<GhostShot>(framesList);
        bf.Serialize(file, lastReplayList);
        file.Close();
    }
    /// <summary>
    /// Same steps for Ghost09, which LoadData reads for course 8.
    /// </summary>
    public void SaveGhostToFile9()
    {
        Debug.Log("SAVESHITAYO");
        lastReplayList = new List<GhostShot>(framesList);
        BinaryFormatter bf = new BinaryFormatter();
        FileStream file = File.Create(Application.persistentDataPath + "/Ghost09");
        Debug.Log("File Location: " + Application.persistentDataPath + "/Ghost09");
        lastReplayList = new List<GhostShot>(framesList);
        bf.Serialize(file, lastReplayList);
        file.Close();
    }
    public void SaveGhostToFile10()
    {
        lastReplayList = new List<GhostShot>(framesList);
        BinaryFormatter bf = new BinaryFormatter();
        FileStream file = File.Create(Application.persistentDataPath + "/Ghost10");
        Debug.Log("File Location: " + Application.persistentDataPath + "/Ghost10");
        lastReplayList = new List<GhostShot>(framesList);
        bf.Serialize(file, lastReplayList);
        file.Close();
    }
    public void SaveGhostToFile11()
    {
        lastReplayList = new List<GhostShot>(framesList);
        BinaryFormatter bf = new BinaryFormatter();
        FileStream file = File.Create(Application.persistentDataPath + "/Ghost11");
        Debug.Log("File Location: " + Application.persistentDataPath + "/Ghost11");
        lastReplayList = new List<GhostShot>(framesList);
        bf.Serialize(file, lastReplayList);
        file.Close();
    }
    public void SaveGhostToFile12()
    {
        lastReplayList = new List<GhostShot>(framesList);
        BinaryFormatter bf = new BinaryFormatter();
        FileStream file = File.Create(Application.persistentDataPath + "/Ghost12");
        Debug.Log("File Location: " + Application.persistentDataPath + "/Ghost12");
        lastReplayList = new List<GhostShot>(framesList);
        bf.Serialize(file, lastReplayList);
        file.Close();
    }
    public void SaveGhostToFile13()
    {
        lastReplayList = new List<GhostShot>(framesList);
        BinaryFormatter bf = new BinaryFormatter();
        FileStream file = File.Create(Application.persistentDataPath + "/Ghost13");
        Debug.Log("File Location: " + Application.persistentDataPath + "/Ghost13");
        lastReplayList = new List<GhostShot>(framesList);
        bf.Serialize(file, lastReplayList);
        file.Close();
    }
    public void SaveGhostToFile14()
    {
        lastReplayList = new List<GhostShot>(framesList);
        BinaryFormatter bf = new BinaryFormatter();
        FileStream file = File.Create(Application.persistentDataPath + "/Ghost14");
        Debug.Log("File Location: " + Application.persistentDataPath + "/Ghost14");
        lastReplayList = new List<GhostShot>(framesList);
        bf.Serialize(file, lastReplayList);
        file.Close();
    }
    public void SaveGhostToFile15()
    {
        lastReplayList = new List<GhostShot>(framesList);
        BinaryFormatter bf = new BinaryFormatter();
        FileStream file = File.Create(Application.persistentDataPath + "/Ghost15");
        Debug.Log("File Location: " + Application.persistentDataPath + "/Ghost15");
        lastReplayList = new List<GhostShot>(framesList);
        bf.Serialize(file, lastReplayList);
        file.Close();
    }
    public void SaveGhostToFile16()
    {
        lastReplayList = new List<GhostShot>(framesList);
        BinaryFormatter bf = new BinaryFormatter();
        FileStream file = File.Create(Application.persistentDataPath + "/Ghost16");
        Debug.Log("File Location: " + Application.persistentDataPath + "/Ghost16");
        lastReplayList = new List<GhostShot>(framesList);
        bf.Serialize(file, lastReplayList);
        file.Close();
    }
    public void SaveGhostToFile17()
    {
        lastReplayList = new List<GhostShot>(framesList);
        BinaryFormatter bf = new BinaryFormatter();
        FileStream file = File.Create(Application.persistentDataPath + "/Ghost17");
        Debug.Log("File Location: " + Application.persistentDataPath + "/Ghost17");
        lastReplayList = new List<GhostShot>(framesList);
        bf.Serialize(file, lastReplayList);
        file.Close();
    }
    public void SaveGhostToFile18()
    {
        lastReplayList = new List<GhostShot>(framesList);
        BinaryFormatter bf = new BinaryFormatter();
        FileStream file = File.Create(Application.persistentDataPath + "/Ghost18");
        Debug.Log("File Location: " + Application.persistentDataPath + "/Ghost18");
        lastReplayList = new List<GhostShot>(framesList);
        bf.Serialize(file, lastReplayList);
        file.Close();
    }
    public void SaveGhostToFile19()
    {
        lastReplayList = new List<GhostShot>(framesList);
        BinaryFormatter bf = new BinaryFormatter();
        FileStream file = File.Create(Application.persistentDataPath + "/Ghost19");
        Debug.Log("File Location: " + Application.persistentDataPath + "/Ghost19");
        lastReplayList = new List<GhostShot>(framesList);
        bf.Serialize(file, lastReplayList);
        file.Close();
    }
    /// <summary>
    /// Writes Ghost20, the highest-numbered file LoadData reads, used for course 19.
    /// </summary>
    public void SaveGhostToFile20()
    {
        lastReplayList = new List<GhostShot>(framesList);
        BinaryFormatter bf = new BinaryFormatter();
        FileStream file = File.Create(Application.persistentDataPath + "/Ghost20");
        Debug.Log("File Location: " + Application.persistentDataPath + "/Ghost20");
        lastReplayList = new List<GhostShot>(framesList);
        bf.Serialize(file, lastReplayList);
        file.Close();
    }

    /// <summary>
    /// Spawns the ghost from the Resources prefab GhostPrefab only when no object tagged Ghost
    /// exists, so repeated calls keep a single ghost. The instance is tagged Ghost, which DoLerp
    /// checks before moving it, and its MeshRenderer gets the Ghost_Shader material. The prefab
    /// needs a MeshRenderer, and both assets must sit under a Resources folder.
    /// </summary>
    public void CreateGhost()
    {
        
        if (GameObject.FindWithTag("Ghost") == null)
        {
            

            theGhost = Instantiate(Resources.Load("GhostPrefab", typeof(GameObject)) as GameObject);
            theGhost.tag = "Ghost";
            theGhost.GetComponent<MeshRenderer>().material = Resources.Load("Ghost_Shader", typeof(Material)) as Material;
        }
    }
    /// <summary>
    /// Resets only replayIndex, not replayTime. The next MoveGhost call therefore walks forward
    /// from the first snapshot to the one matching the current replayTime, instead of restarting
    /// playback from time 0.
    /// </summary>
    public void Default()
    {
        replayIndex = 0;
    }

    /// <summary>
    /// Returns the same value as the public ghostExist field, as set by the most recent LoadData
    /// call.
    /// </summary>
    public bool GhostExist()
    {
        return ghostExist;
    }

}
