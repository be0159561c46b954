using SQLite;

/// <summary>
/// Static table: names 1..919 for the random team name.
/// </summary>
public class StNameBase
{
    [PrimaryKey]
    public int id { get; set; }
    public string firstname { get; set; }
    public string lastname { get; set; }
}
