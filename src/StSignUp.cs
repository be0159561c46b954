using SQLite;

/// <summary>
/// Static table: sign-up days 1..28.
/// </summary>
public class StSignUp
{
    [PrimaryKey]
    public int id { get; set; }
    /// <summary>
    /// 997 coin, 998 diamond, 999 key, else a material id.
    /// </summary>
    public int st_id { get; set; }
    public int num { get; set; }
    public string name { get; set; }
}
