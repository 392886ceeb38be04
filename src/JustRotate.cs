/*
 * Spins the object about its local z axis at 15 degrees per second.
 */
using UnityEngine;
public class JustRotate : MonoBehaviour
{
    void Update()
    {
        transform.Rotate(15 * Vector3.forward * Time.deltaTime);
    }
}
