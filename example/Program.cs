using System;
using System.Diagnostics;
using System.Collections.Generic;
using System.IO;
using System.Runtime.CompilerServices;
using System.Text;
using UnityEngine;

/// <summary>
/// The host: plays the engine's part. It builds the Logo scene, runs frames and reads commands:
/// click NAME (NAME#N: the Nth of that name), press NAME, release NAME, key space, event NAME METHOD, wait SECONDS, screen, quit.
/// `--data DIR` sets the folder of the saved game.
/// </summary>
public static class Program
{
    public static int Main(string[] args)
    {
        int d = Array.IndexOf(args, "--data");
        if (d >= 0 && d + 1 < args.Length) Application.persistentDataPath = Path.GetFullPath(args[d + 1]);
        Scenes.Register();
        StartServer(Resources.Load<TextAsset>("Settings/server").text.Trim());
        Host.LoadScene("Logo");
        Host.Wait(0.1f);
        Console.WriteLine("ready: click NAME | press NAME | release NAME | key space | event NAME METHOD | wait SECONDS | screen | quit");
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            line = line.Trim();
            if (line.Length == 0 || line.StartsWith("#")) continue;
            if (line == "quit") break;
            Console.WriteLine("> " + line);
            try { Console.Write(Run(line)); }
            catch (Exception ex) { Console.WriteLine("error: " + ex.Message); }
            if (Application.isQuitRequested) { Console.WriteLine("the game quit"); break; }
        }
        return 0;
    }

    /// <summary>
    /// Starts the web server's stand-in (stubs/GameServer) at url and waits until it serves. It
    /// reads our pipe and ends with it, so it ends when this process ends (the pipe is held here,
    /// or a collected Process would close it).
    /// </summary>
    private static readonly List<Process> servers = new List<Process>();

    public static Process StartServer(string url, [CallerFilePath] string self = "")
    {
        string project = Path.Combine(Path.GetDirectoryName(Path.GetDirectoryName(self)), "stubs", "GameServer");
        Process server = Process.Start(new ProcessStartInfo("dotnet") { ArgumentList = { "run", "--project", project,
            "--artifacts-path", Path.Combine(AppContext.BaseDirectory, "GameServer"), "--", url },
            RedirectStandardInput = true, RedirectStandardOutput = true });
        servers.Add(server);
        string line;
        while ((line = server.StandardOutput.ReadLine()) != null && !line.StartsWith("listening")) { }
        return server;
    }

    /// <summary>Runs one command and returns what it prints.</summary>
    public static string Run(string line)
    {
        string[] w = line.Split(new[] { ' ' }, 2, StringSplitOptions.RemoveEmptyEntries);
        string arg = w.Length > 1 ? w[1].Trim() : string.Empty;
        switch (w[0])
        {
            case "click": Click(Need(arg)); break;
            case "press": UICamera.Press(Need(arg)); break;
            case "release": UICamera.Release(Need(arg)); break;
            case "key":
                KeyCode key;
                if (!Enum.TryParse(arg, true, out key)) return "no key " + arg + "\n";
                Input.PressKey(key);
                break;
            case "event":
                string[] e = arg.Split(' ');
                Need(e[0]).SendMessage(e[1], SendMessageOptions.DontRequireReceiver);
                break;
            case "wait":
                Host.Wait(float.Parse(arg, System.Globalization.CultureInfo.InvariantCulture));
                return string.Empty;
            case "screen": return Screen();
            default: return "unknown command: " + w[0] + "\n";
        }
        Host.Frame();
        return string.Empty;
    }

    /// <summary>The active object named so; NAME#N is the Nth of that name (tiles share one).</summary>
    private static GameObject Need(string name)
    {
        int hash = name.LastIndexOf('#'), n;
        GameObject go = hash > 0 && int.TryParse(name.Substring(hash + 1), out n) ? Nth(name.Substring(0, hash), n) : Host.Find(name);
        if (go == null) throw new ArgumentException("no active object named " + name);
        return go;
    }

    private static GameObject Nth(string name, int n)
    {
        List<Transform> open = new List<Transform>();
        foreach (GameObject root in Host.Roots) if (root.activeSelf) open.Add(root.transform);
        for (int i = 0; i < open.Count; i++)
        {
            if (open[i].name == name && --n == 0) return open[i].gameObject;
            int at = i + 1;
            foreach (Transform c in open[i]) if (c.gameObject.activeSelf) open.Insert(at++, c);
        }
        return null;
    }

    /// <summary>A 3D button is hit through the camera's ray; anything else gets an NGUI touch.</summary>
    public static void Click(GameObject go)
    {
        if (go.layer == LayerMask.NameToLayer("3DUI") && Camera.allCameras.Length > 0)
            Input.ClickAt(Camera.allCameras[0].WorldToScreenPoint(go.transform.position));
        else
            UICamera.Click(go);
    }

    /// <summary>The active objects as text: each node, its label's text, its sprite, disabled buttons.</summary>
    public static string Screen()
    {
        StringBuilder sb = new StringBuilder();
        foreach (GameObject root in Host.Roots)
            if (root.activeSelf) Print(root.transform, 0, sb);
        return sb.ToString();
    }

    private static void Print(Transform t, int depth, StringBuilder sb)
    {
        sb.Append(' ', depth * 2).Append(t.name);
        UILabel label = t.GetComponent<UILabel>();
        if (label != null) sb.Append(" \"").Append((label.text ?? string.Empty).Replace("\n", "\\n")).Append('"');
        UISprite sprite = t.GetComponent<UISprite>();
        if (sprite != null && !string.IsNullOrEmpty(sprite.spriteName)) sb.Append(" [").Append(sprite.spriteName).Append(']');
        UIButton button = t.GetComponent<UIButton>();
        if (button != null && !button.isEnabled) sb.Append(" (disabled)");
        sb.Append('\n');
        foreach (Transform c in t)
            if (c.gameObject.activeSelf) Print(c, depth + 1, sb);
    }
}
