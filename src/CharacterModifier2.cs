/*
 * On each level-up up to level 50, runs the shared DMGPtg function modifier with argument 10 at
 * levels 10, 20, 30, 40 and 50.
 */
using UnityEngine;

public class CharacterModifier2 : CharacterModiBase
{
    public override int ID
    {
        get { return 2; }
    }

    public override void OnLevelUp(Player player)
    {
        if (player.Level > 50)
        {
            return;
        }

        if (player.Level % 10 == 0)
        {
            DBase.allFuncModifiers[AttriType.DMGPtg].Execute(new ModifierArgs(10, true));
        }
    }
}
