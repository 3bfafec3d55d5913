using System;
using System.Security.Cryptography;
using System.Text;

namespace Dravobex.NetExt.Security.Cryptography {
  /// <summary>
  /// Encrypts strings with AES-256 in CBC mode through FIPS-approved primitives only
  /// (AesCryptoServiceProvider, and PBKDF2 with HMAC-SHA1 to derive the key and IV from the
  /// pass phrase and the init vector the caller gives). Cipher text is Base64.
  /// </summary>
  public class RijndaelEnhancedFips {
    private const int _Iterations = 1000;

    private readonly byte[] _key;
    private readonly byte[] _iv;

    /// <param name="passPhrase">Secret the key is derived from.</param>
    /// <param name="initVector">At least 8 characters; salts the derivation of key and IV.</param>
    public RijndaelEnhancedFips(string passPhrase, string initVector) {
      using (var pbkdf = new Rfc2898DeriveBytes(passPhrase, Encoding.UTF8.GetBytes(initVector), _Iterations)) {
        _key = pbkdf.GetBytes(32);
        _iv = pbkdf.GetBytes(16);
      }
    }

    public static string QuickEncrypt(string plainText, string passPhrase, string initVector) {
      return new RijndaelEnhancedFips(passPhrase, initVector).Encrypt(plainText);
    }

    /// <summary>
    /// Returns an empty string when the text was encrypted with another key; throws on text that
    /// is not Base64 or not whole cipher blocks.
    /// </summary>
    public static string QuickDecrypt(string cipherText, string passPhrase, string initVector) {
      return new RijndaelEnhancedFips(passPhrase, initVector).Decrypt(cipherText);
    }

    /// <summary>
    /// False when the text cannot be decrypted with this pass phrase and init vector.
    /// </summary>
    public static bool TryQuickDecrypt(string cipherText, string passPhrase, string initVector, out string plainText) {
      try {
        return new RijndaelEnhancedFips(passPhrase, initVector).TryDecrypt(cipherText, out plainText);
      }
      catch (FormatException) {
      }
      catch (CryptographicException) {
      }
      plainText = null;
      return false;
    }

    public string Encrypt(string plainText) {
      using (var aes = CreateCipher()) {
        return RijndaelEnhanced.Encrypt(aes, plainText);
      }
    }

    public string Decrypt(string cipherText) {
      string plainText;
      return TryDecrypt(cipherText, out plainText) ? plainText : string.Empty;
    }

    private bool TryDecrypt(string cipherText, out string plainText) {
      using (var aes = CreateCipher()) {
        return RijndaelEnhanced.TryDecrypt(aes, cipherText, out plainText);
      }
    }

    private AesCryptoServiceProvider CreateCipher() {
      var aes = new AesCryptoServiceProvider();
      aes.Mode = CipherMode.CBC;
      aes.Padding = PaddingMode.PKCS7;
      aes.Key = _key;
      aes.IV = _iv;
      return aes;
    }
  }
}
