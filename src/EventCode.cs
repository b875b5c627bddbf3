/*
 * Holds string constants that serve as event-name keys shared between senders and listeners.
 */
using UnityEngine;

public class EventCode : MonoBehaviour
{
    //===========================数据类============================
    public const string OnGetEXP = "OnGetEXP";
    public const string UpdateGold_UI = "UpdateGold_UI";
    /// <summary>
    /// The string value omits the "_UI" suffix that the constant's name carries.
    /// </summary>
    public const string UpdateProptrait_UI = "UpdateProptrait";
    public const string ShowVfx = "ShowVfx";
}
