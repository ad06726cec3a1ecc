using System;
using System.Text;

namespace Helpers
{
    /// <summary>
    /// Reads text that may or may not be Base64-encoded (a config file can be served either way).
    /// </summary>
    public static class Base64
    {
        /// <summary>
        /// True when text, apart from surrounding white space, is non-empty valid Base64; decoded
        /// is then the decoded bytes read with encoding. Otherwise false, and decoded is null.
        /// </summary>
        public static bool TryParseBase64(Encoding encoding, string text, out string decoded)
        {
            decoded = null;
            if (string.IsNullOrEmpty(text))
            {
                return false;
            }
            string trimmed = text.Trim();
            if (trimmed.Length == 0 || trimmed.Length % 4 != 0)
            {
                return false;
            }
            byte[] bytes = new byte[trimmed.Length / 4 * 3];
            int written;
            if (!Convert.TryFromBase64String(trimmed, bytes, out written))
            {
                return false;
            }
            decoded = (encoding ?? Encoding.UTF8).GetString(bytes, 0, written);
            return true;
        }
    }
}
