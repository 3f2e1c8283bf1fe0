/// <summary>
/// Extension that upper-cases only the first character with the current culture, returning null or
/// empty text unchanged.
/// </summary>
public static class StringTransformations
{
    public static string FirstLetterUpper(this string text)
    {
        if (string.IsNullOrEmpty(text))
            return text;
        return char.ToUpper(text[0]) + text.Substring(1);
    }
}
