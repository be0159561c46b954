using SQLite;

/// <summary>
/// Static table: enemies 1..4 and bosses 5..8.
/// </summary>
public class StEnemy
{
    [PrimaryKey]
    public int id { get; set; }
    public string name { get; set; }
    public float atkratio { get; set; }
    public float defratio { get; set; }
    public float hpratio { get; set; }
    /// <summary>
    /// "x,y,z" of the model on the map panel.
    /// </summary>
    public string pos { get; set; }
    /// <summary>
    /// "x,y,z" of the model on the map panel.
    /// </summary>
    public string scale { get; set; }
}
