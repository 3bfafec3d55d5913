/*
 * Reduces an English word to a stem by running the Porter rule steps in order over a char array.
 * Stem copies the word into the array. Each step receives k, the index of the current last letter,
 * and returns a new k, sometimes overwriting letters in place. The result is the array prefix up
 * to k. Every replacement is no longer than the suffix it replaces, so the array never has to
 * grow.
 */
namespace Dravobex.ContentCentral.BusinessObjects
{
	/// <summary>
	/// Minimal Porter stemmer implementation, running the five rule steps of the
	/// Porter algorithm over a lower-case word.
	/// </summary>
	internal static class PorterStemmer
	{
		internal static string Stem(string word)
		{
			// Null, empty, and one- or two-letter words come back unchanged.
			if (string.IsNullOrEmpty(word) || word.Length <= 2) return word;

			char[] b = word.ToCharArray();
			int k = b.Length - 1;

			// The order matters because later rules test endings made by earlier ones; for
			// example, Step4 can remove an 'ate' that Step2 wrote in place of 'ational'.
			k = Step1a(b, k);
			k = Step1b(b, k);
			k = Step1c(b, k);
			k = Step2(b, k);
			k = Step3(b, k);
			k = Step4(b, k);
			k = Step5(b, k);
			return new string(b, 0, k + 1);
		}

		/// <summary>
		/// Only lower-case a, e, i, o and u are vowels. A y is a consonant at the start or after a
		/// vowel, and a vowel after a consonant. So the y in 'toy' is a consonant, and each y in
		/// 'syzygy' is a vowel. Any other character, upper case included, counts as a consonant.
		/// </summary>
		private static bool IsConsonant(char[] b, int i)
		{
			switch (b[i])
			{
				case 'a':
				case 'e':
				case 'i':
				case 'o':
				case 'u':
					return false;
				case 'y':
					return (i == 0) || !IsConsonant(b, i - 1);
				default:
					return true;
			}
		}

		/// <summary>
		/// Counts m, the number of vowel-run then consonant-run pairs in b[0..k] after any leading
		/// consonants. For 'oats', the first loop stops at 'o', then 'oa' followed by 'ts' makes
		/// one pair, so m is 1. A negative k or an all-consonant prefix gives 0.
		/// </summary>
		private static int Measure(char[] b, int k)
		{
			if (k < 0) return 0;
			int n = 0;
			int i = 0;
			while (i <= k) { if (!IsConsonant(b, i)) break; i++; }
			if (i > k) return 0;
			while (i <= k)
			{
				while (i <= k && !IsConsonant(b, i)) i++;
				if (i > k) break;
				while (i <= k && IsConsonant(b, i)) i++;
				n++;
			}
			return n;
		}

		private static bool ContainsVowel(char[] b, int k)
		{
			for (int i = 0; i <= k; i++)
				if (!IsConsonant(b, i)) return true;
			return false;
		}

		private static bool EndsDoubleConsonant(char[] b, int k)
		{
			if (k < 1) return false;
			if (b[k] != b[k - 1]) return false;
			return IsConsonant(b, k);
		}

		/// <summary>
		/// Tests for consonant, vowel, consonant at the end, where the last letter is not w, x or
		/// y. 'hop' passes and 'snow' does not.
		/// </summary>
		private static bool EndsCVC(char[] b, int k)
		{
			if (k < 2) return false;
			if (!IsConsonant(b, k)) return false;
			if (IsConsonant(b, k - 1)) return false;
			if (!IsConsonant(b, k - 2)) return false;
			char c = b[k];
			return !(c == 'w' || c == 'x' || c == 'y');
		}

		private static bool EndsWith(char[] b, int k, string s)
		{
			int l = s.Length;
			if (l > k + 1) return false;
			for (int i = 0; i < l; i++)
				if (b[k - l + 1 + i] != s[i]) return false;
			return true;
		}

		/// <summary>
		/// Overwrites the suffix ending at k and returns the new last index. For 'relational', k is
		/// 9 and the suffix length is 7, so start is 2. 'ate' is written at indexes 3 to 5 and 5 is
		/// returned, leaving 'relate'.
		/// </summary>
		private static int ReplaceSuffix(char[] b, int k, int suffixLen, string replacement)
		{
			int start = k - suffixLen;
			for (int i = 0; i < replacement.Length; i++)
				b[start + 1 + i] = replacement[i];
			return start + replacement.Length;
		}

		private static int Step1a(char[] b, int k)
		{
			// 'sses' and 'ies' lose two letters, giving 'ss' and 'i'. 'ss' is kept, and any other
			// final s is dropped.
			if (b[k] == 's')
			{
				if (EndsWith(b, k, "sses")) { k -= 2; }
				else if (EndsWith(b, k, "ies")) { k -= 2; }
				else if (EndsWith(b, k, "ss")) { /* keep */ }
				else { k -= 1; }
			}
			return k;
		}

