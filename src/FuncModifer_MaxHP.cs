/*
 * Function modifier for MAXHPRatio: after base processing, turns the percent in data.value into a
 * ratio and passes it to Modifier.ChangeMaxHP.
 */
using UnityEngine;

public class FuncModifer_MaxHP : FuncModiferBase
{
    public override AttriType AttriType
    {
        get { return AttriType.MAXHPRatio; }
    }

    public override void Execute(object args = null)
    {
        base.Execute(args);
        var percent = data.value / 100;

        Modifier.ChangeMaxHP(percent);
        // The player's maximum health is recomputed at once only when data.isTemp is set.
        if (data.isTemp)
        {
            Player.instance.UpdateMaxHealth();
        }
    }
}
