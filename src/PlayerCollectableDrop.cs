/*
 * A drop that is drawn to a collector. Touching the player collects it at once; touching any other
 * trigger makes it a child of that object and tweens it to the centre over 0.6 s before collecting
 * it. Either way it is then re-parented under DropManager, and its collider is active only while
 * the drop is visible.
 */
using System;
using DG.Tweening;
using UnityEngine;

/// <summary>
/// 需要飞到玩家身上的物体
/// </summary>
public class PlayerCollectableDrop : MonoBehaviour
{
    public Action<PlayerCollectableDrop> onCollectAct;
    public int value;

    public Collider2D collider2D;
    private void OnTriggerEnter2D(Collider2D other)
    {
        // The collider is turned off on the first contact, so a drop is collected only once.
        collider2D.enabled = false;
        if (other.GetComponent<Player>())
        {
            onCollectAct?.Invoke(this);
            transform.SetParent(DropManager.instance.transform);
        }
        else
        {
            // Parenting to the other collider lets the tween to Vector3.zero follow it as it
            // moves.
            transform.SetParent(other.transform);
            this.transform.DOLocalMove(Vector3.zero, 0.6f).SetEase(Ease.InOutBack).OnComplete(() =>
            {
                onCollectAct?.Invoke(this);
                transform.SetParent(DropManager.instance.transform);
            });
        }
    }

    public void SetValue(int number)
    {
        value = number;
    }
    public void OnBecameInvisible()
    {
        // Drops that are off screen can't be picked up.
        collider2D.enabled = false;
    }

    private void OnBecameVisible()
    {
        collider2D.enabled = true;
    }
}