		private static int Step1b(char[] b, int k)
		{
			// 'eed' becomes 'ee' only when m before it is above 0, and the ed and ing rules are
			// skipped either way.
			if (EndsWith(b, k, "eed"))
			{
				if (Measure(b, k - 3) > 0) k -= 1;
				return k;
			}

			bool shortened = false;
			int newK = k;
			if (EndsWith(b, k, "ed"))
			{
				if (ContainsVowel(b, k - 2)) { newK = k - 2; shortened = true; }
			}
			else if (EndsWith(b, k, "ing"))
			{
				if (ContainsVowel(b, k - 3)) { newK = k - 3; shortened = true; }
			}
			// After ed or ing is removed, 'at', 'bl' and 'iz' regain an e. A doubled consonant
			// other than l, s or z loses one letter, and an m=1 stem ending
			// consonant-vowel-consonant gains an e. So 'hopping' becomes 'hop' and 'hoping'
			// becomes 'hope'. Writing at ++k always fits because at least two letters were
			// removed.
			if (shortened)
			{
				k = newK;
				if (EndsWith(b, k, "at")) { b[++k] = 'e'; }
				else if (EndsWith(b, k, "bl")) { b[++k] = 'e'; }
				else if (EndsWith(b, k, "iz")) { b[++k] = 'e'; }
				else if (EndsDoubleConsonant(b, k))
				{
					char c = b[k];
					if (c != 'l' && c != 's' && c != 'z') k -= 1;
				}
				else if (Measure(b, k) == 1 && EndsCVC(b, k)) { b[++k] = 'e'; }
			}
			return k;
		}

		private static int Step1c(char[] b, int k)
		{
			// A final y becomes i when an earlier letter is a vowel, so 'happy' becomes 'happi'
			// but 'sky' is kept.
			if (k > 0 && b[k] == 'y' && ContainsVowel(b, k - 1))
				b[k] = 'i';
			return k;
		}

		private static int Step2(char[] b, int k)
		{
			// The penultimate letter picks which suffixes to try. A suffix is replaced only when
			// the stem before it has m above 0. The first suffix that matches ends the search,
			// even if its measure test fails.
			if (k < 2) return k;
			switch (b[k - 1])
			{
				case 'a':
					if (EndsWith(b, k, "ational")) { if (Measure(b, k - 7) > 0) return ReplaceSuffix(b, k, 7, "ate"); }
					else if (EndsWith(b, k, "tional")) { if (Measure(b, k - 6) > 0) return ReplaceSuffix(b, k, 6, "tion"); }
					break;
				case 'c':
					if (EndsWith(b, k, "enci")) { if (Measure(b, k - 4) > 0) return ReplaceSuffix(b, k, 4, "ence"); }
					else if (EndsWith(b, k, "anci")) { if (Measure(b, k - 4) > 0) return ReplaceSuffix(b, k, 4, "ance"); }
					break;
				case 'e':
					if (EndsWith(b, k, "izer")) { if (Measure(b, k - 4) > 0) return ReplaceSuffix(b, k, 4, "ize"); }
					break;
				case 'l':
					if (EndsWith(b, k, "entli")) { if (Measure(b, k - 5) > 0) return ReplaceSuffix(b, k, 5, "ent"); }
					else if (EndsWith(b, k, "ousli")) { if (Measure(b, k - 5) > 0) return ReplaceSuffix(b, k, 5, "ous"); }
					else if (EndsWith(b, k, "abli")) { if (Measure(b, k - 4) > 0) return ReplaceSuffix(b, k, 4, "able"); }
					else if (EndsWith(b, k, "alli")) { if (Measure(b, k - 4) > 0) return ReplaceSuffix(b, k, 4, "al"); }
					else if (EndsWith(b, k, "eli")) { if (Measure(b, k - 3) > 0) return ReplaceSuffix(b, k, 3, "e"); }
					break;
				case 'o':
					if (EndsWith(b, k, "ization")) { if (Measure(b, k - 7) > 0) return ReplaceSuffix(b, k, 7, "ize"); }
					else if (EndsWith(b, k, "ation")) { if (Measure(b, k - 5) > 0) return ReplaceSuffix(b, k, 5, "ate"); }
					else if (EndsWith(b, k, "ator")) { if (Measure(b, k - 4) > 0) return ReplaceSuffix(b, k, 4, "ate"); }
					break;
				case 's':
					if (EndsWith(b, k, "iveness")) { if (Measure(b, k - 7) > 0) return ReplaceSuffix(b, k, 7, "ive"); }
					else if (EndsWith(b, k, "fulness")) { if (Measure(b, k - 7) > 0) return ReplaceSuffix(b, k, 7, "ful"); }
					else if (EndsWith(b, k, "ousness")) { if (Measure(b, k - 7) > 0) return ReplaceSuffix(b, k, 7, "ous"); }
					else if (EndsWith(b, k, "alism")) { if (Measure(b, k - 5) > 0) return ReplaceSuffix(b, k, 5, "al"); }
					break;
				case 't':
					if (EndsWith(b, k, "biliti")) { if (Measure(b, k - 6) > 0) return ReplaceSuffix(b, k, 6, "ble"); }
					else if (EndsWith(b, k, "aliti")) { if (Measure(b, k - 5) > 0) return ReplaceSuffix(b, k, 5, "al"); }
					else if (EndsWith(b, k, "iviti")) { if (Measure(b, k - 5) > 0) return ReplaceSuffix(b, k, 5, "ive"); }
					break;
			}
			return k;
		}

