using SQLite;

/// <summary>
/// Player table: the guns the player has.
/// </summary>
public class DyGun
{
    [PrimaryKey]
    public int stgun_id { get; set; }
    /// <summary>
    /// 0..9.
    /// </summary>
    public int level { get; set; }
}
