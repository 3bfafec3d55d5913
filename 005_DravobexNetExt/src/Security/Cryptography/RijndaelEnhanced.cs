using System;
using System.Security.Cryptography;
using System.Text;

namespace Dravobex.NetExt.Security.Cryptography {
  /// <summary>
  /// The earlier string cipher, kept to read values written before RijndaelEnhancedFips: Rijndael
  /// with a 256-bit key in CBC mode, key and IV derived from the pass phrase and the init vector the
  /// caller gives with PasswordDeriveBytes (SHA1). Cipher text is Base64.
  /// </summary>
  public class RijndaelEnhanced {
    private readonly byte[] _key;
    private readonly byte[] _iv;

    /// <param name="passPhrase">Secret the key is derived from.</param>
    /// <param name="initVector">Salts the derivation of key and IV.</param>
    public RijndaelEnhanced(string passPhrase, string initVector) {
      using (var derive = new PasswordDeriveBytes(passPhrase, Encoding.UTF8.GetBytes(initVector), "SHA1", 100)) {
        _key = derive.GetBytes(32);
        _iv = derive.GetBytes(16);
      }
    }

    public static string QuickEncrypt(string plainText, string passPhrase, string initVector) {
      return new RijndaelEnhanced(passPhrase, initVector).Encrypt(plainText);
    }

    /// <summary>
    /// Returns an empty string when the text was encrypted with another key or scheme; throws on
    /// text that is not Base64 or not whole cipher blocks.
    /// </summary>
    public static string QuickDecrypt(string cipherText, string passPhrase, string initVector) {
      return new RijndaelEnhanced(passPhrase, initVector).Decrypt(cipherText);
    }

    /// <summary>
    /// False when the text cannot be decrypted with this pass phrase and init vector.
    /// </summary>
    public static bool TryQuickDecrypt(string cipherText, string passPhrase, string initVector, out string plainText) {
      try {
        return new RijndaelEnhanced(passPhrase, initVector).TryDecrypt(cipherText, out plainText);
      }
      catch (FormatException) {
      }
      catch (CryptographicException) {
      }
      plainText = null;
      return false;
    }

    public string Encrypt(string plainText) {
      using (var rijndael = CreateCipher()) {
        return Encrypt(rijndael, plainText);
      }
    }

    /// <summary>The Base64 cipher text of plainText (UTF-8) under the cipher's key and IV.</summary>
    internal static string Encrypt(SymmetricAlgorithm cipher, string plainText) {
      byte[] plainBytes = Encoding.UTF8.GetBytes(plainText ?? string.Empty);
      using (var encryptor = cipher.CreateEncryptor()) {
        return Convert.ToBase64String(encryptor.TransformFinalBlock(plainBytes, 0, plainBytes.Length));
      }
    }

    public string Decrypt(string cipherText) {
      string plainText;
      return TryDecrypt(cipherText, out plainText) ? plainText : string.Empty;
    }

    private bool TryDecrypt(string cipherText, out string plainText) {
      using (var rijndael = CreateCipher()) {
        return TryDecrypt(rijndael, cipherText, out plainText);
      }
    }

    /// <summary>
    /// False when the text is empty or was encrypted with another key or scheme; throws on text
    /// that is not Base64 or not whole cipher blocks.
    /// </summary>
    internal static bool TryDecrypt(SymmetricAlgorithm cipher, string cipherText, out string plainText) {
      plainText = null;
      if (string.IsNullOrEmpty(cipherText)) {
        return false;
      }
      byte[] cipherBytes = Convert.FromBase64String(cipherText);
      if (cipherBytes.Length == 0 || cipherBytes.Length % 16 != 0) {
        throw new CryptographicException("The input data is not a complete block.");
      }
      using (var decryptor = cipher.CreateDecryptor()) {
        byte[] plainBytes;
        try {
          plainBytes = decryptor.TransformFinalBlock(cipherBytes, 0, cipherBytes.Length);
        }
        catch (CryptographicException) {
          // Bad padding: the text was encrypted with another key or scheme.
          return false;
        }
        plainText = Encoding.UTF8.GetString(plainBytes);
        return true;
      }
    }

    private RijndaelManaged CreateCipher() {
      var rijndael = new RijndaelManaged();
      rijndael.Mode = CipherMode.CBC;
      rijndael.Padding = PaddingMode.PKCS7;
      rijndael.Key = _key;
      rijndael.IV = _iv;
      return rijndael;
    }
  }
}
