/*
 * Runs an ending sequence. The camera rises each frame at moveSpeed until it is held at height 16.
 * From then on the end text is shown, normalCar is hidden, and fowardCar drives off until it is
 * destroyed. After that, an any-key prompt appears, and any key press loads the Title scene.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class CameraMove : MonoBehaviour
{
	Vector3 pos;
	float endCounter = 0;

    private GameObject[] road = new GameObject[50];
    private UnityEngine.AI.NavMeshSurface[] navs = new UnityEngine.AI.NavMeshSurface[100];
    private UnityEngine.AI.NavMeshSurface[] nav = new UnityEngine.AI.NavMeshSurface[100];
    private Track_Generator trackG;

	public float moveSpeed;
	public GameObject endText;
	public GameObject fowardCar;
	public GameObject normalCar;
	public GameObject anyKeyText;
	private bool trueEnd = false;


	// Use this for initialization
	void Start ()
	{
		anyKeyText.SetActive(false);
		fowardCar.SetActive(false);
		endText.SetActive(false);
	}

	// Update is called once per frame
	void Update ()
	{
		endCounter += Time.deltaTime;
		transform.position += new Vector3(0, moveSpeed * Time.deltaTime , 0);
		pos = transform.position;
		if(pos.y > 16f)
		{
			endText.SetActive(true);
			pos.y = 16f;
			normalCar.SetActive(false);
			if(fowardCar != null)
			{
				fowardCar.SetActive(true);
				// fowardCar moves along the camera's forward axis, not its own, at 40 units per
				// second.
				fowardCar.transform.position += transform.forward * 40f* Time.deltaTime;
				if(fowardCar.transform.position.x > 105)
				{
					Destroy(fowardCar);
					// trueEnd is set only once, so the prompt is enabled a single time. It also
					// unlocks the key check below.
					if(!trueEnd)
					{
						trueEnd = true;
						anyKeyText.SetActive(true);
					}
				}
			}
		}

		transform.position = pos;

		if(trueEnd)
		{
			if(Input.anyKeyDown)
			{
				SceneManager.LoadScene("Title");
            }
		}
	}

	void End()
	{
        Application.Quit();
	}
}
