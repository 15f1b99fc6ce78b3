using System.Security.Cryptography;
using System.Text;

public static class HashUtility
{
    /// <summary>
    /// SHA1 of the text's UTF-8 bytes, as 40 lower-case hex digits.
    /// </summary>
    public static string SHA1Sum(string text)
    {
        using (SHA1 sha1 = SHA1.Create())
        {
            byte[] hash = sha1.ComputeHash(Encoding.UTF8.GetBytes(text));
            StringBuilder hex = new StringBuilder(hash.Length * 2);
            foreach (byte b in hash)
            {
                hex.Append(b.ToString("x2"));
            }
            return hex.ToString();
        }
    }
}
