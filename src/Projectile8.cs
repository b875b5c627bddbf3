using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// An area projectile that damages each enemy found inside its trigger once per cycle. ResetCo
/// clears the hit list every GetCDR(info) seconds so enemies still inside are hit again. A reset
/// from the pool restarts that loop, and collection uses the base behavior.
/// </summary>
public class Projectile8 : ProjectileBase
{
    private Coroutine refreshDmgCoroutine;

    public override void ResetProjectile()
    {
        base.ResetProjectile();

        // Stops the previous reuse's loop so the clears do not stack.
        if (refreshDmgCoroutine != null)
        {
            StopCoroutine(refreshDmgCoroutine);
        }

        refreshDmgCoroutine = StartCoroutine(ResetCo());
    }

    IEnumerator ResetCo()
    {
        while (true)
        {
            yield return new WaitForSeconds(FunctionScript.GetCDR(info));
            collidedEnemyList.Clear();
        }
    }

    protected override void OnTriggerEnter2D(Collider2D other)
    {
        base.OnTriggerEnter2D(other);
    }

    private void OnTriggerStay2D(Collider2D other)
    {
        if (!other.GetComponent<Enemy>())
        {
            return;
        }

        Debug.Log("VAR");
        var enemy = other.GetComponent<Enemy>();
        if (collidedEnemyList.Contains(enemy))
        {
            // Already hit this cycle; it waits for the next clear.
            return;
        }

        collidedEnemyList.Add(enemy);
        enemy.TakeDamage(FunctionScript.GetDmg(info), pushForce);

        currentAtkNum++;
    }
}
