using SQLite;

/// <summary>
/// Static table: equipment 1..80. Slot n (1..4) holds ids 20(n-1)+1..20n; inside a slot Hanano has
/// the first five ids, Lilith the next five, then Kelly, then Nana; id % 5 (0 read as 5) is the tier.
/// </summary>
public class StEquipment
{
    [PrimaryKey]
    public int id { get; set; }
    public string name { get; set; }
    /// <summary>
    /// "D" at tier 1 up to "S" at tier 5.
    /// </summary>
    public string quality { get; set; }
    /// <summary>
    /// "a,b,c": the value at s stars is a + b * s^c.
    /// </summary>
    public string property { get; set; }
    /// <summary>
    /// "atk", "def", "hp" or "evd".
    /// </summary>
    public string propertyType { get; set; }
}
