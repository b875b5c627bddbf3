using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 灌注怪物
/// </summary>
public class Enemy2002 : Enemy
{
    public void SelfKillCountDown(int seconds)
    {
        // After that many seconds the enemy dies as if killed, with the usual drops.
        StartCoroutine(CountDownCo(seconds));
    }

    IEnumerator CountDownCo(int seconds)
    {
        
        yield return new WaitForSeconds(seconds);
        StartDieAnim();
    }
    
    private void OnDestroy() {
        StopAllCoroutines();
    }
}
