using SQLite;

/// <summary>
/// Static table: the daily missions the server picks from.
/// </summary>
public class StMission
{
    [PrimaryKey]
    public int id { get; set; }
    public string content { get; set; }
    /// <summary>
    /// Count that completes the mission.
    /// </summary>
    public int num { get; set; }
    public int point { get; set; }
}
