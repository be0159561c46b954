using SQLite;

/// <summary>
/// Player table: mission slots 1..8; st_id 0 is an empty slot.
/// </summary>
public class DyMission
{
    [PrimaryKey]
    public int id { get; set; }
    public int st_id { get; set; }
    /// <summary>
    /// Progress.
    /// </summary>
    public int num { get; set; }
    public bool isGained { get; set; }
}
