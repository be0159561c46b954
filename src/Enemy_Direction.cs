/// <summary>
/// 敌人朝向
/// </summary>
public enum Enemy_Direction
{
    enemy_dir_left,
    enemy_dir_right
}
