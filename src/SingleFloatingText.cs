/*
 * Hides the floating text when FinishAnim is called and hands it to onCollectAct for reuse.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class SingleFloatingText : MonoBehaviour
{
    public Action<SingleFloatingText> onCollectAct;
    public Text mTxt;


    public void FinishAnim()
    {
        gameObject.SetActive_Check(false);
        onCollectAct?.Invoke(this);
    }
}
