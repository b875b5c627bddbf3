/// <summary>
/// Carries a value and a temporary flag to a modifier's Execute; the player's passive level-ups
/// always pass isTemp as true.
/// </summary>
public class ModifierArgs
{
    public float value;
    public bool isTemp;

    public ModifierArgs(float value, bool isTemp)
    {
        this.value = value;
        this.isTemp = isTemp;
    }
}
