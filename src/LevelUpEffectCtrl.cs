/*
 * Spawns the level-up effect prefab under the given parent. Init schedules the object's
 * destruction 0.75 seconds later, so each call leaves no lasting object.
 */
using UnityEngine;

public class LevelUpEffectCtrl : GameCtrlBase
{
    public static GameObject ShowLevelUpEffect(GameObject parent)
    {
        GameObject levelUpEffect = NGUITools.AddChild(parent, Resources.Load<GameObject>("UIPrefabs/MainGame/LevelUpEffect"));
        levelUpEffect.name = "LevelUpEffect";
        LevelUpEffectCtrl levelUpEffectCtrl = levelUpEffect.GetComponent<LevelUpEffectCtrl>();
        levelUpEffectCtrl.Init();
        return levelUpEffect;
    }

    protected override void Init()
    {
        Destroy(gameObject, 0.75f);
        base.Init();
    }
}
