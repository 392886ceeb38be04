using UnityEngine.SceneManagement;
using UnityEngine;

/// <summary>
/// Scene and URL actions for UI buttons. Loading a scene first turns off the PauseMenu found among
/// this object's children in Awake.
/// </summary>
public class SceneAndURLLoader : MonoBehaviour
{

    PauseMenu m_PauseMenu;

    void Awake()
    {
        m_PauseMenu = GetComponentInChildren<PauseMenu>();
    }

    public void SceneLoad(string sceneName)
    {
        m_PauseMenu.MenuOff();
        SceneManager.LoadScene(sceneName);
    }

    public void LoadURL(string url)
    {
        Application.OpenURL(url);
    }
}
