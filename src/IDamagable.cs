/// <summary>
/// Takes a damage value of type T together with a push force.
/// </summary>
public interface IDamagable<T>
{
    void TakeDamage(T damageTaken, float pushForce);
}
