/*
 * Function modifier for ProjectSpdPtg: after base processing, turns the percent in data.value into
 * a ratio by dividing by 100 and passes it to Modifier.ChangeProjSpd.
 */
using UnityEngine;

public class FuncModifer_ProjectSpd : FuncModiferBase
{
    public override AttriType AttriType
    {
        get { return AttriType.ProjectSpdPtg; }
    }

    public override void Execute(object args = null)
    {
        base.Execute(args);
        var percent = data.value / 100;
        Modifier.ChangeProjSpd(percent);
    }
}
