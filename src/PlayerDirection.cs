/// <summary>
/// 角色朝向
/// </summary>
public enum PlayerDirection
{
    left,
    right
}
