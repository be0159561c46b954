using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using SQLite;
using UnityEngine;

/// <summary>
/// The game's saved data: one SQLite database in Application.persistentDataPath. The static
/// tables (St*) hold the game's data and the player tables (Dy*, PlayerInfo) the player's. On the
/// first open every table is filled from Resources/Data/&lt;Class&gt;.txt (tab-separated, a header
/// row of property names); the player tables get a new player's rows that way. The getters
/// return null where the player lacks the row (a gun, a material, a stage not reached).
/// </summary>
public static class LocalDataService
{
    private const string DatabaseName = "LocalData.db";

    private static SQLiteConnection db;
    /// <summary>
    /// The folder the open database lives in; a change of Application.persistentDataPath opens the
    /// database there.
    /// </summary>
    private static string dbFolder;

    private static SQLiteConnection Db
    {
        get
        {
            if (db == null || dbFolder != Application.persistentDataPath)
            {
                Open();
            }
            return db;
        }
    }

    private static void Open()
    {
        if (db != null)
        {
            db.Close();
            db = null;
        }
        string folder = Application.persistentDataPath;
        if (!string.IsNullOrEmpty(folder))
        {
            Directory.CreateDirectory(folder);
        }
        SQLiteConnection connection = new SQLiteConnection(Path.Combine(folder ?? string.Empty, DatabaseName));
        connection.RunInTransaction(() =>
        {
            connection.CreateTable<StRole>();
            connection.CreateTable<StGun>();
            connection.CreateTable<StMaterial>();
            connection.CreateTable<StEquipment>();
            connection.CreateTable<StUpgrade>();
            connection.CreateTable<StMap>();
            connection.CreateTable<StEnemy>();
            connection.CreateTable<StEndless>();
            connection.CreateTable<StBuff>();
            connection.CreateTable<StMission>();
            connection.CreateTable<StSignUp>();
            connection.CreateTable<StNameBase>();
            connection.CreateTable<PlayerInfo>();
            connection.CreateTable<DyRole>();
            connection.CreateTable<DyGun>();
            connection.CreateTable<DyMaterial>();
            connection.CreateTable<DyMap>();
            connection.CreateTable<DyMission>();
            connection.CreateTable<DyPurchase>();
            // A database without the player's row is new: fill it.
            if (connection.Table<PlayerInfo>().Count() == 0)
            {
                Fill<StRole>(connection);
                Fill<StGun>(connection);
                Fill<StMaterial>(connection);
                Fill<StEquipment>(connection);
                Fill<StUpgrade>(connection);
                Fill<StMap>(connection);
                Fill<StEnemy>(connection);
                Fill<StEndless>(connection);
                Fill<StBuff>(connection);
                Fill<StMission>(connection);
                Fill<StSignUp>(connection);
                Fill<StNameBase>(connection);
                Fill<DyRole>(connection);
                Fill<DyGun>(connection);
                Fill<DyMaterial>(connection);
                Fill<DyMap>(connection);
                Fill<DyMission>(connection);
                Fill<DyPurchase>(connection);
                PlayerInfo player = Read<PlayerInfo>()[0];
                player.userid = Guid.NewGuid().ToString("N");
                connection.Insert(player);
            }
        });
        db = connection;
        dbFolder = folder;
    }

    private static void Fill<T>(SQLiteConnection connection) where T : new()
    {
        connection.InsertAll(Read<T>(), false);
    }

    /// <summary>
    /// Reads the rows of Resources/Data/&lt;T&gt;.txt: the header names the properties, each cell
    /// is parsed as its property's type (invariant culture).
    /// </summary>
    private static List<T> Read<T>() where T : new()
    {
        TextAsset asset = Resources.Load<TextAsset>("Data/" + typeof(T).Name);
        if (asset == null)
        {
            throw new FileNotFoundException("Resources/Data/" + typeof(T).Name + ".txt is missing");
        }
        string[] lines = asset.text.Replace("\r", string.Empty).Split('\n');
        string[] header = lines[0].Split('\t');
        PropertyInfo[] properties = new PropertyInfo[header.Length];
        for (int i = 0; i < header.Length; i++)
        {
            properties[i] = typeof(T).GetProperty(header[i]);
            if (properties[i] == null)
            {
                throw new InvalidDataException(typeof(T).Name + " has no property " + header[i]);
            }
        }
        List<T> rows = new List<T>();
        for (int i = 1; i < lines.Length; i++)
        {
            if (lines[i].Length == 0)
            {
                continue;
            }
            string[] cells = lines[i].Split('\t');
            T row = new T();
            for (int j = 0; j < properties.Length; j++)
            {
                properties[j].SetValue(row, Convert.ChangeType(cells[j], properties[j].PropertyType, CultureInfo.InvariantCulture));
            }
            rows.Add(row);
        }
        return rows;
    }

    // ===== 玩家信息 =====

    public static PlayerInfo GetPlayerInfo()
    {
        return Db.Table<PlayerInfo>().FirstOrDefault();
    }

    public static void UpdatePlayerInfo(PlayerInfo playerInfo)
    {
        Db.Update(playerInfo);
    }

    // ===== 角色 =====

