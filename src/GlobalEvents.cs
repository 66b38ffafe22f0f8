/// <summary>
/// Holds string keys for global events; OnHeadPickup's key equals its name.
/// </summary>
public struct GlobalEvents
{
    public const string OnHeadPickup = "OnHeadPickup";
}
