using SQLite;

/// <summary>
/// Player table: the store's goods. Material 1..8, money 9..16, head 17..28.
/// </summary>
public class DyPurchase
{
    [PrimaryKey]
    public int id { get; set; }
    /// <summary>
    /// "material", "money" or "head".
    /// </summary>
    public string type { get; set; }
    /// <summary>
    /// Material id, head id, or for money 0 diamond, 1 coin, 2 stamina.
    /// </summary>
    public int st_id { get; set; }
    public int num { get; set; }
    public int price { get; set; }
    /// <summary>
    /// Purchases left; 0 is sold out or owned.
    /// </summary>
    public int count { get; set; }
}
