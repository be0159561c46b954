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

    /// <summary>
    /// The bar's settings button (nothing else opens SettingPanel); the main menu's 3D buttons
    /// wait while it is open, as they do for the menu's other pop-ups.
    /// </summary>
    public void OpenSettingPanel()
    {
        MainMenuUIManager menu = UIManager.currentPanel.GetComponent<MainMenuUIManager>();
        if (menu != null) menu.Switch3DButton(false);
        SettingUIManager.ShowSettingPanel(UIManager.uiRoot, () =>
        {
            if (menu != null) menu.Switch3DButton(true);
        });
    }
}
