using UnityEngine;

public class CarController2 : MonoBehaviour
{

    GameObject gameManager;
    private GameManager2 manager;
    bool goalOnce;
    bool gameStart;
    int rainCount;
    bool gateOnce;
    bool rainOnce;
    bool rainOK;
    Animator anim;

    // Use this for initialization
    void Start()
    {
        if (gameObject.tag == "Player")
        {
            anim = GetComponent<Animator>();
        }
        // An object named GameManager2 must exist in the scene.
        gameManager = GameObject.Find("GameManager2");
        manager = gameManager.GetComponent<GameManager2>();
        // The car is shown by GameBegin, so this first Start begins the timed run.
        manager.CarStart();
    }

    // Update is called once per frame
    void Update()
    {
        if (gameObject.tag == "Player")
        {
            rainOK = manager.RainOK();
            if (rainOK)
            {
                anim.SetTrigger("Rain");
            }
            // The first gate turns rain off, the second turns it on and resets the count.
            if (rainCount == 1 && !rainOnce)
            {
                rainOnce = true;
                manager.RainOff();
            }
            if (rainCount == 2 && rainOnce)
            {
                rainOnce = false;
                manager.RainOn();
                rainCount = 0;
            }
        }
    }

    void OnTriggerEnter(Collider other)
    {
        // Triggers before the start are ignored.
        gameStart = manager.GameStartOK();
        if (gameStart == false)
        {
            return;
        }

        if (other.gameObject.tag == "G" && gameObject.tag == "Enemy" && !goalOnce)
        {
            goalOnce = true;
            manager.GoalIn();
        }


        if (other.gameObject.tag == "G" && gameObject.tag == "Player" && !goalOnce)
        {
            goalOnce = true;
            manager.GoalInP();
        }



        if (other.gameObject.tag == "Gate" && !gateOnce && gameObject.tag == "Player")
        {
            // Gate hits are ignored for 0.8 s afterwards.
            gateOnce = true;
            rainCount += 1;
            Invoke("GateDelay", 0.8f);
        }
    }

    void GateDelay()
    {
        gateOnce = false;
    }


}
