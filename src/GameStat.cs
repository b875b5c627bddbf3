//游戏大状态
public enum GameStat
{
    Menu,
    Battle
}
