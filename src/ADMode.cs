/// <summary>
/// An enum with one member, Unity, whose underlying value is 0.
/// </summary>
public enum ADMode
{
    Unity
}
