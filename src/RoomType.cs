/// <summary>
/// Room categories; Normal, the first member, is the zero default value.
/// </summary>
public enum RoomType
{
    Normal,
    Special,
    Treasure,
    Portal
}
