using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// 与游戏服务器通讯（协程，供 StartCoroutine 使用）。地址取自设置 Resources/Settings/server.txt；
/// 请求等待时显示 NetworkRequestMask，请求失败时结果留空。
/// </summary>
public static class WebService
{
    /// <summary>
    /// 服务器地址（以 / 结尾）
    /// </summary>
    public static string url = Resources.Load<TextAsset>("Settings/server").text.Trim();

    /// <summary>
    /// Fills RankUIManager.rankData with the rank list of that type (1 fight point, 2 endless
    /// floor), the player's own row included.
    /// </summary>
    public static IEnumerator GetRankList(int type)
    {
        PlayerInfo p = UIManager.playerInfo;
        int[] ids = { p.character1id, p.character2id, p.character3id, p.character4id };
        WWWForm form = Form();
        form.AddField("type", type);
        form.AddField("name", p.teamname);
        form.AddField("head", p.head);
        form.AddField("value", type == 1 ? p.totalFightPoint : Mathf.Max(p.bestNormalFloor, p.bestHardFloor, p.bestNightmareFloor));
        form.AddField("heroIds", string.Join(",", ids));
        form.AddField("heroLvs", string.Join(",", Array.ConvertAll(ids, id => id > 0 ? LocalDataService.GetDyRoleByStId(id).level : 0)));
        RankUIManager.rankData.Clear();
        yield return Request("rank", form, text =>
        {
            foreach (string line in text.Split(new[] { '\n' }, StringSplitOptions.RemoveEmptyEntries))
            {
                string[] f = line.Split('\t');
                RankUIManager.rankData.Add(new RankData { userId = f[0], userName = f[1], userHead = f[2], rankNum = f[3], maxWave = f[4], heroIds = f[5], heroLvs = f[6] });
            }
        });
    }

    /// <summary>
    /// Sets EventUIManager.pkId to the week's sign-up state, "x|flag" (flag "1": claimed today).
    /// </summary>
    public static IEnumerator GetSignUpList()
    {
        EventUIManager.pkId = string.Empty;
        yield return Request("signup", Form(), text => EventUIManager.pkId = text);
    }

    /// <summary>
    /// Claims today's sign-up reward on the server.
    /// </summary>
    public static IEnumerator GainSignUpReward()
    {
        yield return Request("signup/gain", Form(), text => { });
    }

    /// <summary>
    /// Fills EventUIManager.missionIds with the day's mission ids.
    /// </summary>
    public static IEnumerator GetMissionList()
    {
        EventUIManager.missionIds.Clear();
        yield return Request("mission", Form(), text =>
        {
            foreach (string id in text.Split(','))
            {
                EventUIManager.missionIds.Add(int.Parse(id));
            }
        });
    }

    private static WWWForm Form()
    {
        WWWForm form = new WWWForm();
        form.AddField("userid", UIManager.playerInfo.userid);
        return form;
    }

    /// <summary>
    /// 发送请求，等待时显示遮罩；成功时把返回的文本交给 onDone
    /// </summary>
    private static IEnumerator Request(string path, WWWForm form, Action<string> onDone)
    {
        GameObject mask = NGUITools.AddChild(UIManager.uiRoot, Resources.Load<GameObject>("UIPrefabs/MainMenu/NetworkRequestMask"));
        WWW www = new WWW(url + path, form);
        yield return www;
        GameObject.Destroy(mask);
        if (string.IsNullOrEmpty(www.error))
        {
            onDone(www.text);
        }
    }
}
