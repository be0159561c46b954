using UnityEngine;

/// <summary>
/// 敌人控制：动画、朝向、移动与碰墙检测
/// </summary>
public class EnemyControll : MonoBehaviour
{
    /// <summary>
    /// Animator parameters: move speed (float), attack and hurt (triggers, and the states they
    /// play).
    /// </summary>
    public string ani_MoveSpeed = "MoveSpeed";
    public string ani_Attack = "attack";
    public string ani_Hurt = "hurt";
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

    void Update()
    {
        // 动画：攻击、受伤播完一遍后回到 idle 或 walk（随 MoveSpeed）
        AnimatorStateInfo info = MAnimator.GetCurrentAnimatorStateInfo(0);
        if (!info.IsName(ani_Attack) && !info.IsName(ani_Hurt) || info.normalizedTime >= 1)
        {
            MAnimator.Play(MAnimator.GetFloat(ani_MoveSpeed) > 0 ? "walk" : "idle");
        }
        // 两侧 0.1 以内的墙
        int wall = 1 << LayerMask.NameToLayer("Wall");
        float reach = MCollider.bounds.size.x / 2 + 0.1f;
        m_ColliderLeft = Physics.Raycast(GetColliderCenter(), Vector3.left, reach, wall);
        m_ColliderRight = Physics.Raycast(GetColliderCenter(), Vector3.right, reach, wall);
    }

    /// <summary>
    /// Moves the enemy along x at that speed for this frame (its sign is the direction).
    /// </summary>
    public void HorizonalForce(float force)
    {
        transform.position += new Vector3(force * Time.deltaTime, 0, 0);
    }

    public Vector3 GetColliderCenter()
    {
        return MCollider.bounds.center;
    }

    /// <summary>
    /// Blood at the body's centre, gone after a second.
    /// </summary>
    public void ShowDeathEffect()
    {
        Destroy(Instantiate(Resources.Load<GameObject>("Effects/Effect_Blood"), GetColliderCenter(), Quaternion.identity), 1f);
    }
}
