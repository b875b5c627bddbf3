//敌人状态机的状态
public enum EnemyStat
{
    Move,
    Die,
    Freeze,
    //2001直线飞行
    SpecialinLineMove
}
