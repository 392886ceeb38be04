using UnityEngine;

public class BulletMove : MonoBehaviour
{
    public float moveSpeed;

    // Use this for initialization
    void Start()
    {
        // Lives 2.5 s at most; any trigger contact removes it sooner, whatever it hits.
        Destroy(this.gameObject, 2.5f); // 一定時間で弾を破棄
    }

    // Update is called once per frame
    void Update()
    {
        transform.position += transform.forward * moveSpeed * Time.deltaTime;
    }

    // 当たり判定
    void OnTriggerEnter(Collider other)
    {
        Destroy(this.gameObject);
    }

}
