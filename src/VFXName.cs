/// <summary>
/// The single member ReviveVFx has value 0, and ToString returns exactly that spelling.
/// </summary>
public enum VFXName
{
    ReviveVFx
}
