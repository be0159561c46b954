using UnityEngine;

/// <summary>
/// The top bar of coin, diamond and stamina, shown over the menu panels.
/// </summary>
public class CommonUIManager : GameCtrlBase
{
    public static GameObject OpenCommonPanel(GameObject parent)
    {
        GameObject go = NGUITools.AddChild(parent, Resources.Load<GameObject>("UIPrefabs/MainMenu/CommonPanel"));
        go.name = "CommonPanel";
        CommonUIManager _target = go.GetComponent<CommonUIManager>();
        _target.Init();
        return go;
    }

    protected override void Init()
    {
        UpdateUI();
        base.Init();
    }

    /// <summary>
    /// Shows the player's coin, diamond and stamina.
    /// </summary>
    public void UpdateUI()
    {
        this["coin"].Set(UIManager.playerInfo.coin);
        this["diamond"].Set(UIManager.playerInfo.diamond);
        this["sp"].Set(UIManager.playerInfo.sp);
    }
}
