using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 战斗场景管理：游戏状态、当前关卡与角色、背包、敌人与Boss、结算
/// </summary>
public class LevelManager : MonoBehaviour
{
    private static LevelManager _instance = null;

    public static LevelManager Instance
    {
        get { return _instance; }
    }

    /// <summary>
    /// The same object as UIManager.playerInfo.
    /// </summary>
    public PlayerInfo playerInfo;
    public List<EnemyAIData> enemys = new List<EnemyAIData>();
    /// <summary>
    /// The wave in play and the number of waves.
    /// </summary>
    public int currentBoCount;
    public int allBoCount;

    public Game_State_Enum GameState { get; set; }
    public bool CanInput { get; set; }
    public int MCurrentLevel { get; set; }
    public PLAY_MODE_ENUM MPlayMode { get; set; }
    public Difficulty_Type_Enum MDiff { get; set; }
    public Player_Type_Enum MPlayerType { get; set; }
    public WeaponBackpack MWeaponBackpack { get; set; }
    public SelectMapInfo MSelectMap { get; set; }
    public EnemyAIData BossData { get; set; }

    void Awake()
    {
        _instance = this;
        UIManager.IsGame = true;
        if (UIManager.playerInfo == null)
        {
            UIManager.playerInfo = LocalDataService.GetPlayerInfo();
            GameAudioManager.SoundLock = !UIManager.playerInfo.sound;
        }
        playerInfo = UIManager.playerInfo;
        MPlayMode = UIManager.gameData.GameMode;
        MDiff = UIManager.gameData.Difficulty;
        MCurrentLevel = UIManager.gameData.CurrentLevel;
        MPlayerType = (Player_Type_Enum)playerInfo.character1id;
        MWeaponBackpack = new WeaponBackpack();
        MSelectMap = new SelectMapInfo();
        GameState = Game_State_Enum.S_Running;
        CanInput = true;
    }

    /// <summary>
    /// Stops the game's time.
    /// </summary>
    public void PauseGame()
    {
        GameState = Game_State_Enum.S_Pause;
        Time.timeScale = 0;
    }

    public void ResumeGame()
    {
        GameState = Game_State_Enum.S_Running;
        Time.timeScale = 1;
    }

    /// <summary>
    /// Puts that role in play; false when the change is refused.
    /// </summary>
    public bool ChangePeople(Player_Type_Enum playerType)
    {
        throw new NotImplementedException();
    }

    /// <summary>
    /// May drop a weapon at position (called where an enemy dies).
    /// </summary>
    public void TryDropWeapon(Vector3 position)
    {
        throw new NotImplementedException();
    }

    /// <summary>
    /// The player's remaining HP, best combo and play time for the result panel.
    /// </summary>
    public SettleData GetResultData()
    {
        throw new NotImplementedException();
    }
}
