/// <summary>
/// Item categories: Standard, Stat, Active and Effect; Standard is the zero default.
/// </summary>
public enum ItemType
{
    Standard,
    Stat,
    Active,
    Effect
}
