using SQLite;

/// <summary>
/// Static table: materials 1..10.
/// </summary>
public class StMaterial
{
    [PrimaryKey]
    public int id { get; set; }
    public string name { get; set; }
    /// <summary>
    /// "D", "C", "B", "A" or "S".
    /// </summary>
    public string quality { get; set; }
}
