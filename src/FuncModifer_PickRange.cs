/*
 * Function modifier for PickRangePtg: after base processing, turns the percent in data.value into
 * a ratio and passes it to Modifier.ChangePickRange.
 */
using UnityEngine;

public class FuncModifer_PickRange : FuncModiferBase
{
    public override AttriType AttriType
    {
        get { return AttriType.PickRangePtg; }
    }

    public override void Execute(object args = null)
    {
        base.Execute(args);
        var percent = data.value / 100;

        Modifier.ChangePickRange(percent);

        // Only when data.isTemp is set does the player's collect range get recomputed right away.
        if (data.isTemp == false)
        {
            return;
        }

        Player.instance.UpdateCollectRange();
    }
}
