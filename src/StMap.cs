using SQLite;

/// <summary>
/// Static table: stages 1..100, ten to a chapter; endless floors use them too.
/// </summary>
public class StMap
{
    [PrimaryKey]
    public int id { get; set; }
    /// <summary>
    /// Enemy id of the boss.
    /// </summary>
    public int boss { get; set; }
    public int wave { get; set; }
    public int coin { get; set; }
    public int exp { get; set; }
    /// <summary>
    /// Star 1: HP left above this percent.
    /// </summary>
    public int star1 { get; set; }
    /// <summary>
    /// Star 2: time under these seconds.
    /// </summary>
    public int star2 { get; set; }
    /// <summary>
    /// Star 3: combo above this.
    /// </summary>
    public int star3 { get; set; }
    /// <summary>
    /// "materialId-num", or "null" for a random common material. drop2..drop4 likewise.
    /// </summary>
    public string drop1 { get; set; }
    public string drop2 { get; set; }
    public string drop3 { get; set; }
    public string drop4 { get; set; }
    /// <summary>
    /// "id,id,..." of the stage's enemies.
    /// </summary>
    public string enemyIDs { get; set; }
    /// <summary>
    /// "id,id,..." of the endless floor's enemies.
    /// </summary>
    public string endlessEnemyIDs { get; set; }
}
