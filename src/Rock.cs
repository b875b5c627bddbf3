/*
 * A rock that breaks when a projectile touches it. It turns off its collider, has a 20% chance to
 * spawn a health drop at its position, and reports itself through onCollectAct.
 */
using System;
using UnityEngine;

public class Rock : MonoBehaviour
{
    public Action<Rock> onCollectAct;
    public Collider2D collider2D;

    private void OnTriggerEnter2D(Collider2D other)
    {
        if (other.GetComponent<ProjectileBase>())
        {
            collider2D.enabled = false;
            RockDrop();
        }
    }

    //摧毁石头的收益
    private void RockDrop()
    {
        // Random.value falls between 0 and 1, so about one rock in five drops health.
        if(UnityEngine.Random.value<0.2f)
            DropManager.instance.SpawnHealthDrop(transform.position);
        onCollectAct?.Invoke(this);
    }

}
