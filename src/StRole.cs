using SQLite;

/// <summary>
/// Static table: the four playable roles (1 Kelly, 2 Hanano, 3 Lilith, 4 Nana).
/// </summary>
public class StRole
{
    [PrimaryKey]
    public int id { get; set; }
    /// <summary>
    /// Display name.
    /// </summary>
    public string name { get; set; }
    /// <summary>
    /// Model and sprite name: Kelly, Hanano, Lilith, Nana.
    /// </summary>
    public string enname { get; set; }
    public string skill1 { get; set; }
    public string skill2 { get; set; }
    public string skilldescription1 { get; set; }
    public string skilldescription2 { get; set; }
    /// <summary>
    /// Buff id that the role gives as a support; the four roles differ and none is 2 or 6..10.
    /// </summary>
    public int supportbuff { get; set; }
}
