using UnityEngine;

/// <summary>
/// The shooting stage's manager. SimplePlayerHealth finds it on the object named "GameManager"
/// and calls GCountPlus when the player dies.
/// </summary>
public class GameManager4 : MonoBehaviour
{
    public int gCount;     //プレイヤーが倒れた回数

    public void GCountPlus()
    {
        gCount += 1;
    }
}
