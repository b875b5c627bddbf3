/// <summary>
/// A contract with a single parameterless Die method that returns nothing.
/// </summary>
public interface IDie
{
    void Die();
}
