/// <summary>
/// Three units, Hour, Minute and Second, valued 0, 1 and 2.
/// </summary>
public enum TimeType
{
    Hour,
    Minute,
    Second
}
