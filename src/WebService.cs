using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// 与游戏服务器通讯（协程，供 StartCoroutine 使用）
/// </summary>
public static class WebService
{
    /// <summary>
    /// Fills RankUIManager.rankData with the rank list of that type (1 fight point, 2 endless
    /// floor), the player's own row included.
    /// </summary>
    public static IEnumerator GetRankList(int type)
    {
        throw new NotImplementedException();
    }

    /// <summary>
    /// Sets EventUIManager.pkId to the week's sign-up state, "x|flag" (flag "1": claimed today).
    /// </summary>
    public static IEnumerator GetSignUpList()
    {
        throw new NotImplementedException();
    }

    /// <summary>
    /// Claims today's sign-up reward on the server.
    /// </summary>
    public static IEnumerator GainSignUpReward()
    {
        throw new NotImplementedException();
    }

    /// <summary>
    /// Fills EventUIManager.indexs with the day's mission ids.
    /// </summary>
    public static IEnumerator GetMissionList()
    {
        throw new NotImplementedException();
    }
}
