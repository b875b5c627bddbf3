/// <summary>
/// An empty enum: default gives 0, and any other value needs a cast.
/// </summary>
public enum AppChannel
{
}
