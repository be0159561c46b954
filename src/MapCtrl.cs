/*
 * Controls one chapter page of ten levels on the map screen. OpenMapCtrl loads the prefab
 * Map{index} and stores the chapter number and the level-selected callback. Init then marks each
 * slot as reached or locked by comparing its global level id with MapUIManager.curDyMap, which has
 * to be set before the page is created. A click deselects the slot on the page held in
 * MapUIManager.lastMap, then passes the global level id to the callback.
 */
using UnityEngine;

public class MapCtrl : GameCtrlBase {
    private int index;
    private System.Action<string> selectLevel;
    private DyMap dyMap;
    private UISprite[] stars;
    public static GameObject OpenMapCtrl(GameObject _parent,int _index,System.Action<string> _selectLevel){
        GameObject go = NGUITools.AddChild(_parent, Resources.Load<GameObject>("UIPrefabs/Map/Map"+_index));
        go.name = "Map"+_index;
        
        MapCtrl script = go.GetComponent<MapCtrl>();
        script.index = _index;
        script.selectLevel = _selectLevel;
        script.Init();
        return go;
    }
    protected override void Init()
    {
        UpdateLevelsState();
        base.Init();
    }
    private void UpdateLevelsState(){
        //更新10种关卡状态
        for (int i = 0; i < 10; i++) {
            //先获取10个关卡下的3颗星
            stars = this["stars" + (i+1)].target.GetComponentsInChildren<UISprite>();
            //判断索引是否大于当前关卡（解锁的关卡），大于 解锁图片显示，反之 解锁图片隐藏
            if ((index - 1) * 10 + (i + 1) <= MapUIManager.curDyMap.id) {
                this ["normal" + (i + 1)].target.gameObject.SetActive(true);

                dyMap = LocalDataService.GetDyMapById((index - 1) * 10 + (i + 1));
                //获取当前索引下关卡获得的星数，将不是当前获得星数的星星隐藏，从左至右显示
                for (int j = 0; j < 3 - dyMap.star; j++) {
                    NGUITools.SetActive(stars[j].gameObject, false);
                }
                this ["stars" + (i + 1)].target.GetComponent<UIGrid>().Reposition();
            } else {
                this["unlock" + (i+1)].target.gameObject.SetActive(true);
                //设置被隐藏的关卡的星星隐藏
                for (int j = 0; j < 3; j++) {
                    NGUITools.SetActive(stars[j].gameObject, false); 
                }
            }
        }
    }
    /// <summary>
    /// 选中关卡
    /// </summary>
    public void SelectLevel(GameObject level){
        //滑动时不执行事件
        if(!MapUIManager.isDrag){
            //选中上一个时取消选中
            MapUIManager.lastMap.OnSelectLevel(false);  
            // The deselect just above runs while curStMap still names the previous level, so it
            // clears the old highlight; MapUIManager.SelectLevel sets the new one through lastMap,
            // which this line points at this page.
            MapUIManager.lastMap = base.GetComponent<MapCtrl>();
            // Drops the first five characters of the clicked object's name, parses the rest as the
            // slot number and adds curMapIndex*10, so slot 4 on the third page (curMapIndex 2)
            // yields "24".
            selectLevel.Invoke(((int.Parse(level.name.Substring(5, level.name.Length-5))+MapUIManager.curMapIndex*10)).ToString());
        }
    }    

    /// <summary>
    /// 根据激活值判断某个选框是否开启
    /// <param name="active">激活值</param>
    /// </summary>
    public void OnSelectLevel(bool active){
        // The highlighted slot comes from the global id: id 13 gives (13-1)%10+1 = 3.
        this["selected"+((MapUIManager.curStMap.id-1)%10+1)].target.gameObject.SetActive(active);
    }  
}
