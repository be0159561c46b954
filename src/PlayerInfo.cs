using SQLite;

/// <summary>
/// The player's saved state: one row.
/// </summary>
public class PlayerInfo
{
    /// <summary>
    /// Made on the first open of the database.
    /// </summary>
    [PrimaryKey]
    public string userid { get; set; }
    /// <summary>
    /// Empty until the player confirms the login panel.
    /// </summary>
    public string teamname { get; set; }
    public int head { get; set; }
    /// <summary>
    /// "1,3,...": the heads the player may pick.
    /// </summary>
    public string availableHeads { get; set; }
    /// <summary>
    /// Lead role id. character2id..character4id are the support slots: -1 locked, 0 empty, else a role id.
    /// </summary>
    public int character1id { get; set; }
    public int character2id { get; set; }
    public int character3id { get; set; }
    public int character4id { get; set; }
    public int coin { get; set; }
    public int diamond { get; set; }
    /// <summary>
    /// Stamina; a run costs 9.
    /// </summary>
    public int sp { get; set; }
    public int key { get; set; }
    public bool vip { get; set; }
    /// <summary>
    /// The gift pack was claimed.
    /// </summary>
    public bool gift { get; set; }
    public int recharge { get; set; }
    /// <summary>
    /// Tutorial step, from 0.
    /// </summary>
    public int guidestep { get; set; }
    public bool music { get; set; }
    public bool sound { get; set; }
    /// <summary>
    /// Endless floor reached; a run starts from 1.
    /// </summary>
    public int bestNormalFloor { get; set; }
    public int bestHardFloor { get; set; }
    public int bestNightmareFloor { get; set; }
    public int lastNormalFloor { get; set; }
    public int lastHardFloor { get; set; }
    public int lastNightmareFloor { get; set; }
    /// <summary>
    /// Last rank number seen; 0 before any.
    /// </summary>
    public int fightPointRank { get; set; }
    public int endlessRank { get; set; }
    public int totalFightPoint { get; set; }
    public int missionPoint { get; set; }
    public bool isRefreshMission { get; set; }
    public bool isMission1RewardGained { get; set; }
    public bool isMission2RewardGained { get; set; }
    public bool isMission3RewardGained { get; set; }
    public bool isMission4RewardGained { get; set; }
    public bool isRecharge1RewardGained { get; set; }
    public bool isRecharge2RewardGained { get; set; }
    public bool isRecharge3RewardGained { get; set; }
    public bool isRecharge4RewardGained { get; set; }
    public bool isRecharge5RewardGained { get; set; }
    public bool isRecharge6RewardGained { get; set; }
    public bool isSignUped { get; set; }
    /// <summary>
    /// Days claimed in the 28-day cycle.
    /// </summary>
    public int signUpDay { get; set; }
    /// <summary>
    /// Day of the month of the last claim.
    /// </summary>
    public int lastSignUpDay { get; set; }
    /// <summary>
    /// DateTime as text.
    /// </summary>
    public string lastRestoreSpTime { get; set; }
    /// <summary>
    /// Bought buffs 7..10, for the next run.
    /// </summary>
    public bool buff7 { get; set; }
    public bool buff8 { get; set; }
    public bool buff9 { get; set; }
    public bool buff10 { get; set; }
}
