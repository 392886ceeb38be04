using UnityEngine;

/// <summary>
/// The title screen's choice, read by GameManager: 0 new game, 1 continue.
/// </summary>
public class Title1 : MonoBehaviour
{
    public static int modeSelect = 0;
}
