using SQLite;

/// <summary>
/// Player table: the materials the player has.
/// </summary>
public class DyMaterial
{
    [PrimaryKey]
    public int st_id { get; set; }
    public int num { get; set; }
}
