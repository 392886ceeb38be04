/// <summary>
/// Rarity of a car part. Garage stores it as 0 to 3 in this order.
/// </summary>
public enum Rarity
{
    Common,
    Rare,
    Epic,
    Legendary
}
