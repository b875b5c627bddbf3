using UnityEngine;

/// <summary>
/// Function modifier for RangePtg: after base processing, turns the percent in data.value into a
/// ratio and passes it to Modifier.ChangeRange.
/// </summary>
public class FuncModifer_Range : FuncModiferBase
{
    public override AttriType AttriType
    {
        get { return AttriType.RangePtg; }
    }

    public override void Execute(object args = null)
    {
        base.Execute(args);
        var percent = data.value / 100;

        Modifier.ChangeRange(percent);

        if (data.isTemp == false)
        {
            return;
        }

        // Only weapon 8, if equipped, has its range refreshed right away; its entry is cast to
        // Weapon_8 to reach UpdateRange.
        if (Player.instance.equipedWeapon.ContainsKey(8))
        {
            ((Weapon_8)Player.instance.equipedWeapon[8]).UpdateRange();
        }
    }
}
