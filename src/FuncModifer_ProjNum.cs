/*
 * Function modifier for ProjectNum: after base processing, passes data.value as a whole count,
 * truncated to an int and not a percent, to Modifier.ChangeProjNum.
 */
using UnityEngine;

public class FuncModifer_ProjNum : FuncModiferBase
{
    public override AttriType AttriType
    {
        get { return AttriType.ProjectNum; }
    }

    public override void Execute(object args = null)
    {
        base.Execute(args);
        var addValue = (int)data.value;
        Modifier.ChangeProjNum(addValue);
    }
}
