/// <summary>
/// 常用声音的id，对应SAM表的id(PlaySAM参数)
/// </summary>
public static class TSAMState
{
    /// <summary>
    /// The ids skip 9 and 10, and only these four have names.
    /// </summary>
    public const int Hurt = 8;
    public const int Heal = 11;
    public const int Exp = 12;
    public const int LevelUP = 13;
}
