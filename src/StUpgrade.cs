/// <summary>
/// Static table: what an upgrade step costs. Guns use the actions "0-0" (compose) to "0-9"; equipment
/// uses "tier-stars" of the step it reaches. A row serves the gun or equipment ids in actionIDs.
/// </summary>
public class StUpgrade
{
    public string action { get; set; }
    /// <summary>
    /// "id,id,...".
    /// </summary>
    public string actionIDs { get; set; }
    /// <summary>
    /// Coins.
    /// </summary>
    public int price { get; set; }
    /// <summary>
    /// Chance of success in percent.
    /// </summary>
    public int rate { get; set; }
    /// <summary>
    /// Diamonds that make the step sure.
    /// </summary>
    public int rate100price { get; set; }
    /// <summary>
    /// Count of material 1 needed; 0 when not needed. material2..material10 likewise.
    /// </summary>
    public int material1 { get; set; }
    public int material2 { get; set; }
    public int material3 { get; set; }
    public int material4 { get; set; }
    public int material5 { get; set; }
    public int material6 { get; set; }
    public int material7 { get; set; }
    public int material8 { get; set; }
    public int material9 { get; set; }
    public int material10 { get; set; }
}
