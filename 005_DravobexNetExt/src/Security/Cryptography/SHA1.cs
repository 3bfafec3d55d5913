using System;
using System.Text;
using System.Security.Cryptography;

namespace Dravobex.NetExt.Security.Cryptography {
  /// <summary>
  /// Provides methods for quickly hashing strings (e.g. passwords).
  /// </summary>
  public class SHA1 {
    private SHA1() {
    }

    /// <summary>
    /// Creates a SHA1 hash of a specified, clear text string such as a password.
    /// </summary>
    /// <param name="plainText">The string to be hashed.</param>
    /// <returns>
    /// A SHA1 hashed representation of a specified, clear text string such as
    /// a password.
    /// </returns>
    public static string GetHash(string plainText) {
      // it's THE Rule with cryptography never never never roll your own
      // instead leveraging the tried and tested algorithms already available in
      // .NET. When it comes to cryptography, inventing your own algorithms and
      // security mechanisms is a recipe for disaster
      lock (typeof(SHA1)) {
        using (SHA1CryptoServiceProvider hashProvider =
            new SHA1CryptoServiceProvider()) {

          byte[] hashedData =
              hashProvider.ComputeHash(Encoding.UTF8.GetBytes(plainText));

          // there is no reason to keep cached - we're never using this data
          // again so reduce the chance that it will get swapped to disk by
          // explicitly cleaning it up
          hashProvider.Clear();

          return Convert.ToBase64String(hashedData);
        }
      }
    }
  }
}
