/*
 * Moves a bullet each frame along the direction given to SetDirection, at moveSpeed units per
 * second, and keeps it at the rotation passed in with it.
 */
using UnityEngine;

public class BulletController : MonoBehaviour
{
    public float moveSpeed;
    private Vector3 moveDirection;
    private Quaternion bulletRotate;

    public void SetDirection(Quaternion rotation, Vector3 direction)
    {
        bulletRotate = rotation;
        moveDirection = direction;
    }

    // Update is called once per frame
    void Update()
    {
        // 方向と移動速度から移動を行う
        transform.rotation = bulletRotate;
        transform.position += moveDirection * moveSpeed * Time.deltaTime;
    }
}
