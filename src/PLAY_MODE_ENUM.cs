/// <summary>
/// 游戏模式：关卡、无尽
/// </summary>
public enum PLAY_MODE_ENUM
{
    play_mode_customs,
    play_mode_endless
}
