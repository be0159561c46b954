using System;
using UnityEngine;

/// <summary>
/// 战斗操作按钮：点击、按下（类型 0/2 按下或按住，其余为松开）、悬停与滑入的回调
/// </summary>
public class UI_GameBase : MonoBehaviour
{
    public Action<Vector2> m_click;
    public Action<Vector2, int> m_press;
    public Action<Vector2, float> m_hover;
    public Action<Vector2, float> m_slide;
}
