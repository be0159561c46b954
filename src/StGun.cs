using SQLite;

/// <summary>
/// Static table: guns 1..32, eight a role (Lilith 1-8, Hanano 9-16, Nana 17-24, Kelly 25-32).
/// </summary>
public class StGun
{
    [PrimaryKey]
    public int id { get; set; }
    public string name { get; set; }
    /// <summary>
    /// "C", "B", "A" or "S".
    /// </summary>
    public string quality { get; set; }
    public int roleId { get; set; }
    /// <summary>
    /// "a,b,c": the value at a level is a + b * level^c.
    /// </summary>
    public string atk { get; set; }
    /// <summary>
    /// "a,b,c" as atk, a fraction (0.8 is 80%).
    /// </summary>
    public string hit { get; set; }
    /// <summary>
    /// "a,b,c" as atk, a fraction.
    /// </summary>
    public string cri { get; set; }
    /// <summary>
    /// Shots a second, shown as it is.
    /// </summary>
    public float atkspeed { get; set; }
}
