using UnityEngine;

public class EnemyMaster : MonoBehaviour
{

    int childNumber;

    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
        // Refreshed once per frame; ChildNumber returns the last cached count.
        childNumber = transform.childCount;
    }

    public int ChildNumber()
    {
        return childNumber;
    }
}
