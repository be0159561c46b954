using SQLite;

/// <summary>
/// Player table: the stages reached; a row with 0 stars is reached but not cleared.
/// </summary>
public class DyMap
{
    [PrimaryKey]
    public int id { get; set; }
    public int star { get; set; }
}
