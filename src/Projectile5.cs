/*
 * Adds only a Rigidbody2D and an initial direction field to the base projectile.
 */
using UnityEngine;

public class Projectile5 : ProjectileBase
{
    public Rigidbody2D rb;
    public Vector2 initDir;
}
