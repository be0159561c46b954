/*
 * Drives the endless-challenge panel. OpenEndlessUI instantiates the prefab under a parent, stores
 * the close callback and runs Init. Init fills the per-difficulty floor labels from
 * UIManager.playerInfo, preselects difficulty 1 and, at guide step 30, opens a guide whose
 * callback starts floor 1. The difficulty buttons set curDifficult and best, which the challenge
 * methods pass to ConfigureUIManager.OpenConfigurePanel. Each challenge or rank action hides this
 * panel and reactivates it from the opened panel's close callback.
 */
using UnityEngine;

public class EndlessUIManager : GameCtrlBase {
    //当前难度           
    private  Difficulty_Type_Enum curDifficult ;
    //历史最佳
    private  int best;
    private static System.Action onBattleFinish;
    public static GameObject OpenEndlessUI(GameObject _parent,System.Action _onClose){
        GameObject go = NGUITools.AddChild(_parent, Resources.Load<GameObject>("UIPrefabs/Map/EndlessPanel"));
        go.name = "EndlessPanel";

        EndlessUIManager script = go.GetComponent<EndlessUIManager>();
        script.onClose = _onClose;
        script.Init();
        return go;
    }
    protected override void Init()
    {
        UpdateUI();
        // SelectDifficult runs before the guide check, so curDifficult is already Normal when the
        // guide callback calls Challange1stFloor.
        SelectDifficult("1");
        if (UIManager.playerInfo.guidestep == 30) {
            GuideManager.OpenGuidePanel(UIManager.uiRoot,delegate() {
                //开始挑战至尊深渊第1层
                Challange1stFloor();
            });
        }
        base.Init();
    }
    private void UpdateUI(){
        this ["historyBest1"].Set  (UIManager.playerInfo.bestNormalFloor+"层");
        this ["yesterdayBset1"].Set(UIManager.playerInfo.lastNormalFloor+"层");
        // Rank labels show Random.Range integers rather than stored values; the integer overload
        // excludes the upper bound, so this one is 5 to 683, and the numbers change each time
        // UpdateUI runs.
        this ["yesterdayRank1"].Set(Random.Range(5, 684)+"名");

        this ["historyBest2"].Set  (UIManager.playerInfo.bestHardFloor+"层");
        this ["yesterdayBset2"].Set(UIManager.playerInfo.lastHardFloor+"层");
        this ["yesterdayRank2"].Set(Random.Range(62, 346)+"名");

        this ["historyBest3"].Set  (UIManager.playerInfo.bestNightmareFloor+"层");
        this ["yesterdayBset3"].Set(UIManager.playerInfo.lastNightmareFloor+"层");
        this ["yesterdayRank3"].Set(Random.Range(153, 1573)+"名");

        this ["best"].Set(UIManager.playerInfo.bestNormalFloor);
    }
    public void SelectDifficult(string index){
        GameAudioManager.PlayBGM("ui_click"); 
        // "1" maps to Normal, "2" to Hard and any other number to Hell; a non-numeric string makes
        // int.Parse throw.
        curDifficult = int.Parse(index) == 1 ? Difficulty_Type_Enum.E_Normal : (int.Parse(index) == 2 ? Difficulty_Type_Enum.E_Hard : Difficulty_Type_Enum.E_Hell);
        best = curDifficult == Difficulty_Type_Enum.E_Normal ? UIManager.playerInfo.bestNormalFloor : (curDifficult == Difficulty_Type_Enum.E_Hard ? UIManager.playerInfo.bestHardFloor : UIManager.playerInfo.bestNightmareFloor);
        this["best"].Set(best);
        // Moves the highlight 400 units per button: "1" gives x -400, "2" gives 0 and "3" gives
        // 400.
        this ["select"].Set(new Vector3(-400+(int.Parse(index)-1)*400, 0, 0));
    }
    public void GainReward(string index){
        GameAudioManager.PlayBGM("ui_click"); 
    }
    /// <summary>
    /// 挑战最高纪录层
    /// </summary>
    public void ChallangeTheBestFloor(){
        //首先检查玩家钻石数是否足够，如果不够，就打开充值框
        if (UIManager.playerInfo.diamond >= 100) {
            // The 100-diamond cost is saved and the shared top bar refreshed before the configure
            // panel opens.
            UIManager.playerInfo.diamond-=100;
            LocalDataService.UpdatePlayerInfo(UIManager.playerInfo);
            UIManager.currentCommonPanel.UpdateUI();
        } else {
            // When the player has too few diamonds, the popup's callback grants 500 diamonds but
            // does not start the challenge, and the player has to press again.
            DiamondPopUpManager.OpenDiamondPopUpPanel(UIManager.uiRoot,delegate() {
                UIManager.playerInfo.diamond += 500;
                LocalDataService.UpdatePlayerInfo(UIManager.playerInfo);
                UIManager.currentCommonPanel.UpdateUI();
            }, null);
            return;
        }
        GameAudioManager.PlayBGM("ui_click"); 
        NGUITools.SetActive(this.gameObject, false);
        // best is the stored record for the selected difficulty, so the configure panel starts at
        // that floor; the callback shows this panel again when the configure panel closes.
        GameObject obj = ConfigureUIManager.OpenConfigurePanel(UIManager.uiRoot, null, best,curDifficult,delegate() {
            NGUITools.SetActive(this.gameObject, true);
            UIManager.ChangePanel(this.gameObject, true);
        });
        UIManager.ChangePanel(obj, true);
    }
    /// <summary>
    /// 挑战第1层
    /// </summary>
    public void Challange1stFloor(){
        GameAudioManager.PlayBGM("ui_click");
        NGUITools.SetActive(this.gameObject, false);
        // Same flow as ChallangeTheBestFloor, but fixed at floor 1 and with no diamond charge.
        GameObject obj = ConfigureUIManager.OpenConfigurePanel(UIManager.uiRoot, null,1,curDifficult,delegate() {
            NGUITools.SetActive(this.gameObject, true);
            UIManager.ChangePanel(this.gameObject, true);
        });
        UIManager.ChangePanel(obj, true);
    }
    /// <summary>
    /// 打开排行榜
    /// </summary>
    public void OpenRankPanel(){
        GameAudioManager.PlayBGM("ui_click");  
        NGUITools.SetActive(this.gameObject, false);
        GameObject obj = RankUIManager.OpenRankUIPanel(UIManager.uiRoot, "3", delegate() {
            NGUITools.SetActive(this.gameObject, true);
            UIManager.ChangePanel(this.gameObject, true);
        });
        UIManager.ChangePanel(obj, true);
    }
}
