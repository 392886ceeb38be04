using UnityEngine;

public class BGM : MonoBehaviour
{
    public AudioClip[] bgm;
    AudioSource audioSource;
    // Use this for initialization
    void Start()
    {
        // The integer Range excludes the max, so any index is valid, but at least one clip is
        // required.
        int num = Random.Range(0, bgm.Length);
        audioSource = GetComponent<AudioSource>();
        audioSource.clip = bgm[num];
        audioSource.Play();
    }

    // Update is called once per frame
    void Update()
    {
    }
}
