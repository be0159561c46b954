/*
 * Runs the level map screen. Init builds ten chapter pages and selects the latest stored level,
 * then either opens a tutorial step for specific guidestep values or shows one randomly chosen
 * reward popup. MapCtrl reads the static fields curMapIndex, curStMap, curDyMap, lastMap and
 * isDrag to mark reached levels and to compute and highlight the chosen one. Arrow buttons change
 * the page with an animated coroutine, while dragging ends with UICenterOnChild reporting the
 * centred page. Selecting a level fills the boss, reward and star-condition labels, and StartGame
 * hands curStMap to the configure panel.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;

public class MapUIManager : GameCtrlBase {
    private StMaterial stMaterial;
    /// <summary>
    /// curMapIndex is the zero-based page on show (0 to 9); lastMapIndex is the page shown before
    /// the last turn.
    /// </summary>
    public static int curMapIndex=0,lastMapIndex;
    public static StMap curStMap;
    public static  DyMap curDyMap;
    /// <summary>
    /// The page holding the highlighted slot, set by ShowMapList and by MapCtrl.SelectLevel.
    /// </summary>
    public static MapCtrl lastMap;
    private StEnemy stEnemy;
    private UIScrollView scrollView;
    private UICenterOnChild centerOnChild;
    private GameObject center;
    /// <summary>
    /// True from drag start until UICenterOnChild finishes; PageTurn and MapCtrl.SelectLevel ignore
    /// input while it is set.
    /// </summary>
    public static bool isDrag;

    //限时掉落材料ID
    private List<string> materialIds = new List<string>();
    //保存关卡
    private  List<GameObject> maps = new List<GameObject>();
    //UI组件列表
    private List<GameObject> uiComponents = new List<GameObject>();

    public static GameObject OpenMapUI(GameObject _parent,System.Action _onClose){
        GameObject go = NGUITools.AddChild(_parent, Resources.Load<GameObject>("UIPrefabs/Map/MapPanel"));
        go.name = "MapPanel";

        MapUIManager script = go.GetComponent<MapUIManager>();
        script.onClose = _onClose;
        script.Init();
        return go;
    }
    
    protected override void Init()
    {
        // Runs before the guide branches, so the pages and the selected level exist when a guide
        // callback calls StartGame, which needs curStMap, or Close.
        ShowMapList();
        if (UIManager.playerInfo.guidestep == 2) {
            GuideManager.OpenGuidePanel(UIManager.uiRoot,delegate() {
                StartGame();
            });
        } else if (UIManager.playerInfo.guidestep == 10) {
            GuideManager.OpenGuidePanel(UIManager.uiRoot, delegate()
            {
                Close();
            });
        } else if (UIManager.playerInfo.guidestep == 19) {
            GuideManager.OpenGuidePanel(UIManager.uiRoot,delegate() {
                StartGame();
            });
        } else if (UIManager.playerInfo.guidestep == 24) {
            GuideManager.OpenGuidePanel(UIManager.uiRoot, delegate()
            {
                Close();
            });
        } else {
            //必须前2关才能看见的弹框（钻石赠送，武器赠送，礼包赠送，VIP赠送，解锁角色）
            List<int> popList = new List<int>() {1,2 };
            // Popups 1 and 2 are always candidates; 3 is added when any of guns 8, 16, 24 or 32
            // has no stored row, and 4, 5 and 6 while the gift, VIP or role 1 and 4 unlocks are
            // still missing.
            if (LocalDataService.GetDyGunByStId(8) == null || LocalDataService.GetDyGunByStId(16) == null || LocalDataService.GetDyGunByStId(24) == null || LocalDataService.GetDyGunByStId(32) == null) {
                popList.Add(3);
            }
            if (!UIManager.playerInfo.gift) {
                popList.Add(4);
            }
            if (!UIManager.playerInfo.vip) {
                popList.Add(5);
            }
            if(!LocalDataService.GetDyRoleByStId(1).unlock || !LocalDataService.GetDyRoleByStId(4).unlock){
                popList.Add(6);
            }
            // Random.Range with ints excludes the upper bound, so every entry in popList is
            // equally likely; with all six present the index runs from 0 to 5.
            int index = Random.Range(0, popList.Count);
            switch(popList[index]){
                case 1:
                    // The "3dui" object stays hidden while a popup is open, and both popup
                    // callbacks turn it back on.
                    SwitchEnemy(false);
                    CoinPopUpManager.OpenCoinPopUpPanel(UIManager.uiRoot,delegate() {
                        UIManager.playerInfo.coin+=30000;
                        LocalDataService.UpdatePlayerInfo(UIManager.playerInfo);
                        UIManager.currentCommonPanel.UpdateUI();
                        SwitchEnemy(true);
                    }, delegate() {
                        SwitchEnemy(true);
                    });
                    break;
                case 2:
                    SwitchEnemy(false);
                    DiamondPopUpManager.OpenDiamondPopUpPanel(UIManager.uiRoot,delegate() {
                        UIManager.playerInfo.diamond+=500;
                        LocalDataService.UpdatePlayerInfo(UIManager.playerInfo);
                        UIManager.currentCommonPanel.UpdateUI();
                        SwitchEnemy(true);
                    }, delegate() {
                        SwitchEnemy(true);
                    });
                    break;
                case 3:
                    SwitchEnemy(false);
                    WeaponPopUpManager.OpenWeaponPopUpPanel(UIManager.uiRoot, delegate() {
                        // Guns 8, 16, 24 and 32 are each created at level 9 if missing, or else
                        // raised to level 9.
                        DyGun gun8=LocalDataService.GetDyGunByStId(8);
                        if(gun8==null){
                            gun8 = new DyGun{stgun_id=8,level=9};
                            LocalDataService.InsertDyGun(gun8);
                        }
                        else{
                            gun8.level = 9;
                            LocalDataService.UpdateDyGun(gun8);
                        }
                        DyGun gun16 = LocalDataService.GetDyGunByStId(16);
                        if(gun16==null){
                            gun16 = new DyGun{stgun_id=16,level=9};
                            LocalDataService.InsertDyGun(gun16);
                        }
                        else{
                            gun16.level = 9;
                            LocalDataService.UpdateDyGun(gun16);
                        }
                        DyGun gun24 = LocalDataService.GetDyGunByStId(24);
                        if(gun24==null){
                            gun24 = new DyGun{stgun_id=24,level=9};
                            LocalDataService.InsertDyGun(gun24);
                        }
                        else{
                            gun24.level = 9;
                            LocalDataService.UpdateDyGun(gun24);
                        }
                        DyGun gun32 = LocalDataService.GetDyGunByStId(32);
                        if(gun32 == null){
                            gun32 = new DyGun{stgun_id=32,level=9};
                            LocalDataService.InsertDyGun(gun32);
                        }
                        else{
                            gun32.level = 9;
                            LocalDataService.UpdateDyGun(gun32);
                        }
                        SwitchEnemy(true);
                    }, delegate() {
                        SwitchEnemy(true);
                    });
                    break;
                case 4:
                    SwitchEnemy(false);
                    GiftPopUpManager.OpenGiftPopUpPanel(UIManager.uiRoot, delegate()
                    {
                        // Once the gift flag is saved as true, popup 4 drops out of later draws.
                        // The callback also adds 5000 coins and 30 of material 9, and creates guns
                        // 5, 13, 21 and 29 at level 0 when they are absent.
                        UIManager.playerInfo.gift = true;
                        UIManager.playerInfo.coin += 5000;
                        LocalDataService.UpdatePlayerInfo(UIManager.playerInfo);
                        UIManager.currentCommonPanel.UpdateUI();
                        DyMaterial material9 = LocalDataService.GetDyMaterialByStId(9);
                        material9.num +=30;
                        LocalDataService.UpdateDyMaterial(material9);
                        DyGun gun5=LocalDataService.GetDyGunByStId(5);
                        if(gun5 == null){
                            gun5 = new DyGun{stgun_id=5,level=0};
                            LocalDataService.InsertDyGun(gun5);
                        }
                        DyGun gun13=LocalDataService.GetDyGunByStId(13);
                        if(gun13 == null){
                            gun13 = new DyGun{stgun_id=13,level=0};
                            LocalDataService.InsertDyGun(gun13);
                        }
                        DyGun gun21 = LocalDataService.GetDyGunByStId(21);
                        if(gun21 == null){
                            gun21 = new DyGun{stgun_id=21,level=0};
                            LocalDataService.InsertDyGun(gun21);
                        }
                        DyGun gun29 = LocalDataService.GetDyGunByStId(29);
                        if(gun29 == null){
                            gun29 = new DyGun{stgun_id=29,level=0};
                            LocalDataService.InsertDyGun(gun29);
                        }
                        SwitchEnemy(true);
                    }, delegate() {
                        SwitchEnemy(true);
                    });
                    break;
                case 5:
                    SwitchEnemy(false);
                    VIPPopUpManager.OpenVIPPopUpPanel(UIManager.uiRoot,delegate() {
                        //开通VIP
                        UIManager.playerInfo.vip = true;
                        // VIP stores head ids 1 to 16 as a comma-separated list and sets the count
                        // of every stored "head" purchase to 0.
                        UIManager.playerInfo.availableHeads = "1,2,3,4,5,6,7,8,9,10,11,12,13,14,15,16";
                        LocalDataService.UpdatePlayerInfo(UIManager.playerInfo);
                        //开通VIP获取系统赠送铜币，VIP头像开启
                        DyPurchase[] purchases = LocalDataService.GetDyPurchasesByType("head");
                        for (int i = 0; i < purchases.Length;i++ )
                        {
                            purchases[i].count = 0;
                            LocalDataService.UpdateDyPurchase(purchases[i]);
                        }
                        SwitchEnemy(true);
                    }, delegate() {
                        SwitchEnemy(true);
                    });
                    break;
                case 6:
                    SwitchEnemy(false);
                    UnlockRolePopUpManager.OpenUnlockRolePopUpPanel(UIManager.uiRoot,delegate() {
                        // Unlocks roles 1 and 4, stamping lastGainExpTime with the local time
                        // string, and sets guns 25 and 17 to level 7; once both roles are
                        // unlocked, popup 6 is no longer drawn.
                        DyRole role1 = LocalDataService.GetDyRoleByStId(1);
                        role1.unlock =true;
                        role1.lastGainExpTime = System.DateTime.Now.ToString();
                        LocalDataService.UpdateDyRole(role1);
                        DyGun gun25=LocalDataService.GetDyGunByStId(25);
                        gun25.level = 7;
                        LocalDataService.UpdateDyGun(gun25);
                        DyRole role4 = LocalDataService.GetDyRoleByStId(4);
                        role4.unlock = true;
                        role4.lastGainExpTime = System.DateTime.Now.ToString();
                        LocalDataService.UpdateDyRole(role4);
                        DyGun gun17 = LocalDataService.GetDyGunByStId(17);
                        gun17.level = 7;
                        LocalDataService.UpdateDyGun(gun17);
                        SwitchEnemy(true);
                    }, delegate() {
                        SwitchEnemy(true);
                    });
                    break;
            }
        }
        base.Init();
    }
	// Update is called once per frame
	void Update () {
        // Pressing Space closes the map panel on the frame the key goes down.
        if (Input.GetKeyDown(KeyCode.Space)) {
            Close();
        }
	}  
    /// <summary>
    /// 创建地图列表
    /// </summary>
    private void ShowMapList(){
        scrollView = this["mapPanel"].target.GetComponent<UIScrollView>();
        // Drag start sets isDrag; when UICenterOnChild finishes centring, DragScrollViewCallBack
        // updates the page index and clears the flag.
        scrollView.onDragStarted = new UIScrollView.OnDragNotification(DragScrollViewStarted);
        centerOnChild = this["mapGrid"].target.GetComponent<UICenterOnChild>();
        centerOnChild.onFinished = new SpringPanel.OnFinished(DragScrollViewCallBack);
        //初始化mapCtrl索引为最后索引
        curDyMap=LocalDataService.GetLastDyMap();
        // Ten levels per page, so level 13 gives page (13-1)/10 = 1.
        curMapIndex = (curDyMap.id-1)/10;
        for(int i=0;i<10;i++){
            // Chapters are numbered 1 to 10, and OpenMapCtrl names the pages Map1 to Map10, a
            // pattern DragScrollViewCallBack parses.
            maps.Add(MapCtrl.OpenMapCtrl(this["mapGrid"].target.gameObject,i+1,new System.Action<string>(SelectLevel)));

            if (curMapIndex == i)
            { 
                // lastMap must be set before the SelectLevel call below, which highlights through
                // it.
                lastMap = maps[i].GetComponent<MapCtrl>();
            }
        }
        this ["mapGrid"].target.GetComponent<UIGrid>().Reposition();
        //初始化UI组件
        uiComponents.Add(this ["bossname"].target.gameObject);
        uiComponents.Add(this ["bossfightpoint"].target.gameObject);
        uiComponents.Add(this ["exp"].target.gameObject);
        uiComponents.Add(this ["coin"].target.gameObject);
        uiComponents.Add(this ["target"].target.gameObject);
        uiComponents.Add(this ["star1"].target.gameObject);
        uiComponents.Add(this ["star2"].target.gameObject);
        uiComponents.Add(this ["star3"].target.gameObject);
        //选中当前关卡
        SelectLevel(curDyMap.id.ToString());
        // Each page is 1180 units wide; moving the panel left and its clip offset right by the
        // same amount shows page curMapIndex, e.g. page 2 sits at x -2360 with offset 2360.
        this["mapPanel"].target.transform.localPosition = new Vector3( -1180 * curMapIndex, -540, 0);
        this["mapPanel"].Set(new Vector2(1180 * curMapIndex, 0));
    }
    /// <summary>
    /// 选择关卡后显示右边第二栏相关内容
    /// <param name="index">index索引</param>
    /// </summary>
    public void SelectLevel(string index){
        GameAudioManager.PlayBGM("ui_click");
        curStMap=LocalDataService.GetStMapById(int.Parse(index));    
        curDyMap=LocalDataService.GetDyMapById(curStMap.id);
        // The boss enemy row drives the model prefab, its placement and the labels filled by
        // ShowUIRefreshEffect, so it is loaded before the coroutine starts.
        stEnemy=LocalDataService.GetStEnemyById(curStMap.boss);
        //选中当前点击的关卡
        lastMap.OnSelectLevel(true);
        //开启UI组件效果的携程
        StartCoroutine(ShowUIRefreshEffect()); 
        // A null DyMap means the level has no progress row, so the start button is disabled and
        // labelled as locked.
        this ["startgame"].Set(curDyMap==null?false:true);
        this ["startgameLabel"].Set(curDyMap==null?"未解锁":"开始游戏");
        //清除MapEnemy下所有的子物体（UIEnemy）
        NGUITools.DestroyChildren(this ["enemy"].target.transform);
        //生成UIEnemy预制体刷新模型的方式
        GameObject go = NGUITools.AddChild(this["enemy"].target.gameObject, Resources.Load<GameObject>("Prefabs/Enemy/UIEnemy" + curStMap.boss));
        //显示UIEnemy的UI
        go.transform.localPosition = new Vector3(float.Parse(stEnemy.pos.Split(',')[0], CultureInfo.InvariantCulture), float.Parse(stEnemy.pos.Split(',')[1], CultureInfo.InvariantCulture), float.Parse(stEnemy.pos.Split(',')[2], CultureInfo.InvariantCulture));
        // pos and scale are stored as "x,y,z" strings and parsed with the invariant culture, so a
        // dot decimal separator works whatever the device locale.
        go.transform.localScale = new Vector3(float.Parse(stEnemy.scale.Split(',')[0], CultureInfo.InvariantCulture), float.Parse(stEnemy.scale.Split(',')[1], CultureInfo.InvariantCulture), float.Parse(stEnemy.scale.Split(',')[2], CultureInfo.InvariantCulture));
        //显示掉落材料
        materialIds.Clear();
        // Each drop field is either the literal "null" for an empty slot or a string whose part
        // before the first '-' is the material id.
        materialIds.Add(curStMap.drop1);
        materialIds.Add(curStMap.drop2);
        materialIds.Add(curStMap.drop3);
        materialIds.Add(curStMap.drop4);
        for(int i=0;i<materialIds.Count;i++){
            if (!materialIds[i].Equals("null")) {
                NGUITools.SetActive(this ["drop" + (i+1)].target.gameObject,true);
                stMaterial = LocalDataService.GetStMaterialById(int.Parse(materialIds[i].Split('-')[0]));              
                //显示材料框架
                switch(stMaterial.quality){
                    // The frame colour follows the material quality letter D, C, B, A or S; any
                    // other letter leaves the frame colour unchanged.
                    case "D":this["drop" + (i+1) + "frame"].Set(Color.white);break;
                    case "C":this["drop" + (i+1) + "frame"].Set(new Color(59f/255, 208f/255, 0f));break;
                    case "B":this["drop" + (i+1) + "frame"].Set(new Color(0f, 171f/255, 1f));break;
                    case "A":this["drop" + (i+1) + "frame"].Set(new Color(199f/255, 0f, 231f/255));break;
                    case "S":this["drop" + (i+1) + "frame"].Set(new Color(255f/255, 121f/255, 0f));break;
                }
                //显示材料图标
                this["drop"+(i+1)+"icon"].Set("material"+stMaterial.id);
            } else {
                NGUITools.SetActive(this ["drop" + (i+1)].target.gameObject,false);
            }
            // The grid is repositioned after each slot so that hidden slots are packed out.
            this["dropGrid"].target.GetComponent<UIGrid>().Reposition();
        }
    }
    /// <summary>
    /// 地图翻页
    /// <param name="direction">翻页索引，1表示→，-1表示←</param>
    /// </summary>
    public void PageTurn(string direction){
        // Ignored at the first or last page in that direction and while a drag is in progress.
        if ((direction.Equals("1") && curMapIndex == 9) || (direction.Equals("-1") && curMapIndex == 0) || isDrag) {
            return;
        }
        GameAudioManager.PlayBGM("ui_click");
        lastMapIndex = curMapIndex;
        // direction must parse as an integer; "1" and "-1" move one page.
        curMapIndex+= int.Parse(direction);
        StartCoroutine(PageTurningAnimation());
    }
    /// <summary>
    /// 翻页缓动效果
    /// </summary>
    private IEnumerator PageTurningAnimation(){
        //打开遮挡mask，地图翻页时不允许点击关卡
        NGUITools.SetActive(this ["mapMask"].target.gameObject, true);
        //禁用触发签碰撞器，地图翻页时停用mapList中的点击事件
        maps[lastMapIndex].GetComponent<BoxCollider>().enabled = false;
        maps[curMapIndex].GetComponent<BoxCollider>().enabled = false;
        // Moves 80 units per frame, so a 1180-unit page takes 15 frames and overshoots by 20,
        // which the snap after the loop corrects.
        float rate = 80f;
        while(true){
            if (curMapIndex > lastMapIndex) {
                this["mapPanel"].target.transform.localPosition = new Vector3(this["mapPanel"].target.transform.localPosition.x - rate, -540, 0);
                this["mapPanel"].Set(new Vector2(this["mapPanel"].target.GetComponent<UIPanel>().clipOffset.x + rate, 0));
                // The exit test uses the target page's x, so the loop stops on the first frame at
                // or past it.
                if (this["mapPanel"].target.transform.localPosition.x <= -1180 * curMapIndex) {
                    break;
                }
            } else {
                this["mapPanel"].target.transform.localPosition = new Vector3(this["mapPanel"].target.transform.localPosition.x + rate, -540, 0);
                this["mapPanel"].Set(new Vector2(this["mapPanel"].target.GetComponent<UIPanel>().clipOffset.x - rate, 0));
                if (this["mapPanel"].target.transform.localPosition.x >= -1180 * curMapIndex) {
                    break;
                }
            }
            yield return new WaitForEndOfFrame();
        }
        
        this["mapPanel"].target.transform.localPosition = new Vector3(-1180 * curMapIndex, -540, 0);
        this["mapPanel"].Set(new Vector2(1180 * curMapIndex, 0));
        //关闭遮挡mask，翻页结束时允许点击关卡
        NGUITools.SetActive(this ["mapMask"].target.gameObject, false); 

        //启用签碰撞器，地图翻页时停用mapList中的点击事件
        maps[lastMapIndex].GetComponent<BoxCollider>().enabled = true;
        maps[curMapIndex].GetComponent<BoxCollider>().enabled = true;
        //转换任务描述
        this["chapter"].Set(string.Format("第{0}章", curMapIndex+1));        
        // At page 0 only the left arrow is hidden and at page 9 only the right arrow; every other
        // page shows both.
        if (curMapIndex == 0) {
            this ["left"].target.gameObject.SetActive(false);
        } else if (curMapIndex == 9) {
            this ["right"].target.gameObject.SetActive(false);
        } else {
            this ["left"].target.gameObject.SetActive(true);
            this ["right"].target.gameObject.SetActive(true);
        }
    }
    /// <summary>
    /// 拖动ScrollView开始回调函数
    /// </summary>
    private void DragScrollViewStarted(){
        isDrag = true;
    }

    /// <summary>
    /// 拖动ScrollView完成回调函数
    /// </summary>
    private void DragScrollViewCallBack(){
        //获取拖动时中心的物体
        center = this["mapGrid"].target.GetComponent<UICenterOnChild>().centeredObject;
        // On the next line, the centred page's name, e.g. "Map7", loses its first three characters
        // to give 7, so curMapIndex becomes 6; lastMapIndex keeps the previous page.
        lastMapIndex = curMapIndex;
        //从物体的名称属性中截取，然后覆盖静态变量curMapIndex
        curMapIndex = int.Parse(center.name.Substring(3, center.name.Length-3))-1;
        //转换章节
        this["chapter"].Set(string.Format("第{0}章", curMapIndex+1));
        //关闭正在拖动标识符
        isDrag = false;

        // Same arrow-visibility rule as at the end of PageTurningAnimation.
        if (curMapIndex == 0) {
            this ["left"].target.gameObject.SetActive(false);
        } else if (curMapIndex == 9) {
            this["right"].target.gameObject.SetActive(false);
        } else {
            this["left"].target.gameObject.SetActive(true);
            this["right"].target.gameObject.SetActive(true);
        }
    }
    /// <summary>
    /// 显示关卡UIComponents上UI组件的效果，并播放相应的声音翻页声；当点击开始游戏进入游戏时，执行游戏中翻页播放的声音
    /// </summary>
    private IEnumerator ShowUIRefreshEffect(){
        // Shows one label every 0.075 seconds, so the eight labels take about 0.6 seconds; each
        // uiComponents entry needs a UILabel for the effect's offset and height.
        int index = 0;
        //遍历关卡Component的list
        while (index < uiComponents.Count) {
            switch (index) {
                case 0 :
                    this ["bossname"].Set(stEnemy.name);
                    break;
                case 1 :
                    // Boss stats grow with the square of the level id: for id 10 the attack base
                    // is 20+0.5*100 = 70, defence 40+0.1*100 = 50 and hp 80+5*100 = 580, each
                    // scaled by the enemy's ratio and a fixed factor before Tools.CalcFightPoint.
                    this ["bossfightpoint"].Set(Tools.CalcFightPoint((20f+0.5f*Mathf.Pow(curStMap.id, 2))*stEnemy.atkratio*1.5f, 1f, (40f+0.1f*Mathf.Pow(curStMap.id, 2))*stEnemy.defratio*1.3f, (80f+5f*Mathf.Pow(curStMap.id, 2))*stEnemy.hpratio*1.8f,0,0,0,0,0));
                    break;
                case 2 :
                    this ["exp"].Set(curStMap.exp);
                    break;
                case 3 :
                    this ["coin"].Set(curStMap.coin);
                    break;
                case 4 :
                    this ["target"].Set("坚持"+curStMap.wave+"个回合");
                    break;
                case 5 :
                    this ["star1"].Set("血量高于"+curStMap.star1+"%");
                    break;
                case 6 :
                    this ["star2"].Set("时间少于"+curStMap.star2+"秒");
                    break;
                case 7 :
                    this ["star3"].Set("连击数高于"+curStMap.star3);
                    break;
            }
            // The effect is shifted left by half the label width and sized to the label height.
            UIRefreshEffect.ShowUIRefreshEffect(uiComponents[index],(new Vector3(-uiComponents[index].GetComponent<UILabel>().width/2,0,0)),UIRefreshEffect.Alignment.Middle,uiComponents[index].GetComponent<UILabel>().height);
            yield return new WaitForSeconds(0.075f);
            index++;
        }
    }
    
    /// <summary>
    /// 弹出升级界面
    /// </summary>
    public void StartGame(){
        GameAudioManager.PlayBGM("ui_click");
        //关闭地图界面
        NGUITools.SetActive(this.gameObject, false);
        //弹出升级界面
        GameObject obj = ConfigureUIManager.OpenConfigurePanel(UIManager.uiRoot,curStMap,0,Difficulty_Type_Enum.E_Normal,delegate() {   
            NGUITools.SetActive(this.gameObject, true);
            UIManager.ChangePanel(this.gameObject, true);
        });
        UIManager.ChangePanel(obj, true);
    }

    public void SwitchEnemy(bool enabled){
        this["3dui"].target.gameObject.SetActive(enabled);
    }

}
