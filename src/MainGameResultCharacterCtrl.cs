/*
 * Shows one role's card on the result screen and animates its experience gain. After filling the
 * stats, UpdateUI waits half a second and starts ExpChangingAnimation, which fills the bar over
 * one second per level. On reaching the level threshold it calls Tools.LevelUp, refreshes the card
 * and restarts itself for the next level with the leftover exp. Each pass saves dyRole, and the
 * role whose starting level equals the result screen's minLevel shows the bottom buttons when its
 * chain ends.
 */
using UnityEngine;
using System.Collections;

public class MainGameResultCharacterCtrl : GameCtrlBase
{
    private DyRole dyRole;
    /// <summary>
    /// Indexed by st_id - 1, so st_id must be 1 to 4.
    /// </summary>
    private string[] roleSpriteNames=new string[] {"spy01","nurse01","lilith_6","dryad01"};
    private int originLevel;

    public static GameObject OpenMainGameResultCharacterCtrl(GameObject parent, DyRole _dyRole)
    {
        GameObject curResultCharacter = NGUITools.AddChild(parent, Resources.Load<GameObject>("UIPrefabs/MainGame/CharacterCtrl"));
        curResultCharacter.name = "Character";
        MainGameResultCharacterCtrl curResultCharacterCtrl = curResultCharacter.GetComponent<MainGameResultCharacterCtrl>();
        curResultCharacterCtrl.dyRole = _dyRole;
        curResultCharacterCtrl.Init();
        return curResultCharacter;
    }

    protected override void Init()
    {
        StartCoroutine(UpdateUI());
        base.Init();
    }

    private IEnumerator UpdateUI()
    {
        originLevel = dyRole.level;
        this["head"].Set(roleSpriteNames[dyRole.st_id - 1]);
        this["level"].Set(dyRole.level);
        this["hp"].Set(dyRole.hp);
        this["hpplus"].Set(dyRole.hp);
        this["def"].Set(dyRole.def);
        this["defplus"].Set(dyRole.def);
        this["exp"].Set(MainGameResultUIManager.Instance.settlementData.exp);
        // The bar's x runs from -211 when empty to 217 when full, as x = 217 - 428 * (1 - exp /
        // levelUpExp). For example, 50 of 100 exp gives 3.
        this["expbar"].Set(new Vector2(217f+(-428f)*(1f-(float)dyRole.exp/Tools.CalcRoleLevelUpExp(dyRole.level)),0f));
        yield return new WaitForSeconds(0.5f);//播放经验动画之前停顿0.5秒
        StartCoroutine(ExpChangingAnimation(dyRole.exp,MainGameResultUIManager.Instance.settlementData.exp,dyRole.level));
    }

    private IEnumerator ExpChangingAnimation(int exp,int expPlus,int level)
    {
        int totalExp = exp + expPlus;
        float levelUpExp = Tools.CalcRoleLevelUpExp(level);

        float startTime = Time.time;
        float progress = 0f;
        // Below the threshold, the bar animates to the new fraction and the chain ends. Otherwise
        // the bar fills, Tools.LevelUp gets just the exp needed to finish this level, and the rest
        // carries on. With 30 of 100 exp plus 250 gained, level L fills and the chain restarts at
        // 0 with 180 for level L + 1.
        if (totalExp < levelUpExp)
        {
            while (progress < 1f)
            {
                progress = (Time.time - startTime) / 1f;
                this["expbar"].Set(new Vector2(Mathf.Lerp(217f + (-428f) * (1f - exp/ levelUpExp), 217f + (-428f) * (1f - totalExp / levelUpExp), progress), 0f));
                yield return new WaitForFixedUpdate();
            }
            Tools.LevelUp(exp, expPlus, level, dyRole);
            // The bottom buttons appear when the role whose start level equals minLevel finishes
            // its chain (here, or at the level cap below).
            if (originLevel==MainGameResultUIManager.Instance.minLevel)
            {
                MainGameResultUIManager.Instance.SwitchBottomButton(true);
            }
        }
        else
        {
            while (progress < 1f)
            {
                progress = (Time.time - startTime) / 1f;
                this["expbar"].Set(new Vector2(Mathf.Lerp(217f + (-428f) * (1f - exp/ levelUpExp), 217f + (-428f) * (1f - levelUpExp / levelUpExp), progress), 0f));
                yield return new WaitForFixedUpdate();
            }
            Tools.LevelUp(exp, (int)levelUpExp-exp, level, dyRole);
            LevelUp();
            // Levelling stops at 99; leftover exp beyond that is not animated, and the chain ends
            // here as it does without a level-up.
            if (level+1<99)
            {
                StartCoroutine(ExpChangingAnimation(0, (int)(totalExp - levelUpExp), level + 1));
            }
            else if (originLevel==MainGameResultUIManager.Instance.minLevel)
            {
                MainGameResultUIManager.Instance.SwitchBottomButton(true);
            }
        }
        LocalDataService.UpdateDyRole(dyRole);
    }

    private void LevelUp()
    {
        // Reads dyRole after Tools.LevelUp has been called with it, then spawns the level-up
        // effect on this card.
        this["level"].Set(dyRole.level);
        this["hp"].Set(dyRole.hp);
        this["hpplus"].Set(dyRole.hp);
        this["def"].Set(dyRole.def);
        this["defplus"].Set(dyRole.def);
        this["hpup"].target.gameObject.SetActive(true);
        this["defup"].target.gameObject.SetActive(true);
        LevelUpEffectCtrl.ShowLevelUpEffect(gameObject);
    }
}
