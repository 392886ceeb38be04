/*
 * Shows a 0 to 1 value as a rounded percentage. For example, 0.456 becomes Mathf.Round(45.6),
 * giving "46%".
 */
using UnityEngine;
using UnityEngine.UI;

public class SliderValuePass : MonoBehaviour
{
    Text progress;

    void Start()
    {
        progress = GetComponent<Text>();
    }

    public void UpdateProgress(float content)
    {
        progress.text = (Mathf.Round(content * 100)).ToString() + "%";
    }

}
