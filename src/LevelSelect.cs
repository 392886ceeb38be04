using UnityEngine;

/// <summary>
/// The level select screen's choice, read by GameManager when a race loads. It starts at the first
/// race's first sub-stage.
/// </summary>
public class LevelSelect : MonoBehaviour
{
    public static int stageNumber = 1;      //レース番号
    public static int stageSubNumber = 1;   //サブステージ番号（1から）
    public static int currentStageInfo = 1; //コースの種類
}
