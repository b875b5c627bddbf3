/*
 * Function modifier for CoinOnce: after base processing, grants gold once by passing data.value,
 * truncated to an int, to GameDataChanger.ChangeGold with a fixed label.
 */
using UnityEngine;

public class FuncModifer_CoinOnce : FuncModiferBase
{
    public override AttriType AttriType
    {
        get { return AttriType.CoinOnce; }
    }

    public override void Execute(object args = null)
    {
        base.Execute(args);
        GameDataChanger.ChangeGold((int)data.value, "金袋", false, true);
    }
}
