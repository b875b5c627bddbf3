/*
 * Small argument holders: a weapon or passive choice, dialog text with a closing callback, and an
 * effect's name, position, parent and scale.
 */
using System;
using UnityEngine;

//武器选择反馈库
public class WeaponChooseArgs
{
    public int id;//武器 or 被动的 id
    public bool isWeapon;

    public WeaponChooseArgs(int id, bool isWeapon)
    {
        this.id = id;
        this.isWeapon = isWeapon;
    }
}
//对话反馈库
public class DialogArgs
{
    public string dialogContent;
    public Action finalAct;
}

//特效反馈的Args
public class VfxArgs
{
    public VFXName vfxName;
    public Vector3 pos;
    public Transform parentTrans;
    /// <summary>
    /// Scale stays 1 unless the sender sets it.
    /// </summary>
    public float scale = 1f;
}
