using UnityEngine;

public class Weapon_1 : Weapon
{
    private float typicalScale;

    public override int type => 1;

    protected override void Fire(int currentNumber, object obj)
    {
        base.Fire(currentNumber);

        var projectileBase = ProjectileManager.instance.GetProjectile(type);
        projectileBase.transform.position = player.spriteRenderer.transform.position;
        // Odd shots are mirrored, so with two projectiles one goes to each side of the sprite's
        // facing. The range scale that ResetProjectile set is kept.
        projectileBase.transform.localScale = Vector3.Scale(projectileBase.transform.localScale,
            (currentNumber % 2 == 0 ? 1 : -1) * new Vector3(-Mathf.Sign(player.spriteRenderer.transform.localScale.x), 1f, 1f));

        isSound = true;
    }
}
