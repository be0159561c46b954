using SQLite;

/// <summary>
/// Player table: one row a role, id = st_id = 1..4.
/// </summary>
public class DyRole
{
    [PrimaryKey]
    public int id { get; set; }
    public int st_id { get; set; }
    public bool unlock { get; set; }
    public int level { get; set; }
    public int exp { get; set; }
    public int hp { get; set; }
    public int atk { get; set; }
    public int def { get; set; }
    /// <summary>
    /// Percent.
    /// </summary>
    public int cri { get; set; }
    /// <summary>
    /// Percent.
    /// </summary>
    public int hit { get; set; }
    /// <summary>
    /// Percent.
    /// </summary>
    public int evd { get; set; }
    public int fightpoint { get; set; }
    /// <summary>
    /// Equipped gun.
    /// </summary>
    public int gun_id { get; set; }
    /// <summary>
    /// "null" or "equipmentId-stars". equip2..equip4 likewise.
    /// </summary>
    public string equip1 { get; set; }
    public string equip2 { get; set; }
    public string equip3 { get; set; }
    public string equip4 { get; set; }
    /// <summary>
    /// Saved free exp.
    /// </summary>
    public int freeGainExp { get; set; }
    /// <summary>
    /// Paid claims of the free exp.
    /// </summary>
    public int gainExpTime { get; set; }
    /// <summary>
    /// Seconds counted toward the next free exp.
    /// </summary>
    public int lastGainExpCount { get; set; }
    /// <summary>
    /// DateTime as text.
    /// </summary>
    public string lastGainExpTime { get; set; }
}
