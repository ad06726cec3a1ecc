using System;
using System.IO;
using System.Text;

/// <summary>
/// Small text and path helpers.
/// </summary>
public static class Utilities
{
    private static readonly char[] PruneCharacters = { ' ', '\t', '\r', '\n', '\uFEFF', '\0' };

    /// <summary>
    /// Trims spaces, tabs, line breaks and a byte-order mark from both ends, in place. null
    /// becomes the empty string.
    /// </summary>
    public static void Prune(ref string text)
    {
        text = text == null ? string.Empty : text.Trim(PruneCharacters);
    }

    /// <summary>
    /// The name of the last folder in a path, e.g. "Assets/Resources/Localization/English/" and
    /// "C:\Game\Localization\English" both give "English". Both separators are accepted.
    /// </summary>
    public static string GetDirectoryName(string path)
    {
        if (string.IsNullOrEmpty(path))
        {
            return string.Empty;
        }
        string trimmed = path.TrimEnd('/', '\\');
        int separator = trimmed.LastIndexOfAny(new[] { '/', '\\' });
        return separator >= 0 ? trimmed.Substring(separator + 1) : trimmed;
    }

    /// <summary>
    /// SHA-256 of the text's UTF-8 bytes, as 64 lowercase hexadecimal digits.
    /// </summary>
    public static string SHA256(string text)
    {
        byte[] hash = System.Security.Cryptography.SHA256.HashData(Encoding.UTF8.GetBytes(text ?? string.Empty));
        var builder = new StringBuilder(hash.Length * 2);
        foreach (byte b in hash)
        {
            builder.Append(b.ToString("x2"));
        }
        return builder.ToString();
    }
}
