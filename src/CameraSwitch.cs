/*
 * Cycles through a set of objects so that only one is active at a time. A text label shows the
 * name of the current one.
 */
using UnityEngine;
using UnityEngine.UI;
public class CameraSwitch : MonoBehaviour
{
    public GameObject[] objects;        // 見えなくするオブジェクト達
    public Text text;                   // テキスト
    int m_CurrentActiveObject;          // 今見えているオブジェクトの番号（上は配列

    void OnEnable()
    {
        text.text = objects[m_CurrentActiveObject].name;
    }

    public void NextCamera()
    {
        // Wraps back to the first object. For example, with 3 objects and current index 2, the
        // next index is 0.
        int nextActiveObject = m_CurrentActiveObject + 1 >= objects.Length ? 0 : m_CurrentActiveObject + 1;

        for (int i = 0; i < objects.Length; i++)
        {
            objects[i].SetActive(i == nextActiveObject);
        }

        m_CurrentActiveObject = nextActiveObject;
        text.text = objects[m_CurrentActiveObject].name;
    }
}
