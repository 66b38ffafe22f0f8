/// <summary>
/// Facial expressions a dialogue line can show; Neutral is the zero default.
/// </summary>
public enum Expression
{
    Neutral,
    Angry,
    Happy,
    Surprised
}
