/*
 * Function modifier for HealthOnce: after base processing, heals the player instance at once by
 * data.value truncated to an int.
 */
using UnityEngine;

public class FuncModifer_HealOnce : FuncModiferBase
{
    public override AttriType AttriType
    {
        get { return AttriType.HealthOnce; }
    }

    public override void Execute(object args = null)
    {
        base.Execute(args);

        Player.instance.Heal((int)data.value, true);
    }
}
