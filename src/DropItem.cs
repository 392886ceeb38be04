using UnityEngine;

public class DropItem : MonoBehaviour
{
    int itemNumber;
    float itemMG;   // 倍率
    int itemRare;

    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {

    }

    // アイテムの状態をセット
    public void Number(int num, float mg, int rare)
    {
        // Values are stored as given, with no range checks; getters return zero until this is
        // called.
        itemNumber = num;
        itemMG = mg;
        itemRare = rare;
    }
    // 以下は結果を返すメソッド
    public int ItemNumber()
    {
        return itemNumber;
    }

    public float ItemMG()
    {
        return itemMG;
    }
    public int ItenRare()
    {
        return itemRare;
    }
}
