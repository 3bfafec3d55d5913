namespace Dravobex.ContentCentral.BusinessObjects
{
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// Encodes/decodes Base34 numbers.
    /// </summary>
    public static class Base34
    {
        /// <summary>
        /// Number is made up of 8 numerals (2-9) and 26 letters (A-Z) in scrambled order
        /// </summary>
        const String CharList = "GT5QYUHJ4BEVADLX2ZI7SNPF96WRMCO3K8";

        /// <summary>
        /// Minimum input allowed.
        /// </summary>
        const Int64 minInput = 1000;

        /// <summary>
        /// Maximum input allowed.
        /// </summary>
        const Int64 maxInput = 52523350143;

        #region Encode
        /// <summary>
        /// Encodes an Int64 number into a Base34 square encoded string.
        /// </summary>
        public static String Encode(Int64 input)
        {
            if (input < minInput)
            {
                throw new ArgumentOutOfRangeException("input", input,
                       "Base34 input must be greater or equal to " + minInput);
            }

            if (input > maxInput)
            {
                throw new ArgumentOutOfRangeException("input", input,
                       "Base34 input must be less than or equal to " + maxInput);
            }

            Char[] charList = CharList.ToCharArray();

            // create a stack to hold our values as we work through them
            Stack<Char> stack = new Stack<Char>();

            // Digits come out least significant first. The stack reverses them, so the most
            // significant digit comes first. For example, 1000 = 29*34 + 14 gives indexes 29 and
            // 14, which is "CL".
            for (; input != 0; input /= CharList.Length)
            {
                // The remainder is always 0..33 here because the input is positive, so the Byte
                // cast cannot overflow.
                stack.Push(charList[(Byte)(input % CharList.Length)]);
            }

            return (new String(stack.ToArray()));
        }

        #endregion Encode

        #region Decode
        /// <summary>
        /// Decodes a Base34 square encoded string into an Int64 number.
        /// </summary>
        public static Int64 Decode(String input)
        {
            // Upper-casing makes decoding case-insensitive, since CharList holds only capitals and
            // digits. A null input throws here.
            String inputUC = input.ToUpper();

            Char[] inputarray = inputUC.ToCharArray(); // Store input in character array

            // After reversing, the last character has position 0, so iPos is the power of 34 for
            // each digit. For example, "CL" gives 14*1 + 29*34 = 1000.
            Array.Reverse(inputarray);  // Reverse order

            String inputString = new String(inputarray);

            // sum each character's position in the list times the matching power of the base
            Int64 decodeValue = 0;

            Int32 iPos = 0;

            foreach (Char InputChar in inputString)
            {
                decodeValue += CharList.IndexOf(InputChar) * (Int64)(Math.Pow(CharList.Length, iPos));

                iPos++;
            }

            return decodeValue;
        }
        #endregion Decode
    }
}
