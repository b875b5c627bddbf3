/*
 * Relays an animation event calling CallBack to callBackAct when one is assigned.
 */
using UnityEngine;
using UnityEngine.Events;

// 此脚步负责动画结束时的回调函数实现
public class AnimatorCallBack : MonoBehaviour
{
    //事件必须是添加的动画结束关键帧事件
    public UnityAction callBackAct;

    public void CallBack()
    {
        callBackAct?.Invoke();
    }
}
