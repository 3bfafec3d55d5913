/*
 * Produces other textual forms under which the same barcode value may be written, so that two
 * differently written results can be matched. The symbology selects one rewriting rule, and each
 * helper offers its candidates through Add, which keeps the result free of empty strings,
 * duplicates and the input itself. ExpandUpcE and CompressToUpcE are inverse paths between
 * eight-digit UPC-E and twelve-digit UPC-A.
 */
using System;
using System.Collections.Generic;

namespace Dravobex.Selmetec.BarVision
{
    internal static class NotationAlternates
    {
        internal static IReadOnlyList<string> For(string value, Symbology symbology)
        {
            // A null or empty value, or a symbology with no case below, yields the shared empty
            // array rather than a new list.
            if (string.IsNullOrEmpty(value)) return Array.Empty<string>();
            var alternates = new List<string>(3);
            switch (symbology)
            {
                case Symbology.Code39:
                    // A value of at least two characters framed by asterisks gets the unframed
                    // form, and any other value gets the framed form, so "*AB*" gives "AB" and
                    // "AB" gives "*AB*".
                    if (value.Length >= 2 && value[0] == '*' && value[value.Length - 1] == '*') Add(alternates, value.Substring(1, value.Length - 2), value);
                    else Add(alternates, "*" + value + "*", value);
                    AddCode39ExtendedForms(alternates, value);
                    break;
                case Symbology.Codabar:
                    AddCodabarCases(alternates, value);
                    break;
                case Symbology.UpcE:
                    Add(alternates, ExpandUpcE(value), value);
                    break;
                case Symbology.UpcA:
                    // A twelve-digit value gets a leading zero to reach thirteen digits, and a
                    // thirteen-digit value with a leading zero loses it.
                    if (value.Length == 12) Add(alternates, "0" + value, value);
                    else if (value.Length == 13 && value[0] == '0') Add(alternates, value.Substring(1), value);
                    break;
                case Symbology.Ean13:
                    if (value.Length == 13 && value[0] == '0') Add(alternates, value.Substring(1), value);
                    // CompressToUpcE accepts both the thirteen-digit form and the twelve-digit
                    // form and returns null when no UPC-E form exists, which Add ignores.
                    Add(alternates, CompressToUpcE(value), value);
                    break;
                case Symbology.Code93:
                    Add(alternates, ExpandCode93Shifts(value), value);
                    break;
                case Symbology.DataBar:
                    AddGs1GtinForms(alternates, value);
                    break;
            }
            return alternates.Count == 0 ? Array.Empty<string>() : alternates;
        }

        // A space followed by a letter A-O stands for one of the
        // punctuation characters '!' through '/'.
        private static string ExpandCode93Shifts(string value)
        {
            if (string.IsNullOrEmpty(value) || value.IndexOf(' ') < 0) return null;
            var sb = new System.Text.StringBuilder(value.Length);
            bool changed = false;
            for (int i = 0; i < value.Length; i++)
            {
                if (value[i] == ' ' && i + 1 < value.Length && value[i + 1] >= 'A' && value[i + 1] <= 'O')
                {
                    // 32 plus the letter's offset plus one maps 'A' to 33 and 'O' to 47, so " C"
                    // becomes character 35.
                    sb.Append((char)(32 + (value[i + 1] - 'A') + 1));
                    // Skips the letter that was just consumed with the space.
                    i++;
                    changed = true;
                }
                else sb.Append(value[i]);
            }
            // Returns null rather than the input when no pair was rewritten, so Add has nothing to
            // store.
            return changed ? sb.ToString() : null;
        }

