/*
 * Function modifier for MoveSpdPtg: after base processing, turns the percent in data.value into a
 * ratio by dividing by 100 and passes it to Modifier.ChangeMS.
 */
using UnityEngine;

public class FuncModifer_MS : FuncModiferBase
{
    public override AttriType AttriType
    {
        get { return AttriType.MoveSpdPtg; }
    }

    public override void Execute(object args = null)
    {
        base.Execute(args);
        var percent = data.value / 100;

        Modifier.ChangeMS(percent);
    }
}
