/*
 * Builds one leaderboard row: a static factory instantiates the row prefab under a parent, stores
 * the given RankData and runs Init, which fills the avatar, name, rank, value and the hero slots
 * from that data.
 */
using UnityEngine;

public class RankItemCtrl : GameCtrlBase
{
    private RankData rankData;
    private string[] roleSpriteNames = new string[] { "spy01", "nurse01", "lilith_6", "dryad01" };

    protected override void Init()
    {
        UpdateUI();
        base.Init();
    }

    public static GameObject ShowRankItemCtrl(GameObject parent, RankData _rankData)
    {
        GameObject go = NGUITools.AddChild(parent, Resources.Load<GameObject>("UIPrefabs/Rank/RankItemCtrl"));
        go.name = "RankItem";
        RankItemCtrl ric = go.GetComponent<RankItemCtrl>();
        ric.rankData = _rankData;
        ric.Init();
        return go;
    }

    private void UpdateUI()
    {
        // int.Parse throws if rankNum is not numeric; the no1 marker is only ever switched on,
        // since each row is a fresh instance.
        if (int.Parse(rankData.rankNum) == 1)
        {
            this["no1"].target.gameObject.SetActive(true);
        }
        this["head"].Set("head" + rankData.userHead);
        this["name"].Set(rankData.userName);
        this["rank"].Set(rankData.rankNum);
        this["value"].Set(rankData.maxWave);
        int showCount = 0;
        string[] heroIds = rankData.heroIds.Split(',');
        string[] heroLvs = rankData.heroLvs.Split(',');
        // heroIds and heroLvs are parallel lists and ids below 1 are skipped, so "2,0,3" with
        // "5,0,9" fills char1 with roleSpriteNames[1] at level 5 and char2 with roleSpriteNames[2]
        // at level 9; ids must stay within 1 to 4.
        for (int i = 0; i < heroIds.Length; i++)
        {
            if (int.Parse(heroIds[i]) < 1)
            {
                continue;
            }
            showCount++;
            this["char" + showCount].target.gameObject.SetActive(true);
            this["char" + showCount + "head"].Set(roleSpriteNames[int.Parse(heroIds[i]) - 1]);
            this["char" + showCount + "level"].Set(heroLvs[i]);
        }
        this["charGrid"].target.GetComponent<UIGrid>().Reposition();
    }
}
