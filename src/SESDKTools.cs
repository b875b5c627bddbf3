/*
 * Builds a delay coroutine that waits and then invokes an optional callback; nothing happens until
 * a caller starts it.
 */
using System;
using System.Collections;
using UnityEngine;

public static class SESDKTools
{
    /// <summary>
    /// 延时执行，由调用者StartCoroutine
    /// </summary>
    /// <param name="time">秒</param>
    /// <param name="action">回调</param>
    /// <param name="isRealtime">是否不受timeScale影响</param>
    public static IEnumerator ICoroutine(float time, Action action, bool isRealtime)
    {
        // With timeScale at 0, only the realtime wait ever finishes.
        if (isRealtime)
            yield return new WaitForSecondsRealtime(time);
        else
            yield return new WaitForSeconds(time);
        action?.Invoke();
    }
}
