/*
 * Lobs projectiles by force: x follows the sprite's horizontal scale with ±0.15 jitter, and y is
 * fixed at 3.
 */
using UnityEngine;
using Random = UnityEngine.Random;

public class Weapon_4 : Weapon
{
    public override int type => 4;

    protected override void Fire(int currentNumber, object obj)
    {
        base.Fire(currentNumber);
        {
            ProjectileBase pro = ProjectileManager.instance.GetProjectile(type);

            Vector2 dir = new Vector2(player.spriteRenderer.transform.localScale.x + Random.Range(-0.15f, 0.15f), 3);
            // E.g. a scale.x of 1 gives roughly (1, 3) times the projectile speed.
            pro.GetComponent<Rigidbody2D>().AddForce(dir * FunctionScript.GetProjSpd(info));

            isSound = true;
        }
    }
}
