/*
 * Creates a copy of the menuUI prefab when the component awakes, once for each instance of this
 * component.
 */
using UnityEngine;
public class MenuSceneLoader : MonoBehaviour
{
      

    public GameObject menuUI;
    private GameObject m_Go; // Instantiateで出す用

    private void Awake()
    {
        // すでにMenuUIが入っていない場合は、Instantiateしてnew
        if (m_Go == null)
        {
            m_Go = Instantiate(menuUI);
        }
    }
}
