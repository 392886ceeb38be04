/*
 * Restores Time.timeScale to 1, so each frame's deltaTime equals its full dt again.
 */
using UnityEngine;

public class PauseMenu : MonoBehaviour
{
    //メニューを閉じてゲーム時間を戻す
    public void MenuOff()
    {
        Time.timeScale = 1f;
    }
}
