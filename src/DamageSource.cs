/// <summary>
/// Three damage-origin categories; friendly, the first member, is the zero default.
/// </summary>
public enum DamageSource
{
    friendly,
    hostile,
    neutral
}
