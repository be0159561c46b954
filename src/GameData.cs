using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 进入战斗场景的数据：模式、难度、关卡（或无尽层数）、Boss、波数、敌人列表与增益
/// </summary>
public class GameData
{
    public PLAY_MODE_ENUM GameMode { get; set; }
    public Difficulty_Type_Enum Difficulty { get; set; }
    public int CurrentLevel { get; set; }
    public int BossId { get; set; }
    public int Wave { get; set; }
    public string[] EnemyList { get; set; }
    /// <summary>
    /// Buff id to its value, as chosen on the configure panel.
    /// </summary>
    public Dictionary<int, float> Buffs { get; set; }

    public GameData()
    {
        Buffs = new Dictionary<int, float>();
    }
}
