using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 灌注怪物
/// </summary>
public class Enemy2002 : Enemy
{
    public void SelfKillCountDown(int num)
    {
        // After num seconds the enemy dies as if killed, with the usual drops.
        StartCoroutine(CountDownCo(num));
    }

    IEnumerator CountDownCo(int num)
    {
        
        yield return new WaitForSeconds(num);
        StartDieAnim();
    }
    
    private void OnDestroy() {
        StopAllCoroutines();
    }
}
