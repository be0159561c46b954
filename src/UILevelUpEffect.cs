/*
 * Shows a level number as digit sprites in a level-up effect that destroys itself 1.25 seconds
 * after Init.
 */
using UnityEngine;

public class UILevelUpEffect : GameCtrlBase
{
    private int level;

    protected override void Init()
    {
        UpdateUI();
        Destroy(gameObject, 1.25f);
        base.Init();
    }

    public static GameObject ShowUILevelUpEffect(GameObject parent, int _level)
    {
        GameObject go = NGUITools.AddChild(parent, Resources.Load<GameObject>("Effects/Effect_LevelUp"));
        go.name = "UILevelUpEffect";
        UILevelUpEffect lue = go.GetComponent<UILevelUpEffect>();
        lue.level = _level;
        lue.Init();
        return go;
    }

    private void UpdateUI()
    {
        // Child i of levelGrid shows digit i of the level, so level 27 sets 3hit_2 and 3hit_7 on
        // the first two children and hides the rest; digits beyond the child count are not shown.
        int levelLength = level.ToString().Length;
        for (int i = 0; i < this["levelGrid"].target.transform.childCount; i++)
        {
            if (i < levelLength)
            {
                this["levelGrid"].target.transform.GetChild(i).GetComponent<UISprite>().spriteName = "3hit_" + level.ToString().Substring(i, 1);
            }
            else
            {
                this["levelGrid"].target.transform.GetChild(i).gameObject.SetActive(false);
            }
        }
        this["levelGrid"].target.GetComponent<UIGrid>().Reposition();
    }
}
