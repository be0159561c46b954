using UnityEngine;

/// <summary>
/// 战斗操作按钮的容器：其下的所有按钮
/// </summary>
public class UI_Container : MonoBehaviour
{
    public UI_GameBase[] items;
}