        private static string CompressToUpcE(string value)
        {
            if (string.IsNullOrEmpty(value)) return null;
            string twelve = value;
            if (twelve.Length == 13)
            {
                if (twelve[0] != '0') return null;
                twelve = twelve.Substring(1);
            }
            if (twelve.Length != 12) return null;
            foreach (char c in twelve) if (c < '0' || c > '9') return null;

            char system = twelve[0], check = twelve[11];
            if (system != '0' && system != '1') return null;
            string m = twelve.Substring(1, 10);
            // The ten digits between the system and check digits are tested against four zero
            // patterns in order. For "012000003455", m is "1200000345", so m[2] is '0' and the
            // four digits after it are zeros, giving "0" + "12" + "345" + "0" + "5", which is
            // "01234505".
            if (m[2] >= '0' && m[2] <= '2' && m.Substring(3, 4) == "0000")
                return system + m.Substring(0, 2) + m.Substring(7, 3) + m[2] + check;
            if (m.Substring(3, 5) == "00000")
                return system + m.Substring(0, 3) + m.Substring(8, 2) + "3" + check;
            if (m.Substring(4, 5) == "00000")
                return system + m.Substring(0, 4) + m.Substring(9, 1) + "4" + check;
            // The last pattern only applies when the final digit is 5 to 9, because 0 to 4 are
            // used as pattern markers in the earlier forms.
            if (m.Substring(5, 4) == "0000" && m[9] >= '5' && m[9] <= '9')
                return system + m.Substring(0, 5) + m[9] + check;
            return null;
        }

        private static void AddGs1GtinForms(List<string> alternates, string value)
        {
            if (string.IsNullOrEmpty(value)) return;
            foreach (char c in value) if (c < '0' || c > '9') return;
            // A sixteen-digit value starting with "01" loses that prefix, and a fourteen-digit
            // value gains it.
            if (value.Length == 16 && value[0] == '0' && value[1] == '1')
                Add(alternates, value.Substring(2), value);
            else if (value.Length == 14)
                Add(alternates, "01" + value, value);
        }

        private static void AddCode39ExtendedForms(List<string> alternates, string value)
        {
            if (string.IsNullOrEmpty(value)) return;

            // Extended Code 39 lowercase may be reported either as '+' followed
            // by the uppercase letter, or directly as lowercase text.
            if (value.IndexOf('+') >= 0)
            {
                var plain = new System.Text.StringBuilder(value.Length);
                bool changed = false;
                for (int i = 0; i < value.Length; i++)
                {
                    // Only a '+' followed by an uppercase letter is rewritten, so a lone '+' or
                    // one followed by anything else is copied as it is.
                    if (value[i] == '+' && i + 1 < value.Length && value[i + 1] >= 'A' && value[i + 1] <= 'Z')
                    {
                        plain.Append(char.ToLowerInvariant(value[i + 1]));
                        i++;
                        changed = true;
                    }
                    else plain.Append(value[i]);
                }
                if (changed) Add(alternates, plain.ToString(), value);
            }

            bool hasLower = false;
            foreach (char c in value) if (c >= 'a' && c <= 'z') { hasLower = true; break; }
            if (!hasLower) return;

            // Each lowercase letter becomes '+' plus its uppercase form, so "ab" becomes "+A+B".
            var withTokens = new System.Text.StringBuilder(value.Length + 4);
            foreach (char c in value)
            {
                if (c >= 'a' && c <= 'z')
                {
                    withTokens.Append('+');
                    withTokens.Append(char.ToUpperInvariant(c));
                }
                else withTokens.Append(c);
            }
            Add(alternates, withTokens.ToString(), value);
        }

        /// <summary>
        /// Ordinal comparison rejects a candidate identical to the input, and List.Contains drops
        /// repeats, so each string appears at most once.
        /// </summary>
        private static void Add(List<string> list, string candidate, string original)
        {
            if (string.IsNullOrEmpty(candidate)) return;
            if (string.Equals(candidate, original, StringComparison.Ordinal)) return;
            if (list.Contains(candidate)) return;
            list.Add(candidate);
        }

        private static void AddCodabar(List<string> list, string candidate, string original)
        {
            Add(list, candidate, original);
        }

