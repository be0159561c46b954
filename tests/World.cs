using System;
using System.IO;
using UnityEngine;

/// <summary>A clean world for each test: a fresh save folder, no objects, the four scenes registered.</summary>
public static class World
{
    public static void Start(string scene = null)
    {
        Host.Reset();
        Application.persistentDataPath = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
        Scenes.Register();
        // No web server unless a test starts one: requests fail at once and leave their results empty.
        WebService.url = "http://127.0.0.1:9/";
        if (scene != null)
        {
            Host.LoadScene(scene);
            Host.Frame();
        }
    }

    /// <summary>A returning player (with a team name, changed first by setup if given) in the UI scene's main menu.</summary>
    public static void StartMenu(Action<PlayerInfo> setup = null)
    {
        Start();
        PlayerInfo info = LocalDataService.GetPlayerInfo();
        info.teamname = "Tester";
        if (setup != null) setup(info);
        LocalDataService.UpdatePlayerInfo(info);
        Host.LoadScene("UI");
        Host.Frame();
    }

    /// <summary>A battle as the team set-up starts it (Hanano leads, Lilith on the bench), with the game data made once the save exists.</summary>
    public static void StartBattle(Func<GameData> data, Action<PlayerInfo> setup = null)
    {
        Start();
        PlayerInfo info = LocalDataService.GetPlayerInfo();
        info.teamname = "Tester";
        info.guidestep = 30;
        info.character2id = 3;
        if (setup != null) setup(info);
        LocalDataService.UpdatePlayerInfo(info);
        UIManager.playerInfo = info;
        UIManager.gameData = data();
        Host.LoadScene("Shooting2D");
        Host.Frame();
    }

    public static GameObject Find(string name) { return Host.Find(name); }

    /// <summary>A command of the example, as a player types it.</summary>
    public static string Run(string command) { return Program.Run(command); }
}
