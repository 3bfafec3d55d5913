/*
 * Checks OcrLetter's reading-order rules and its XML output. A small subclass builds each test
 * letter as an 'A' in a 20 by 30 box at a given position, so only X and Y change between cases.
 */
using Xunit;

namespace Dravobex.ContentCentral.OcrPlugins.Tests
{
    /// <summary>Reading order of letters: by line first (half a letter's height decides), then left to right.</summary>
    public class OcrLetterTests
    {
        /// <summary>
        /// Sets X, Y, Width and Height directly, so every test letter has the same box size and
        /// only its position varies.
        /// </summary>
        private sealed class Letter : OcrLetter
        {
            public Letter(int x, int y) : base((ushort)'A')
            {
                X = x;
                Y = y;
                Width = 20;
                Height = 30;
            }
        }

        [Fact]
        public void OnOneLineTheLeftLetterComesFirst()
        {
            var left = new Letter(100, 200);
            // This letter is 10 lower than the left one. That is less than half of the 30 height
            // (15), so the two letters still count as one line.
            var right = new Letter(140, 210);

            Assert.True(left.IsSameLine(right));
            Assert.True(left.IsBefore(right));
            Assert.False(right.IsBefore(left));
        }

        [Fact]
        public void ALetterHalfAHeightLowerIsOnTheNextLineAndComesAfter()
        {
            var upper = new Letter(500, 200);
            // This letter is exactly 15 lower, which is half of 30. That is enough to put it on
            // the next line, even though it sits further left.
            var lower = new Letter(100, 215);

            Assert.False(lower.IsSameLine(upper));
            Assert.False(lower.IsBefore(upper));
            Assert.True(upper.IsBefore(lower));
        }

        [Fact]
        public void ToXmlWritesTheCharacterCodeAndTheBox()
        {
            var letter = new Letter(100, 200);

            // The content 65 is the decimal code of 'A'. The four attributes carry the box in the
            // order X, Y, Width, Height.
            Assert.Equal("<letter xPos=\"100\" yPos=\"200\" xDim=\"20\" yDim=\"30\">65</letter>", letter.ToXml().ToString());
        }
    }
}
