/// <summary>
/// Four movement directions plus None, which, as the first member, is zero.
/// </summary>
public enum Direction
{
    None,
    Up,
    Down,
    Left,
    Right
}
