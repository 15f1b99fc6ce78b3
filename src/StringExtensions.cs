using System.Text;

/// <summary>
/// Text helpers the localization uses to turn keys into readable names.
/// </summary>
public static class StringExtensions
{
    /// <summary>
    /// "someKeyName" becomes "some_key_name": each capital starts a new lower-case word.
    /// </summary>
    public static string CamelCaseToSnakeCase(this string text)
    {
        StringBuilder snake = new StringBuilder(text.Length + 8);
        for (int i = 0; i < text.Length; i++)
        {
            char c = text[i];
            if (char.IsUpper(c))
            {
                if (i > 0)
                {
                    snake.Append('_');
                }
                snake.Append(char.ToLowerInvariant(c));
            }
            else
            {
                snake.Append(c);
            }
        }
        return snake.ToString();
    }

    public static string ToUpperCaseFirst(this string text)
    {
        if (string.IsNullOrEmpty(text))
        {
            return text;
        }
        return char.ToUpperInvariant(text[0]) + text.Substring(1);
    }
}
