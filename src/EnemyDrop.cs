/*
 * Defines car parts with random percentage bonuses, plus inspector weight entries for part types
 * and rarities. EnemyDrop builds a catalogue in Awake with one CarParts for each PartType and
 * Rarity pair. DropLoot first splits a single random roll into potion, ammo or part. For a part,
 * GetRandomPart draws a type and a rarity by cumulative weights and then picks the matching
 * catalogue entry.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class CarParts
{
    public string partName;    // パーツ名（自動生成される）
    public PartType type;              // パーツ種別
    public Rarity rarity;              // レア度

    public float torqueBonusPercent;   // パーセンテージで管理（0.05 = +5%）
    public float brakeBonusPercent;
    public float rpmBonusPercent;
    public float speedBonusPercent;

    // 希少度ごとのボーナス変化幅（％換算）
    private (float min, float max) GetBonusRangeByRarity(Rarity rarity)
    {
        // An unlisted rarity gets (0, 0), so RollBonus then leaves every stat at zero.
        return rarity switch
        {
            Rarity.Common    => (0.01f, 0.03f),
            Rarity.Rare      => (0.03f, 0.05f),
            Rarity.Epic      => (0.05f, 0.08f),
            Rarity.Legendary => (0.08f, 0.12f),
            _                => (0f, 0f)
        };
    }

    // ボーナスをランダムで決定（種類と幅による）
    public void RollBonus()
    {
        // ボーナスの種類をランダムで1つ選ぶ
        int type = Random.Range(0, 4); // 0〜3 の整数

        // 希少度に応じたボーナス値を取得
        var (min, max) = GetBonusRangeByRarity(this.rarity);
        // The float Random.Range includes both ends. A Rare part gets 0.03 to 0.05, so 0.04 means
        // +4%.
        float bonusValue = Random.Range(min, max);

        // いったん初期値0で全部リセット
        torqueBonusPercent = 0f;
        brakeBonusPercent = 0f;
        rpmBonusPercent = 0f;
        speedBonusPercent = 0f;

        // 選ばれたボーナスだけ値をセット
        switch (type)
        {
            // All four fields were just zeroed, so at most one stat ends up nonzero. That is the
            // one GetBonusValue will find.
            case 0:
                torqueBonusPercent = bonusValue;
                break;
            case 1:
                brakeBonusPercent = bonusValue;
                break;
            case 2:
                rpmBonusPercent = bonusValue;
                break;
            case 3:
                speedBonusPercent = bonusValue;
                break;
        }
    }
    public void DetermineRarityFromBonus()
    {
        // The roll doubles as the bonus, so larger bonuses give higher rarity. For example, 0.045
        // gives Rare and 0.095 gives Legendary.
        float roll = Random.Range(0.01f, 0.1f); // 0.01～0.1の間でランダム

        if (roll < 0.03f)
            rarity = Rarity.Common;
        else if (roll < 0.06f)
            rarity = Rarity.Rare;
        else if (roll < 0.09f)
            rarity = Rarity.Epic;
        else
            rarity = Rarity.Legendary;

        AssignBonusToStat(roll);  //    weightに応じてbonus設定
        // ボーナス％からレア度を決定（適当に調整OK）
        Debug.Log(roll);
    }
    /// <summary>
    /// Picks one of the four stats uniformly (0 to 3) and writes only that one. The others keep
    /// their earlier values.
    /// </summary>
    private void AssignBonusToStat(float bonusValue)
    {
        int type = Random.Range(0, 4);
        switch (type)
        {
            case 0: this.torqueBonusPercent = bonusValue; break;
            case 1: this.brakeBonusPercent = bonusValue; break;
            case 2: this.rpmBonusPercent = bonusValue; break;
            case 3: this.speedBonusPercent = bonusValue; break;
        }
    }
    // GetBonusValueを拡張：torqueBonusだけでなく、あらゆるパーツタイプのボーナスに対応
    public float GetBonusValue()
    {
        // Returns the first positive bonus in the order torque, brake, rpm, speed. For example,
        // with torque 0 and brake 0.04 it returns 0.04. If all are zero it returns 0.
        if (torqueBonusPercent > 0f) return torqueBonusPercent;
        if (brakeBonusPercent > 0f) return brakeBonusPercent;
        if (rpmBonusPercent > 0f) return rpmBonusPercent;
        if (speedBonusPercent > 0f) return speedBonusPercent;
        return 0f;
    }
}

[System.Serializable]
public class PartDropRate
{
    public Rarity rarity;                  // レア度（コモン、レア、エピック）
    /// <summary>
    /// GetRandomPart adds these weights up in list order, so their sum and order shape the draw.
    /// </summary>
    [Range(0f, 1f)] public float dropChance; // ドロップ率（0～1）
}
[System.Serializable]
public class PartTypeDropRate  // PartTypeDropRateクラス（インスペクター用）
{
    public PartType type;
    [Range(0f, 1f)] public float dropChance;
}

// 敵が倒されたときにアイテムをドロップさせるスクリプト
public class EnemyDrop : MonoBehaviour
{
    /// <summary>
    /// Filled in Awake. It is searched by type and rarity on every part drop.
    /// </summary>
    private List<CarParts> possibleParts = new List<CarParts>();

    [Header("ポーション / 弾薬のドロップ率")]
    [Range(0f, 1f)] public float potionRate = 0.4f;
    [Range(0f, 1f)] public float ammoRate = 0.4f;

    [Header("レア度ごとのドロップ率")]
    public List<PartDropRate> rarityRates;

    [Header("パーツ種類ごとのドロップ率")]
    public List<PartTypeDropRate> typeRates;

    /// <summary>
    /// Creates one entry per PartType and Rarity pair, named after the type, with all bonuses left
    /// at zero.
    /// </summary>
    private void Awake()
    {
        // 全パーツのパターンを最初に准備する
        foreach (PartType type in System.Enum.GetValues(typeof(PartType)))
        {
            foreach (Rarity rarity in System.Enum.GetValues(typeof(Rarity)))
            {
                CarParts part = new CarParts();
                part.partName = type.ToString(); // Enum値の名前をそのまま名前にする
                part.type = type;
                part.rarity = rarity;
                possibleParts.Add(part);
            }
        }
    }

    // DropResult型：どの結果になったかを返すデータ
    public class DropResult
    {
        public DropResultType resultType; // 結果のタイプ（ポーション、弾薬、パーツ、なし）
        public CarParts droppedPart;      // パーツがドロップした場合、その中身を保持
    }

    // ドロップ結果の種類を区別するEnum
    public enum DropResultType
    {
        None,
        Potion,
        Ammo,
        CarPart
    }

    // 敵が倒れたときに呼び出され、ドロップ判定を実行するメソッド
    public DropResult DropLoot()
    {
        // One roll chooses the outcome. With the defaults 0.4 and 0.4, a roll of 0.25 gives
        // Potion, 0.6 gives Ammo and 0.9 tries for a part. If potionRate plus ammoRate is 1 or
        // more, parts can only come from a roll above that sum, which cannot happen.
        float roll = Random.value; // 0.0～1.0のランダムな値を生成
        DropResult result = new DropResult();

        // ポーションドロップ判定
        if (roll < potionRate)
        {
            result.resultType = DropResultType.Potion;
        }
        // 弾薬ドロップ判定
        else if (roll < potionRate + ammoRate)
        {
            result.resultType = DropResultType.Ammo;
        }
        else
        {
            CarParts droppedPart = GetRandomPart();
            if (droppedPart != null)
            {
                result.resultType = DropResultType.CarPart;
                result.droppedPart = droppedPart;
            }
            else
            {
                result.resultType = DropResultType.None;
            }
        }

        return result;
    }

    // ドロップする車パーツをランダムで選出するメソッド
    // ・PartTypeとRarityに基づいて重み付き抽選を行う
    private CarParts GetRandomPart()
    {
        // PartType を決める
        float typeRoll = Random.value;
        float typeCumulative = 0f;
        // EngineBlock is the fallback when the list is empty or the roll exceeds the total weight.
        // For example, with weights 0.5, 0.3, 0.2 and roll 0.65, the running sum reaches 0.8 at
        // the second entry.
        PartType selectedType = PartType.EngineBlock;
        for (int i = 0; i < typeRates.Count; i++)
        {
            typeCumulative += typeRates[i].dropChance;
            if (typeRoll <= typeCumulative)
            {
                selectedType = typeRates[i].type;
                break;
            }
        }

        // Rarity を決める
        float rarityRoll = Random.value;
        float rarityCumulative = 0f;
        // Same cumulative draw for rarity, with Common as the fallback when no entry is reached.
        Rarity selectedRarity = Rarity.Common;
        for (int i = 0; i < rarityRates.Count; i++)
        {
            rarityCumulative += rarityRates[i].dropChance;
            if (rarityRoll <= rarityCumulative)
            {
                selectedRarity = rarityRates[i].rarity;
                break;
            }
        }

        // 条件に合うパーツのみを抽出
        List<CarParts> matchingParts = new List<CarParts>();
        for (int i = 0; i < possibleParts.Count; i++)
        {
            CarParts part = possibleParts[i];
            if (part.type == selectedType && part.rarity == selectedRarity)
        {
            matchingParts.Add(part);
        }
        }

        // No match gives null, which DropLoot reports as DropResultType.None.
        if (matchingParts.Count == 0)
            return null;

        // The catalogue object itself is returned, so every drop of the same type and rarity
        // shares one instance.
        int index = Random.Range(0, matchingParts.Count);
        return matchingParts[index];
    }
}
