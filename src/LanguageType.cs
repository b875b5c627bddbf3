/// <summary>
/// An enum with no members, so only default or a cast yields a value.
/// </summary>
public enum LanguageType
{
}
