/// <summary>
/// Three character identities that dialogue lines use to pick a speaker.
/// </summary>
public enum Character
{
    Velvet,
    Player,
    AI
}
