using SQLite;

/// <summary>
/// Static table: the endless drops of one difficulty.
/// </summary>
public class StEndless
{
    /// <summary>
    /// "normal", "hard" or "nightmare".
    /// </summary>
    [PrimaryKey]
    public string difficult { get; set; }
    /// <summary>
    /// Material id. drop2..drop4 likewise.
    /// </summary>
    public int drop1 { get; set; }
    public int drop2 { get; set; }
    public int drop3 { get; set; }
    public int drop4 { get; set; }
    /// <summary>
    /// "a,b": percent a * floorsCleared + b (b an integer). drop2rate..drop4rate likewise.
    /// </summary>
    public string drop1rate { get; set; }
    public string drop2rate { get; set; }
    public string drop3rate { get; set; }
    public string drop4rate { get; set; }
    /// <summary>
    /// "a,b": count a * floorsCleared + b (b an integer). drop2num..drop4num likewise.
    /// </summary>
    public string drop1num { get; set; }
    public string drop2num { get; set; }
    public string drop3num { get; set; }
    public string drop4num { get; set; }
}
