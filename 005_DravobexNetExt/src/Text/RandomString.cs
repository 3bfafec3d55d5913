using System;
using System.Linq;
using System.Text;
using System.Security.Cryptography;

namespace Dravobex.NetExt.Text
{
	public class RandomString
	{
		private RandomString() { }

		/// <summary>
		/// Each character first picks digits or letters with equal odds, so digits make up about
		/// half the output even though there are only 10 of them.
		/// </summary>
		public static string GetRandomAlphaNumericString(int length)
		{
			string numbers = "0123456789";
			string letters = "abcdefghijklmnopqrstuvwxyzABCDEFGHIJKLMNOPQRSTUVWXYZ";

			// Use the StringBuilder class for creating our random
			// string since it is highly efficient
			StringBuilder sb = new StringBuilder(length);
			using (RandomNumberGenerator random = new RNGCryptoServiceProvider())
			{
				for (int j = 0; j < length; j++)
				{
					// Choose which array to take the character from
					string charArray = GetRandomIndex(random, 2) == 0 ? numbers : letters;
					// Choose the character within the array
					sb.Append(charArray[GetRandomIndex(random, charArray.Length)]);
				}
			}

			return sb.ToString();
		}

		/// <summary>
		/// Return random Int32 from 0 (inclusive) to exclusiveBound, with uniform distribution.
		/// </summary>
		/// <param name="rng">RandomNumberGenerator</param>
		/// <param name="exclusiveUpperBound">random is from 0 to this number (exclusive).</param>
		private static int GetRandomIndex(RandomNumberGenerator rng, int exclusiveUpperBound)
		{
			byte[] randomNumber = new byte[1];
			// Rejection sampling avoids modulo bias. Example: for a bound of 62, bytes from 248 up
			// are redrawn, leaving 248 values, which is 4 times 62.
			int rejectionThreshold = (256 - (256 % exclusiveUpperBound));
			int next;

			do
			{
				rng.GetBytes(randomNumber);
				next = randomNumber[0];
			} while (next >= rejectionThreshold);

			return next % exclusiveUpperBound;
		}
	}
}
