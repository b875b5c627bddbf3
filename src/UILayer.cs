/// <summary>
/// Two layers: Main is valued 0 and PopOut is valued 1.
/// </summary>
public enum UILayer
{
    Main,
    PopOut
}
