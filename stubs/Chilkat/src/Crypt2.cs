// Stand-in for Chilkat.Crypt2: the string decoding the callers use.
using System;
using System.Text;

namespace Chilkat
{
    public class Crypt2 : IDisposable
    {
        /// <summary>Decodes base64 or base64url text and reads the bytes in the given character set.</summary>
        public string DecodeString(string encoded, string charset, string encoding)
        {
            string base64 = encoded ?? string.Empty;
            if (string.Equals(encoding, "base64url", StringComparison.OrdinalIgnoreCase))
                base64 = base64.Replace('-', '+').Replace('_', '/');
            else if (!string.Equals(encoding, "base64", StringComparison.OrdinalIgnoreCase))
                throw new NotSupportedException("Encoding " + encoding + " is not supported.");
            base64 = base64.PadRight(base64.Length + (4 - base64.Length % 4) % 4, '=');
            return Encoding.GetEncoding(charset).GetString(Convert.FromBase64String(base64));
        }

        public void Dispose()
        {
        }
    }
}
