// Stand-in for the game's web server (not its code): a console program on HttpListener at the URL
// given on its command line (e.g. http://127.0.0.1:5080/). It answers src/WebService.cs, each
// request a form POST with the caller's userid:
//   rank         type (1 fight point, 2 endless floor), name, head, value, heroIds, heroLvs: keeps
//                the caller's row and answers the whole ranking, best first, one row a line:
//                userId, userName, userHead, rankNum, value, heroIds, heroLvs (tab-separated)
//   signup       the week's sign-up state "week|flag", flag 1 once today's sign-up is claimed
//   signup/gain  claims today's sign-up and answers the state
//   mission      the day's missions "id,id,...": 8 of the game's 12, the same for everyone
// It holds everything in memory, prints "listening URL" once it serves, and ends with its input.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using System.Web;

public static class Program
{
    private class Row { public string id, name, head, heroIds, heroLvs; public int value; }

    /// <summary>The rank lists by type: the others the server holds, then the callers.</summary>
    private static readonly Dictionary<string, List<Row>> lists = new Dictionary<string, List<Row>>();
    private static readonly Dictionary<string, DateTime> lastSignUp = new Dictionary<string, DateTime>();

    public static void Main(string[] args)
    {
        for (int type = 1; type <= 2; type++)
        {
            List<Row> rows = lists[type.ToString()] = new List<Row>();
            for (int i = 1; i <= 12; i++)
            {
                rows.Add(new Row
                {
                    id = "npc" + i, name = "玩家" + (1000 + i * 37), head = (1 + i % 4).ToString(),
                    value = type == 1 ? 1300 - 90 * i : 25 - 2 * i,
                    heroIds = (1 + i % 4) + "," + (1 + (i + 1) % 4) + "," + (i % 3 == 0 ? -1 : 1 + (i + 2) % 4) + ",-1",
                    heroLvs = (31 - i) + "," + (26 - i) + "," + (i % 3 == 0 ? 0 : 21 - i) + ",0"
                });
            }
        }
        HttpListener listener = new HttpListener();
        listener.Prefixes.Add(args[0]);
        try { listener.Start(); }
        catch (HttpListenerException ex) { Console.Error.WriteLine("GameServer: " + args[0] + ": " + ex.Message); return; }
        string root = new Uri(args[0]).AbsolutePath;
        new Thread(() =>
        {
            while (true)
            {
                HttpListenerContext ctx = listener.GetContext();
                string path = ctx.Request.Url.AbsolutePath.Substring(root.Length).Trim('/');
                NameValueCollection form = HttpUtility.ParseQueryString(new StreamReader(ctx.Request.InputStream).ReadToEnd());
                string answer;
                try { answer = Answer(path, form); } catch (Exception) { answer = null; }
                ctx.Response.StatusCode = answer == null ? 404 : 200;
                byte[] body = Encoding.UTF8.GetBytes(answer ?? "bad request");
                ctx.Response.OutputStream.Write(body, 0, body.Length);
                ctx.Response.Close();
            }
        }) { IsBackground = true }.Start();
        Console.WriteLine("listening " + args[0]);
        while (Console.ReadLine() != null) { }
    }

    private static string Answer(string path, NameValueCollection form)
    {
        string user = form["userid"] ?? string.Empty;
        switch (path)
        {
            case "rank":
                List<Row> rows;
                if (!lists.TryGetValue(form["type"] ?? string.Empty, out rows)) return null;
                Row me = rows.Find(r => r.id == user);
                if (me == null) rows.Add(me = new Row { id = user });
                me.name = form["name"]; me.head = form["head"]; me.heroIds = form["heroIds"]; me.heroLvs = form["heroLvs"];
                me.value = int.Parse(form["value"]);
                return string.Concat(rows.OrderByDescending(r => r.value).Select((r, i) =>
                    string.Join("\t", r.id, r.name, r.head, i + 1, r.value, r.heroIds, r.heroLvs) + "\n"));
            case "signup":
                return SignUpState(user);
            case "signup/gain":
                lastSignUp[user] = DateTime.Today;
                return SignUpState(user);
            case "mission":
                Random random = new Random(DateTime.Today.Year * 1000 + DateTime.Today.DayOfYear);
                return string.Join(",", Enumerable.Range(1, 12).OrderBy(i => random.Next()).Take(8));
        }
        return null;
    }

    private static string SignUpState(string user)
    {
        DateTime last;
        bool claimed = lastSignUp.TryGetValue(user, out last) && last == DateTime.Today;
        return ISOWeek.GetWeekOfYear(DateTime.Today) + "|" + (claimed ? 1 : 0);
    }
}
