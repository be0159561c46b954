using System.Collections;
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

    /// <summary>
    /// 出战的角色；本波敌人是否已全部生成；地上的背包枪；连击与开始时间
    /// </summary>
    private Dictionary<Player_Type_Enum, PlayerController> players = new Dictionary<Player_Type_Enum, PlayerController>();
    private bool waveSpawned;
    private List<GameObject> drops = new List<GameObject>();
    private int combo;
    private int comboMax;
    private float lastHitTime;
    private float startTime;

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
    /// Places the map, the buffs and the team (the lead at the start point, the others on the
    /// bench), opens the HUD and starts the first wave.
    /// </summary>
    void Start()
    {
        PlayerControllerBase.isShowByUI = false;
        Transform map = Instantiate(Resources.Load<GameObject>("Prefabs/Map/Map")).transform;
        MSelectMap.StartPoint = map.Find("StartPoint").position;
        MSelectMap.EnemyPoints = new Vector3[] { map.Find("EnemyLeft").position, map.Find("EnemyRight").position };
        foreach (KeyValuePair<int, float> buff in UIManager.gameData.Buffs)
        {
            MWeaponBackpack[(Buff_Type_Enum)(buff.Key - 1)] = buff.Value;
        }
        foreach (int id in new int[] { playerInfo.character1id, playerInfo.character2id, playerInfo.character3id, playerInfo.character4id })
        {
            if (id > 0)
            {
                string enname = LocalDataService.GetStRoleById(id).enname;
                GameObject go = Instantiate(Resources.Load<GameObject>("Prefabs/" + enname + "/" + enname), MSelectMap.StartPoint, Quaternion.identity);
                go.name = enname;
                PlayerController player = go.GetComponent<PlayerController>();
                players[(Player_Type_Enum)id] = player;
                player.InitBattle(LocalDataService.GetDyRoleByStId(id), MWeaponBackpack);
                go.SetActive(id == playerInfo.character1id);
            }
        }
        PlayerControllerBase.curPlayer = players[MPlayerType];
        MainGameUIManager.OpenMainGamePanel(GameObject.Find("UI Root"));
        MainGameUIManager.Instance.UpdateLevelLabel(MCurrentLevel, MPlayMode);
        MainGameUIManager.Instance.ShowBuffIcon();
        allBoCount = UIManager.gameData.Wave;
        startTime = Time.time;
        StartCoroutine(NextWave());
    }

    /// <summary>
    /// Picks up a dropped weapon the hero reaches; when the wave's enemies are all dead, the next
    /// wave starts, or the stage is won, or (endless) the next floor begins.
    /// </summary>
    void Update()
    {
        if (GameState != Game_State_Enum.S_Running)
        {
            return;
        }
        foreach (GameObject drop in drops.ToArray())
        {
            if (drop == null)
            {
                drops.Remove(drop);
            }
            else if (Mathf.Abs(drop.transform.position.x - PlayerControllerBase.curPlayer.transform.position.x) < 1)
            {
                drops.Remove(drop);
                Destroy(drop);
                PickUpWeapon();
            }
        }
        if (waveSpawned && enemys.Count == 0)
        {
            waveSpawned = false;
            if (currentBoCount < allBoCount)
            {
                StartCoroutine(NextWave());
            }
            else if (MPlayMode == PLAY_MODE_ENUM.play_mode_customs)
            {
                EndGame(Game_State_Enum.S_Win);
            }
            else
            {
                MCurrentLevel++;
                currentBoCount = 0;
                MainGameUIManager.Instance.UpdateLevelLabel(MCurrentLevel, MPlayMode);
                StartCoroutine(NextWave());
            }
        }
    }

    /// <summary>
    /// The round banner, then the wave's enemies (one more than the wave's number, from the
    /// enemy list) and, on a stage's last wave, the boss. Tutorial step 24 (switching heroes)
    /// opens on the second wave of stage 2.
    /// </summary>
    private IEnumerator NextWave()
    {
        currentBoCount++;
        MainGameUIManager.Instance.ShowRoundInfo();
        if (playerInfo.guidestep == 23 && MPlayMode == PLAY_MODE_ENUM.play_mode_customs && MCurrentLevel == 2 && currentBoCount == 2)
        {
            MainGameUIManager.Instance.ShowGuideStep24();
        }
        yield return new WaitForSeconds(1f);
        string[] list = UIManager.gameData.EnemyList;
        for (int i = 0; i <= currentBoCount; i++)
        {
            SpawnEnemy(int.Parse(list[Random.Range(0, list.Length)]), false);
        }
        if (MPlayMode == PLAY_MODE_ENUM.play_mode_customs && currentBoCount == allBoCount)
        {
            SpawnEnemy(UIManager.gameData.BossId, true);
        }
        waveSpawned = true;
    }

    /// <summary>
    /// An enemy at one of the map's enemy points, named by its id, with MapUIManager's stats of
    /// the stage or floor (a boss's times 1.5, 1.3 and 1.8) times the difficulty (1, 2, 4), and
    /// its HP less the enemy HP buff.
    /// </summary>
    private void SpawnEnemy(int id, bool boss)
    {
        StEnemy stEnemy = LocalDataService.GetStEnemyById(id);
        Vector3 position = MSelectMap.EnemyPoints[Random.Range(0, MSelectMap.EnemyPoints.Length)] + new Vector3(Random.Range(-1f, 1f), 0, 0);
        GameObject go = Instantiate(Resources.Load<GameObject>("Prefabs/Enemy/" + id), position, Quaternion.identity);
        go.name = id.ToString();
        EnemyAIData data = go.GetComponent<EnemyAIData>();
        float times = MDiff == Difficulty_Type_Enum.E_Normal ? 1 : (MDiff == Difficulty_Type_Enum.E_Hard ? 2 : 4);
        float level = Mathf.Pow(MCurrentLevel, 2);
        data.DataAttack = (int)((20f + 0.5f * level) * stEnemy.atkratio * (boss ? 1.5f : 1f) * times);
        data.DataDefense = (int)((40f + 0.1f * level) * stEnemy.defratio * (boss ? 1.3f : 1f) * times);
        data.DataMaxHp = data.DataHp = (int)((80f + 5f * level) * stEnemy.hpratio * (boss ? 1.8f : 1f) * times * (1 - MWeaponBackpack[Buff_Type_Enum.E_DecreaseHp] / 100));
        enemys.Add(data);
        if (boss)
        {
            BossData = data;
            MainGameUIManager.Instance.ChangeBossName(stEnemy.name);
            MainGameUIManager.Instance.SwitchBossHp(true);
            MainGameUIManager.Instance.UpdateBossHp();
        }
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
    /// Puts that role in play in the lead's place; false when it is not in the team, is down or
    /// already leads.
    /// </summary>
    public bool ChangePeople(Player_Type_Enum playerType)
    {
        PlayerController next;
        if (!players.TryGetValue(playerType, out next) || next.DataHp <= 0 || next == PlayerControllerBase.curPlayer)
        {
            return false;
        }
        next.transform.position = PlayerControllerBase.curPlayer.transform.position;
        PlayerControllerBase.curPlayer.gameObject.SetActive(false);
        next.gameObject.SetActive(true);
        PlayerControllerBase.curPlayer = next;
        MPlayerType = playerType;
        GameAudioManager.PlayBGM("ui_changerole");
        return true;
    }

    /// <summary>
    /// The lead is down: the first living bench hero comes in, else the run is over.
    /// </summary>
    public void PlayerDown()
    {
        foreach (int id in new int[] { playerInfo.character2id, playerInfo.character3id, playerInfo.character4id })
        {
            if (id > 0 && players[(Player_Type_Enum)id].DataHp > 0)
            {
                MainGameUIManager.Instance.ChangePeople((Player_Type_Enum)id);
                return;
            }
        }
        EndGame(Game_State_Enum.S_Over);
    }

    /// <summary>
    /// May drop a weapon at position (called where an enemy dies): the lead's pack weapon (the
    /// role's 7th gun), one time in three, while the player does not own it and the pack is empty.
    /// </summary>
    public void TryDropWeapon(Vector3 position)
    {
        int gunId = LocalDataService.GetStGunsByRoleId((int)MPlayerType)[6].id;
        if (MWeaponBackpack.GetPackWeaponId(MPlayerType).NeedCheck || LocalDataService.GetDyGunByStId(gunId) != null || Random.Range(0, 3) != 0)
        {
            return;
        }
        GameObject drop = Instantiate(Resources.Load<GameObject>("Prefabs/Weapons/Weapon" + gunId), position, Quaternion.identity);
        drop.name = "drop";
        drops.Add(drop);
        Destroy(drop, 10f);
    }

    /// <summary>
    /// The lead's pack weapon goes in the pack: 10 s to take it in hand, then 15 s of use.
    /// </summary>
    private void PickUpWeapon()
    {
        WeaponData pack = MWeaponBackpack.GetPackWeaponId(MPlayerType);
        if (pack.NeedCheck)
        {
            return;
        }
        pack.WeaponId = LocalDataService.GetStGunsByRoleId((int)MPlayerType)[6].id - 1;
        pack.NeedCheck = true;
        pack.NowWhere = 0;
        pack.PackTime = 15;
        pack.UseTime = 10;
        MainGameUIManager.Instance.ChangeWeaponIcon(MPlayerType);
    }

    /// <summary>
    /// A hit within 2 s of the last one adds to the combo, else it starts again.
    /// </summary>
    public void AddCombo()
    {
        combo = Time.time - lastHitTime <= 2f ? combo + 1 : 1;
        lastHitTime = Time.time;
        comboMax = Mathf.Max(comboMax, combo);
    }

    /// <summary>
    /// Ends the run and opens the results panel.
    /// </summary>
    private void EndGame(Game_State_Enum state)
    {
        GameState = state;
        CanInput = false;
        StartCoroutine(OpenResult());
    }

    private IEnumerator OpenResult()
    {
        yield return new WaitForSeconds(1.5f);
        MainGameResultUIManager.OpenMainGameResultPanel(GameObject.Find("UI Root"));
    }

    /// <summary>
    /// The player's remaining HP, best combo and play time for the result panel.
    /// </summary>
    public SettleData GetResultData()
    {
        SettleData data = new SettleData();
        data.Hp = PlayerControllerBase.curPlayer.DataHp;
        data.ComboMax = comboMax;
        data.PlayTime = (int)(Time.time - startTime);
        return data;
    }
}
