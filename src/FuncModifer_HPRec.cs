/*
 * Function modifier for HPRec: after base processing, passes data.value to Modifier.ChangeRecover
 * unchanged, with no division into a percent.
 */
using UnityEngine;

public class FuncModifer_HPRec : FuncModiferBase
{
    public override AttriType AttriType
    {
        get { return AttriType.HPRec; }
    }

    public override void Execute(object args = null)
    {
        base.Execute(args);

        Modifier.ChangeRecover(data.value);
    }
}
