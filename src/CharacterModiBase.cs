/*
 * Base for character modifiers, which DBase instantiates by reflection and keys by ID; both hooks
 * default to doing nothing.
 */
using UnityEngine;
/// <summary>
/// 修改与角色相关的类继承自这个类
/// </summary>
public abstract class CharacterModiBase
{
    protected DataModifier modifier => GameManager.Instance.gd.tData.modifer;

    public virtual int ID => 0;

    public virtual void OnStartBattle(Player player)
    {
    }

    public virtual void OnLevelUp(Player player)
    {
    }
}