        private static void AddCodabarCases(List<string> alternates, string value)
        {
            // A value needs at least one character between its two guards.
            if (value.Length < 3) return;
            // Codabar start/stop guards are the letters A-D; only their case
            // varies, all other positions remain unchanged.
            char first = value[0], last = value[value.Length - 1];
            bool guardedCodabar = IsCodabarGuard(first) && IsCodabarGuard(last);
            if (!guardedCodabar) return;

            // For "a123b" this gives "A123B", then "a123b", which Add drops because it equals the
            // input, then "123".
            string upperGuards = char.ToUpperInvariant(first) + value.Substring(1, value.Length - 2) + char.ToUpperInvariant(last);
            string lowerGuards = char.ToLowerInvariant(first) + value.Substring(1, value.Length - 2) + char.ToLowerInvariant(last);
            AddCodabar(alternates, upperGuards, value);
            AddCodabar(alternates, lowerGuards, value);
            AddCodabar(alternates, value.Substring(1, value.Length - 2), value);
        }

        private static bool IsCodabarGuard(char c)
        {
            char upper = char.ToUpperInvariant(c);
            return upper >= 'A' && upper <= 'D';
        }

        /// <summary>Expands an 8-digit UPC-E value, or derives its check digit from six- or seven-digit form.</summary>
        internal static string ExpandUpcE(string value)
        {
            if (string.IsNullOrEmpty(value)) return null;
            foreach (char c in value) if (c < '0' || c > '9') return null;

            string system, body, check;
            switch (value.Length)
            {
                // The eight-digit form is system digit, six body digits and check digit. The check
                // digit supplied here is kept as it is, and only the six- and seven-digit forms
                // have one computed.
                case 8: system = value.Substring(0, 1); body = value.Substring(1, 6); check = value.Substring(7, 1); break;
                case 7: system = value.Substring(0, 1); body = value.Substring(1, 6); check = null; break;
                // A bare six-digit body is taken to use number system 0.
                case 6: system = "0"; body = value; check = null; break;
                default: return null;
            }
            if (system != "0" && system != "1") return null;
            var prefix = new System.Text.StringBuilder();
            var suffix = new System.Text.StringBuilder();
            // The last body digit decides where zeros are placed. For body "123450" the case for
            // '0' gives prefix "12000" and suffix "00345", so system "0" makes "01200000345", and
            // check "5" completes "012000003455".
            char last = body[5];
            switch (last)
            {
                case '0': case '1': case '2':
                    prefix.Append(body, 0, 2).Append(last).Append("00");
                    suffix.Append("00").Append(body, 2, 3);
                    break;
                case '3':
                    prefix.Append(body, 0, 3).Append("00");
                    suffix.Append("000").Append(body, 3, 2);
                    break;
                case '4':
                    prefix.Append(body, 0, 4).Append('0');
                    suffix.Append("0000").Append(body, 4, 1);
                    break;
                default:
                    prefix.Append(body, 0, 5);
                    suffix.Append("0000").Append(last);
                    break;
            }
            string eleven = system + prefix + suffix;
            // Each branch contributes five prefix and five suffix digits, so this check holds for
            // every case above.
            if (eleven.Length != 11) return null;
            string expectedCheck = check ?? UpcCheckDigit(eleven).ToString();
            return eleven + expectedCheck;
        }

        private static int UpcCheckDigit(string elevenDigits)
        {
            int sum = 0;
            for (int i = 0; i < elevenDigits.Length; i++)
            {
                int value = elevenDigits[i] - '0';
                // Digits at even positions are weighted 3. For "01200000345", the even positions
                // sum to 10, giving 30, and the odd positions sum to 5, giving a total of 35. The
                // result is (10 - 5) % 10, which is 5, and the final modulo turns a remainder of 0
                // into 0 rather than 10.
                sum += (i % 2 == 0) ? value * 3 : value;
            }
            return (10 - (sum % 10)) % 10;
        }
    }
}
