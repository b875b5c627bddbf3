/*
 * Function modifier for DEF: after base processing, passes data.value as a flat amount, truncated
 * to an int rather than read as a percent, to Modifier.ChangeDef.
 */
using UnityEngine;

public class FuncModifer_DEF : FuncModiferBase
{
    public override AttriType AttriType
    {
        get { return AttriType.DEF; }
    }

    public override void Execute(object args = null)
    {
        base.Execute(args);
        Modifier.ChangeDef((int)data.value);
    }
}
