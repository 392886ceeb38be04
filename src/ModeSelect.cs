using UnityEngine;
using UnityEngine.SceneManagement;

public class ModeSelect : MonoBehaviour
{
    public AudioClip buttonSound;
    private AudioSource audioSource;

    private bool buttonOnce;

    // Start is called before the first frame update
    void Start()
    {
        audioSource = GetComponent<AudioSource>();
    }

    // Update is called once per frame
    void Update()
    {
        if (Input.anyKeyDown && !buttonOnce)
        {
            // Never reset, so presses during the wait neither replay the sound nor queue another
            // scene load.
            buttonOnce = true;
            audioSource.PlayOneShot(buttonSound);
            // The string must match the ToCity method name.
            Invoke("ToCity", 2f);
        }
    }

    void ToCity()
    {
        SceneManager.LoadScene("City");
    }
}
