/// <summary>
/// Seven text styling variants, from Bold through Smallcaps, Bold being zero.
/// </summary>
public enum TextVariant
{
    Bold,
    Italic,
    Underline,
    Strikethrough,
    Lowercase,
    Uppercase,
    Smallcaps
}
