/*
 * On each level-up up to level 15, runs the shared EXPPtg function modifier with argument 10 at
 * levels 5, 10 and 15.
 */
using UnityEngine;

public class CharacterModifier1 : CharacterModiBase
{
    public override int ID
    {
        get { return 1; }
    }

    public override void OnLevelUp(Player player)
    {
        if (player.Level > 15)
        {
            return;
        }

        if (player.Level % 5 == 0)
        {
            DBase.allFuncModifiers[AttriType.EXPPtg].Execute(new ModifierArgs(10, true));
        }
    }
}
