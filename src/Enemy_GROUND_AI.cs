/// <summary>
/// 地面敌人AI状态：巡逻、追踪、攻击
/// </summary>
public enum Enemy_GROUND_AI
{
    enemy_walk_normal,
    enemy_walk_target,
    enemy_walk_attack
}