		private static int Step3(char[] b, int k)
		{
			if (k < 2) return k;
			// Selection is by last letter. The returned index drops letters without writing any,
			// so 'icate' keeps 'ic' and 'ative' is removed entirely.
			switch (b[k])
			{
				case 'e':
					if (EndsWith(b, k, "icate")) { if (Measure(b, k - 5) > 0) return k - 3; }
					else if (EndsWith(b, k, "ative")) { if (Measure(b, k - 5) > 0) return k - 5; }
					else if (EndsWith(b, k, "alize")) { if (Measure(b, k - 5) > 0) return k - 3; }
					break;
				case 'i':
					if (EndsWith(b, k, "iciti")) { if (Measure(b, k - 5) > 0) return k - 3; }
					break;
				case 'l':
					if (EndsWith(b, k, "ical")) { if (Measure(b, k - 4) > 0) return k - 2; }
					else if (EndsWith(b, k, "ful")) { if (Measure(b, k - 3) > 0) return k - 3; }
					break;
				case 's':
					if (EndsWith(b, k, "ness")) { if (Measure(b, k - 4) > 0) return k - 4; }
					break;
			}
			return k;
		}

		private static int Step4(char[] b, int k)
		{
			if (k < 2) return k;
			// A suffix is removed only when the stem left behind has m above 1, which is stricter
			// than in Steps 2 and 3. 'ement' is tried before 'ment', and 'ment' before 'ent', so
			// the longest ending wins.
			switch (b[k - 1])
			{
				case 'a': if (EndsWith(b, k, "al")) { if (Measure(b, k - 2) > 1) return k - 2; } break;
				case 'c':
					if (EndsWith(b, k, "ance")) { if (Measure(b, k - 4) > 1) return k - 4; }
					else if (EndsWith(b, k, "ence")) { if (Measure(b, k - 4) > 1) return k - 4; }
					break;
				case 'e': if (EndsWith(b, k, "er")) { if (Measure(b, k - 2) > 1) return k - 2; } break;
				case 'i': if (EndsWith(b, k, "ic")) { if (Measure(b, k - 2) > 1) return k - 2; } break;
				case 'l':
					if (EndsWith(b, k, "able")) { if (Measure(b, k - 4) > 1) return k - 4; }
					else if (EndsWith(b, k, "ible")) { if (Measure(b, k - 4) > 1) return k - 4; }
					break;
				case 'n':
					if (EndsWith(b, k, "ement")) { if (Measure(b, k - 5) > 1) return k - 5; }
					else if (EndsWith(b, k, "ment")) { if (Measure(b, k - 4) > 1) return k - 4; }
					else if (EndsWith(b, k, "ant")) { if (Measure(b, k - 3) > 1) return k - 3; }
					else if (EndsWith(b, k, "ent")) { if (Measure(b, k - 3) > 1) return k - 3; }
					break;
				case 'o':
					if (EndsWith(b, k, "ion"))
					{
						// 'ion' is removed only after s or t, and k - 3 keeps that letter, so
						// 'adoption' leaves 'adopt' with m of 2.
						if (k >= 3 && (b[k - 3] == 's' || b[k - 3] == 't'))
						{
							if (Measure(b, k - 3) > 1) return k - 3;
						}
					}
					else if (EndsWith(b, k, "ou"))
					{
						if (Measure(b, k - 2) > 1) return k - 2;
					}
					break;
				case 's': if (EndsWith(b, k, "ism")) { if (Measure(b, k - 3) > 1) return k - 3; } break;
				case 't':
					if (EndsWith(b, k, "ate")) { if (Measure(b, k - 3) > 1) return k - 3; }
					else if (EndsWith(b, k, "iti")) { if (Measure(b, k - 3) > 1) return k - 3; }
					break;
				case 'u': if (EndsWith(b, k, "ous")) { if (Measure(b, k - 3) > 1) return k - 3; } break;
				case 'v': if (EndsWith(b, k, "ive")) { if (Measure(b, k - 3) > 1) return k - 3; } break;
				case 'z': if (EndsWith(b, k, "ize")) { if (Measure(b, k - 3) > 1) return k - 3; } break;
			}
			return k;
		}

		private static int Step5(char[] b, int k)
		{
			// A final e is dropped when m before it is above 1, or when m is 1 and the stem does
			// not end consonant-vowel-consonant. After that, a final 'll' with m above 1 loses one
			// l.
			if (b[k] == 'e')
			{
				int m = Measure(b, k - 1);
				if (m > 1 || (m == 1 && !EndsCVC(b, k - 1))) k--;
			}
			if (k > 0 && EndsDoubleConsonant(b, k) && b[k] == 'l' && Measure(b, k) > 1)
				k--;
			return k;
		}
	}
}
