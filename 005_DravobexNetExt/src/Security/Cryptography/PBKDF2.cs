using System;
using System.Security.Cryptography;

namespace Dravobex.NetExt.Security.Cryptography {
  /// <summary>
  /// This class uses a combination of salted and SHA1 hashed passwords
  /// through the PBKDF2 key derivation function.
  /// </summary>
  public class PBKDF2 {
    //size in bytes
    private const int _HashLength = 64;
    //can be any number, the higher the number the slower but more secure, but the pw has to be re-hashed for every user login so keep it under .5 seconds
    private const int _Iterations = 1000;

    /// <summary>
    /// To protect against brute force dictionary attacks we hash passwords on
    /// the server via the PBKDF2 encryption algorithm.
    /// </summary>
    private PBKDF2() {
    }

    /// <summary>
    /// Create salted PBKDF2 hash
    /// </summary>
    /// <param name="plainText">Password to be hashed.</param>
    /// <returns>String that should be saved in the database for this user</returns>
    public static string GetHash(string plainText) {
      // make a simple but secure salt
      var rng = new RNGCryptoServiceProvider();

      byte[] salt = new byte[_HashLength];

      // get a bunch of random data
      rng.GetBytes(salt);

      // compute the hash password for the first time
      byte[] hash = CreateHash(plainText, salt, _Iterations, _HashLength);

      // add info about this current hash to the password
      return _Iterations.ToString() + ":" + Convert.ToBase64String(salt) + ":" + Convert.ToBase64String(hash);
    }

    /// <summary>
    /// Create the PBKDF2 hash
    /// </summary>
    /// <param name="plainText">Password to be hashed.</param>
    /// <param name="salt">Byte array containing the salt for this plain text.</param>
    /// <param name="iterations">Int containing the number of iterations to perform.</param>
    /// <param name="hashLength">Desired length of generated hash</param>
    /// <returns>Salted PBKDF2 hash.</returns>
    private static byte[] CreateHash(string plainText, byte[] salt, int iterations, int hashLength) {
      byte[] result = null;

      lock (typeof(Rfc2898DeriveBytes)) {
        var pbkdf = new Rfc2898DeriveBytes(plainText, salt, iterations);

        result = pbkdf.GetBytes(hashLength);
      }

      return result;
    }

    /// <summary>
    /// Compare a plain text password against the db hash to see if it is valid
    /// </summary>
    /// <param name="plainText">Plain text password to be hashed.</param>
    /// <param name="hash">Hash string obtained from a database (contains the encryption params, salt and PBKDF2 hash)</param>
    /// <returns>true if the hash of the entered plainText is correct, false otherwise</returns>
    public static bool VerifyTextAgainstHash(string plainText, string hash) {
      // extract the parameters from the hash
      var chunks = hash.Split(new Char[] { ':' });

      int iterations = Convert.ToInt32(chunks[0]);
      byte[] salt = Convert.FromBase64String(chunks[1]);
      byte[] hashCheck = Convert.FromBase64String(chunks[2]);

      var computedHash = CreateHash(plainText, salt, iterations, _HashLength);

      return LengthConstantEquals(hashCheck, computedHash);
    }

    /// <summary>
    /// Compares 2 byte arrays in length-constant time. This comparison method
    /// is used so that password hashes cannot be extracted from an
    /// on-line system using a timing attack and then attacked off-line.
    /// </summary>
    /// <param name="byteArray1">Byte array containing a hash password.</param>
    /// <param name="byteArray2">Byte array containing a hash password.</param>
    /// <returns>
    /// False if the two hashes are not equal.
    /// </returns>
    private static bool LengthConstantEquals(byte[] byteArray1, byte[] byteArray2) {
      uint result = (uint)(byteArray1.Length ^ byteArray2.Length);
      for (int i = 0; i < byteArray1.Length && i < byteArray2.Length; ++i) {
        result |= (uint)byteArray1[i] ^ (uint)byteArray2[i];
      }

      return result == 0;
    }
  }
}
