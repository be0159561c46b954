/// <summary>
/// One row of a rank list from the server; every field is text as the server sends it.
/// </summary>
public class RankData
{
    public string userId { get; set; }
    public string userName { get; set; }
    public string userHead { get; set; }
    public string rankNum { get; set; }
    public string maxWave { get; set; }
    /// <summary>
    /// "id,id,...": the team's role ids; heroLvs gives their levels in the same order.
    /// </summary>
    public string heroIds { get; set; }
    public string heroLvs { get; set; }
}
