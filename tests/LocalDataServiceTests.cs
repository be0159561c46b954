/*
 * Runs LocalDataService against a database created on first use in a new temporary folder for each
 * test. The constructor points Application.persistentDataPath at that folder, and Dispose restores
 * the host's path and deletes the folder. xUnit builds a fresh instance for each test, so every
 * test sees its own first open. The tests check a new player's defaults, that saved rows survive
 * switching folders, null for absent rows, and that the static tables hold every id the scripts
 * look up.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// LocalDataService as the scripts call it: each test gets a database of its own in a fresh
/// folder.
/// </summary>
public class LocalDataServiceTests : IDisposable
{
    /// <summary>
    /// The "N" format gives 32 hex digits with no dashes, a new folder name for each test instance.
    /// </summary>
    private readonly string folder = Path.Combine(Path.GetTempPath(), "data-test-" + Guid.NewGuid().ToString("N"));
    private readonly string hostFolder;

    public LocalDataServiceTests()
    {
        hostFolder = Application.persistentDataPath;
        Application.persistentDataPath = folder;
    }

    public void Dispose()
    {
        Application.persistentDataPath = hostFolder;
        // DirectoryNotFoundException derives from IOException, so a folder that was never created
        // is ignored, as is one still in use.
        try { Directory.Delete(folder, true); } catch (IOException) { }
    }

    [Fact]
    public void FirstOpenFillsANewPlayer()
    {
        PlayerInfo player = LocalDataService.GetPlayerInfo();
        Assert.False(string.IsNullOrEmpty(player.userid));
        Assert.Equal(string.Empty, player.teamname);
        Assert.Equal(0, player.guidestep);
        Assert.True(player.music && player.sound);
        // 2 is the first member, 0 an open empty slot and -1 a locked one, as MapTests' slot
        // purchase turns -1 into 0.
        Assert.Equal(new[] { 2, 0, -1, -1 }, new[] { player.character1id, player.character2id, player.character3id, player.character4id });

        DyRole[] roles = LocalDataService.GetAllDyRoles();
        Assert.Equal(new[] { 1, 2, 3, 4 }, roles.Select(r => r.st_id));
        // Roles 2 and 3 start unlocked; each role's own gun row exists, and so do guns 17 and 25,
        // the first guns of roles 4 and 1.
        Assert.Equal(new[] { false, true, true, false }, roles.Select(r => r.unlock));
        Assert.All(roles, r => Assert.NotNull(LocalDataService.GetDyGunByStId(r.gun_id)));
        Assert.NotNull(LocalDataService.GetDyGunByStId(17));
        Assert.NotNull(LocalDataService.GetDyGunByStId(25));
        // Of materials 1, 9 and 10, only material 9 starts with stock, 20.
        Assert.Equal(new[] { 0, 20, 0 }, new[] { 1, 9, 10 }.Select(m => LocalDataService.GetDyMaterialByStId(m).num));
        Assert.Equal(1, LocalDataService.GetLastDyMap().id);
        for (int i = 1; i <= 8; i++)
        {
            Assert.Equal(i, LocalDataService.GetDyMissionById(i).st_id);
        }
    }

    [Fact]
    public void ReopeningKeepsWhatWasSaved()
    {
        PlayerInfo player = LocalDataService.GetPlayerInfo();
        player.teamname = "安星·星安";
        player.coin += 10;
        LocalDataService.UpdatePlayerInfo(player);
        LocalDataService.InsertDyGun(new DyGun { stgun_id = 5, level = 0 });
        DyRole role = LocalDataService.GetDyRoleByStId(1);
        role.unlock = true;
        LocalDataService.UpdateDyRole(role);

        // Another folder is another, new database; coming back reopens the first.
        Application.persistentDataPath = folder + "-other";
        Assert.Equal(string.Empty, LocalDataService.GetPlayerInfo().teamname);
        Application.persistentDataPath = folder;
        // Deleted here, since Dispose removes only the test's own folder.
        try { Directory.Delete(folder + "-other", true); } catch (IOException) { }

        PlayerInfo again = LocalDataService.GetPlayerInfo();
        Assert.Equal(player.userid, again.userid);
        Assert.Equal("安星·星安", again.teamname);
        Assert.Equal(player.coin, again.coin);
        Assert.NotNull(LocalDataService.GetDyGunByStId(5));
        Assert.True(LocalDataService.GetDyRoleByStId(1).unlock);
    }

    [Fact]
    public void PlayerLookupsReturnNullForWhatThePlayerLacks()
    {
        // A new player has no gun 5 and no map past 1, and mission id 0 matches no static row.
        Assert.Null(LocalDataService.GetDyGunByStId(5));
        Assert.Null(LocalDataService.GetDyMapById(2));
        Assert.Null(LocalDataService.GetStMissionById(0));

        LocalDataService.UpdateDyMaterial(new DyMaterial { st_id = 1, num = 5 });
        DyMaterial material = LocalDataService.GetDyMaterialByStId(1);
        material.num += 5;
        LocalDataService.UpdateDyMaterial(material);
        // Each update stores the num it is given, so 5, then 5 + 5, reads back as 10.
        Assert.Equal(10, LocalDataService.GetDyMaterialByStId(1).num);

        // Clearing a stage inserts the next one on every clear; a stage reached keeps its stars.
        DyMap first = LocalDataService.GetDyMapById(1);
        first.star = 3;
        LocalDataService.UpdateDyMap(first);
        LocalDataService.InsertDyMap(new DyMap { id = 2, star = 0 });
        // GetLastDyMap then returns map 2, the highest id inserted.
        LocalDataService.InsertDyMap(new DyMap { id = 1, star = 0 });
        Assert.Equal(3, LocalDataService.GetDyMapById(1).star);
        Assert.Equal(2, LocalDataService.GetLastDyMap().id);
    }

    [Fact]
    public void GunsAndUpgradeRowsAreFoundAsTheScriptsLookThemUp()
    {
        // Lilith 1-8, Hanano 9-16, Nana 17-24, Kelly 25-32.
        int[] firstGun = { 25, 9, 1, 17 };
        for (int role = 1; role <= 4; role++)
        {
            // Each role's guns are eight consecutive ids; role 2's run from 9 to 16.
            Assert.Equal(Enumerable.Range(firstGun[role - 1], 8), LocalDataService.GetStGunsByRoleId(role).Select(g => g.id));
        }
        Assert.Equal(32, LocalDataService.GetAllStGuns().Length);
        for (int level = 0; level <= 9; level++)
        {
            // For each gun level from 0 to 9, some "0-level" row lists every gun id in its
            // comma-separated actionIDs.
            StUpgrade[] rows = LocalDataService.GetStUpgradesByAction("0-" + level);
            Assert.All(LocalDataService.GetAllStGuns(), g => Assert.Contains(rows, u => u.actionIDs.Split(',').Contains(g.id.ToString())));
        }
        // Each role's empty slot starts at MainMenuUIManager's base id; "tier-stars" rows list
        // the ids of their tier, up to the last tier of each slot.
        int[] baseId = { 11, 1, 6, 16 };
        for (int role = 1; role <= 4; role++)
        {
            for (int slot = 0; slot < 4; slot++)
            {
                for (int tier = 1; tier <= 5; tier++)
                {
                    // Slots are 20 ids apart and tiers are consecutive: role 2's slot 1 tier 4 is
                    // 1 + 20 + 3 = 24, and role 1's slot 3 tier 5 is 11 + 60 + 4 = 75.
                    int id = baseId[role - 1] + slot * 20 + tier - 1;
                    Assert.NotNull(LocalDataService.GetStEquipmentById(id));
                    for (int stars = 1; stars <= 5; stars++)
                    {
                        Assert.Contains(LocalDataService.GetStUpgradesByAction(tier + "-" + stars), u => u.actionIDs.Split(',').Contains(id.ToString()));
                    }
                }
            }
        }
        // The "max" action has no upgrade rows.
        Assert.Empty(LocalDataService.GetStUpgradesByAction("max"));
    }

    [Fact]
    public void StagesStoreAndEventTablesCoverWhatTheScriptsRead()
    {
        for (int id = 1; id <= 100; id++)
        {
            StMap map = LocalDataService.GetStMapById(id);
            // Each of the 100 stages names a boss, plus normal and endless enemies, that all
            // exist; stage 101 does not exist.
            Assert.NotNull(LocalDataService.GetStEnemyById(map.boss));
            Assert.All(map.enemyIDs.Split(',').Concat(map.endlessEnemyIDs.Split(',')), e => Assert.NotNull(LocalDataService.GetStEnemyById(int.Parse(e))));
        }
        Assert.Null(LocalDataService.GetStMapById(101));
        Assert.All(new[] { "normal", "hard", "nightmare" }, d => Assert.NotNull(LocalDataService.GetStEndlessByDifficult(d)));
        Assert.NotNull(LocalDataService.GetStBuffById(10));
        Assert.NotNull(LocalDataService.GetStSignUpById(28));
        Assert.NotNull(LocalDataService.GetStNameBaseById(919));
        Assert.NotNull(LocalDataService.GetStMaterialById(10));

        // StoreUIManager: materials 1..8, money 9..16 (money N is N + 8), heads from 17 (head N is N + 16).
        Assert.Equal(Enumerable.Range(1, 8), LocalDataService.GetDyPurchasesByType("material").Select(p => p.id));
        Assert.Equal(Enumerable.Range(9, 8), LocalDataService.GetDyPurchasesByType("money").Select(p => p.id));
        DyPurchase[] heads = LocalDataService.GetDyPurchasesByType("head");
        Assert.Equal(17, heads[0].id);
        // A count of 0 is saved and read back by id.
        heads[0].count = 0;
        LocalDataService.UpdateDyPurchase(heads[0]);
        Assert.Equal(0, LocalDataService.GetDyPurchaseById(17).count);
    }
}
