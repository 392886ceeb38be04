// Stand-in for HurtHUD, the shooting-stage package's damage-direction HUD: it keeps what Setup
// hands it; nothing is drawn.
using UnityEngine;

public class HurtHUD : MonoBehaviour
{
    public Transform canvas;
    public GameObject hurtPrefab;
    public float decayFactor;
    public Transform player;

    public void Setup(Transform canvas, GameObject hurtPrefab, float decayFactor, Transform player)
    {
        this.canvas = canvas;
        this.hurtPrefab = hurtPrefab;
        this.decayFactor = decayFactor;
        this.player = player;
    }
}
