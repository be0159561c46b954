using System;
using UnityEngine;

/// <summary>
/// 敌人控制：动画、朝向、移动与碰墙检测
/// </summary>
public class EnemyControll : MonoBehaviour
{
    /// <summary>
    /// Animator parameters: move speed (float), attack and hurt (triggers).
    /// </summary>
    public string ani_MoveSpeed = "MoveSpeed";
    public string ani_Attack = "Attack";
    public string ani_Hurt = "Hurt";
    /// <summary>
    /// Touching a wall on that side.
    /// </summary>
    public bool m_ColliderLeft;
    public bool m_ColliderRight;

    private Enemy_Direction m_Direction = Enemy_Direction.enemy_dir_left;

    public Animator MAnimator
    {
        get { return GetComponent<Animator>(); }
    }

    public Transform MTransform
    {
        get { return transform; }
    }

    public Collider MCollider
    {
        get { return GetComponent<Collider>(); }
    }

    public Enemy_Direction MDirection
    {
        get { return m_Direction; }
    }

    /// <summary>
    /// Sets the facing without turning the model (the caller turns it).
    /// </summary>
    public Enemy_Direction MDirectionNotRotate
    {
        get { return m_Direction; }
        set { m_Direction = value; }
    }

    /// <summary>
    /// Moves the enemy along x with that force (its sign is the direction).
    /// </summary>
    public void HorizonalForce(float force)
    {
        throw new NotImplementedException();
    }

    public Vector3 GetColliderCenter()
    {
        return MCollider.bounds.center;
    }

    public void ShowDeathEffect()
    {
        throw new NotImplementedException();
    }
}
