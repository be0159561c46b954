using SQLite;

/// <summary>
/// Static table: buffs 1..10, in the order of Buff_Type_Enum.
/// </summary>
public class StBuff
{
    [PrimaryKey]
    public int id { get; set; }
    public string description { get; set; }
}
