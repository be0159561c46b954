using UnityEngine;

/// <summary>
/// The UI scene's behaviour on "UI Root": holds what the panels share (the player's info, the
/// data for the next battle, the roots, the current panels) and opens the first panel.
/// </summary>
public class UIManager : MonoBehaviour
{
    public static PlayerInfo playerInfo;
    public static GameData gameData = new GameData();
    public static GameObject uiRoot;
    /// <summary>
    /// Parent of the skill effects that the menu previews spawn.
    /// </summary>
    public static GameObject effectRoot;
    public static GameObject currentPanel;
    public static CommonUIManager currentCommonPanel;
    /// <summary>
    /// True while a battle runs.
    /// </summary>
    public static bool IsGame;

    void Awake()
    {
        uiRoot = gameObject;
        Transform effects = transform.Find("EffectRoot");
        if (effects == null)
        {
            effects = new GameObject("EffectRoot").transform;
            effects.parent = transform;
        }
        effectRoot = effects.gameObject;
    }

    /// <summary>
    /// A new player, with no team name yet, gets the login panel; else the common panel and the
    /// main menu, as LoginManager.ConfirmToNetwork opens them.
    /// </summary>
    void Start()
    {
        IsGame = false;
        playerInfo = LocalDataService.GetPlayerInfo();
        GameAudioManager.SoundLock = !playerInfo.sound;
        GameAudioManager.UpdateBGMVolume();
        PurchaseManager.GetSDKState();
        if (string.IsNullOrEmpty(playerInfo.teamname))
        {
            currentPanel = LoginManager.OpenLoginPanel(uiRoot);
        }
        else
        {
            currentCommonPanel = CommonUIManager.OpenCommonPanel(uiRoot).GetComponent<CommonUIManager>();
            currentPanel = MainMenuUIManager.OpenMainMenuPanel(uiRoot);
        }
    }

    /// <summary>
    /// Makes panel the current one; the common panel (coin, diamond, stamina) shows with it only
    /// when showCommon is set.
    /// </summary>
    public static void ChangePanel(GameObject panel, bool showCommon)
    {
        currentPanel = panel;
        if (currentCommonPanel != null)
        {
            currentCommonPanel.gameObject.SetActive(showCommon);
        }
    }

    /// <summary>
    /// Adds a rotation tween (Euler angles from, to) to go and plays it.
    /// </summary>
    public static void AddTweenRotAnimation(GameObject go, Vector3 from, Vector3 to, float duration, UITweener.Style style, AnimationCurve curve, EventDelegate.Callback onFinished)
    {
        TweenRotation tween = go.AddComponent<TweenRotation>();
        tween.from = from;
        tween.to = to;
        tween.duration = duration;
        tween.style = style;
        tween.animationCurve = curve;
        if (onFinished != null)
        {
            tween.AddOnFinished(onFinished);
        }
        tween.PlayForward();
    }
}
