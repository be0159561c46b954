/// <summary>
/// 游戏状态
/// </summary>
public enum Game_State_Enum
{
    S_Running,
    S_Pause,
    S_Over,
    S_Win
}
