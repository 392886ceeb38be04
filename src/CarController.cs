/*
 * Handles race events for both player and enemy cars and reports them to a GameManager found by
 * name. Trigger and collision events are ignored until GameStartOK is true. Goal triggers report
 * once per car, through GoalIn for enemies and GoalInP for the player. On the player car, gate
 * triggers feed rainCount, which Update turns into alternating RainOff and RainOn calls. The
 * player car also polls RainOK every frame to drive its Animator.
 */
using UnityEngine;

public class CarController : MonoBehaviour
{

    GameObject gameManager;
    private GameManager manager;
	private GameManager2 manager2;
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
        gameManager = GameObject.Find("GameManager");
        if (gameManager != null)
        {
            manager = gameManager.GetComponent<GameManager>();
        }
    }

    // Update is called once per frame
    void Update()
    {
        if (gameObject.tag == "Player")
        {
            // RainOK is polled every frame. The Rain trigger is set on each frame it returns true.
            rainOK = manager.RainOK();
            if (rainOK)
            {
                anim.SetTrigger("Rain");
            }
            // Gate passes alternate the rain state. The first gate (count 1) calls RainOff once.
            // The second (count 2) calls RainOn and resets the count to 0, so the third gate calls
            // RainOff again.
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
        if (gameManager != null)
        {
            gameStart = manager.GameStartOK();
            if (gameStart == false)
            {
                return;
            }

            // goalOnce is shared by both goal checks, so each car reports at most one goal,
            // whichever tag it has.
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
                gateOnce = true;
                rainCount++;
                // gateOnce stays true for 0.8 s, until GateDelay clears it. Repeated trigger
                // entries inside that window add only one to rainCount.
                Invoke("GateDelay", 0.8f);
            }

        }
	
    }

    void GateDelay()
    {
        gateOnce = false;
    }

    void OnCollisionEnter(Collision collision)
    {
        if (gameManager != null)
        {
            gameStart = manager.GameStartOK();
            if (gameStart == false)
            {
                return;
            }

            // Each enemy collision costs 10 HP; fences, matched by name, count as contact without
            // damage.
            if (collision.gameObject.tag == "Enemy" && gameObject.tag == "Player")
            {
                manager.Contact();
                manager.HPMinus1();
            }
			if(collision.gameObject.name == "Collider-Fences" && gameObject.tag == "Player")
			{
				manager.Contact();
			}

        }


    }
}
