// Stand-in for SimpleHealthBar, the UI bar package behind the HP and experience bars: it keeps the
// fill that UpdateBar sets, for the host to read.
using UnityEngine;

public class SimpleHealthBar : MonoBehaviour
{
    /// <summary>current / max, held to 0..1.</summary>
    public float fill { get; private set; }

    public void UpdateBar(float currentValue, float maxValue)
    {
        fill = maxValue > 0f ? Mathf.Clamp01(currentValue / maxValue) : 0f;
    }
}