    public static StRole GetStRoleById(int id)
    {
        return Db.Find<StRole>(id);
    }

    public static DyRole GetDyRoleByStId(int stId)
    {
        return Db.Table<DyRole>().Where(r => r.st_id == stId).FirstOrDefault();
    }

    /// <summary>
    /// The four roles in id order (index i is role i + 1).
    /// </summary>
    public static DyRole[] GetAllDyRoles()
    {
        return Db.Table<DyRole>().OrderBy(r => r.id).ToArray();
    }

    public static void UpdateDyRole(DyRole dyRole)
    {
        Db.Update(dyRole);
    }

    // ===== 武器 =====

    public static StGun GetStGunById(int id)
    {
        return Db.Find<StGun>(id);
    }

    public static StGun[] GetStGunsByRoleId(int roleId)
    {
        return Db.Table<StGun>().Where(g => g.roleId == roleId).OrderBy(g => g.id).ToArray();
    }

    public static StGun[] GetAllStGuns()
    {
        return Db.Table<StGun>().OrderBy(g => g.id).ToArray();
    }

    /// <summary>
    /// Null when the player does not have the gun.
    /// </summary>
    public static DyGun GetDyGunByStId(int stGunId)
    {
        return Db.Find<DyGun>(stGunId);
    }

    public static void InsertDyGun(DyGun dyGun)
    {
        Db.Insert(dyGun);
    }

    public static void UpdateDyGun(DyGun dyGun)
    {
        Db.Update(dyGun);
    }

    // ===== 材料 =====

    public static StMaterial GetStMaterialById(int id)
    {
        return Db.Find<StMaterial>(id);
    }

    /// <summary>
    /// Null when the player has never had the material.
    /// </summary>
    public static DyMaterial GetDyMaterialByStId(int stId)
    {
        return Db.Find<DyMaterial>(stId);
    }

    public static void InsertDyMaterial(DyMaterial dyMaterial)
    {
        Db.Insert(dyMaterial);
    }

    public static void UpdateDyMaterial(DyMaterial dyMaterial)
    {
        Db.Update(dyMaterial);
    }

    // ===== 升级与装备 =====

    /// <summary>
    /// The rows of one upgrade step: "0-0".."0-9" for guns, "tier-stars" for equipment.
    /// </summary>
    public static StUpgrade[] GetStUpgradesByAction(string action)
    {
        return Db.Table<StUpgrade>().Where(u => u.action == action).ToArray();
    }

    public static StEquipment GetStEquipmentById(int id)
    {
        return Db.Find<StEquipment>(id);
    }

    // ===== 关卡 =====

    public static StMap GetStMapById(int id)
    {
        return Db.Find<StMap>(id);
    }

    /// <summary>
    /// Null when the stage is not reached yet.
    /// </summary>
    public static DyMap GetDyMapById(int id)
    {
        return Db.Find<DyMap>(id);
    }

    /// <summary>
    /// The furthest stage reached.
    /// </summary>
    public static DyMap GetLastDyMap()
    {
        return Db.Table<DyMap>().OrderByDescending(m => m.id).FirstOrDefault();
    }

    /// <summary>
    /// A stage already reached keeps its row: clearing a stage again inserts the next one again.
    /// </summary>
    public static void InsertDyMap(DyMap dyMap)
    {
        Db.Insert(dyMap, "OR IGNORE");
    }

    public static void UpdateDyMap(DyMap dyMap)
    {
        Db.Update(dyMap);
    }

    public static StEnemy GetStEnemyById(int id)
    {
        return Db.Find<StEnemy>(id);
    }

    /// <summary>
    /// difficult is "normal", "hard" or "nightmare".
    /// </summary>
    public static StEndless GetStEndlessByDifficult(string difficult)
    {
        return Db.Find<StEndless>(difficult);
    }

    public static StBuff GetStBuffById(int id)
    {
        return Db.Find<StBuff>(id);
    }

    // ===== 任务、签到、名字 =====

    /// <summary>
    /// Null for 0, the mission of an empty slot.
    /// </summary>
    public static StMission GetStMissionById(int id)
    {
        return Db.Find<StMission>(id);
    }

    public static DyMission GetDyMissionById(int id)
    {
        return Db.Find<DyMission>(id);
    }

    public static void UpdateDyMission(DyMission dyMission)
    {
        Db.Update(dyMission);
    }

    public static StSignUp GetStSignUpById(int id)
    {
        return Db.Find<StSignUp>(id);
    }

    public static StNameBase GetStNameBaseById(int id)
    {
        return Db.Find<StNameBase>(id);
    }

    // ===== 商店 =====

    public static DyPurchase GetDyPurchaseById(int id)
    {
        return Db.Find<DyPurchase>(id);
    }

    /// <summary>
    /// The goods of one store page ("material", "money" or "head") in id order.
    /// </summary>
    public static DyPurchase[] GetDyPurchasesByType(string type)
    {
        return Db.Table<DyPurchase>().Where(p => p.type == type).OrderBy(p => p.id).ToArray();
    }

    public static void UpdateDyPurchase(DyPurchase dyPurchase)
    {
        Db.Update(dyPurchase);
    }
}
