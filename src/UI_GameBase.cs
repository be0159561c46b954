using System;
using UnityEngine;

/// <summary>
/// 战斗操作按钮：点击、按下（类型 0/2 按下或按住，其余为松开）、悬停与滑入的回调，
/// 带触点相对按钮中心的位置（子节点可用 UIEventTrigger 把按下转给它，如摇杆的左右两侧）
/// </summary>
public class UI_GameBase : MonoBehaviour
{
    public Action<Vector2> m_click;
    public Action<Vector2, int> m_press;
    public Action<Vector2, float> m_hover;
    public Action<Vector2, float> m_slide;

    private bool isPressed;
    private Vector2 touch;

    /// <summary>
    /// NGUI press (true) and release (false): type 0 and 1.
    /// </summary>
    public void OnPress(bool pressed)
    {
        isPressed = pressed;
        touch = LocalTouch();
        if (m_press != null)
        {
            m_press(touch, pressed ? 0 : 1);
        }
    }

    void OnClick()
    {
        if (m_click != null)
        {
            m_click(LocalTouch());
        }
    }

    /// <summary>
    /// The finger slides by delta while held.
    /// </summary>
    void OnDrag(Vector2 delta)
    {
        touch += delta;
        if (m_slide != null)
        {
            m_slide(touch, delta.magnitude);
        }
    }

    /// <summary>
    /// Held: the touch stays over the button each frame.
    /// </summary>
    void Update()
    {
        if (isPressed && m_hover != null)
        {
            m_hover(touch, Time.deltaTime);
        }
    }

    private Vector2 LocalTouch()
    {
        Vector3 local = UICamera.lastHit.point - transform.position;
        return new Vector2(local.x, local.y);
    }
}
