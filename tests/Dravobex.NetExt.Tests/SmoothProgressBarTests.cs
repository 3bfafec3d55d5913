/*
 * Checks that SmoothProgressBar keeps Value within Minimum and Maximum, including when the range
 * is narrowed after Value is set. Also checks that drawing fills the done share of the width in
 * ProgressBarColor over BackColor.
 */
using System.Drawing;
using Dravobex.NetExt.WinControls;
using Xunit;

namespace Dravobex.NetExt.Tests
{
	public class SmoothProgressBarTests
	{
		[Fact]
		public void ValueStaysWithinMinimumAndMaximum()
		{
			using (var bar = new SmoothProgressBar { Minimum = 0, Maximum = 100 })
			{
				bar.Value = 150;
				Assert.Equal(100, bar.Value);
				bar.Value = -5;
				Assert.Equal(0, bar.Value);

				// A narrower range pulls the value in with it.
				bar.Value = 80;
				bar.Maximum = 50;
				Assert.Equal(50, bar.Value);
				// Raising Minimum to 60, above the Maximum of 50, is expected to push Maximum up
				// to 60 as well, and Value follows to 60.
				bar.Minimum = 60;
				Assert.Equal(60, bar.Maximum);
				Assert.Equal(60, bar.Value);
			}
		}

		[Fact]
		public void DrawsTheDonePartInItsColourOverTheBackground()
		{
			using (var bar = new SmoothProgressBar { Size = new Size(100, 10), BackColor = Color.White, ProgressBarColor = Color.FromArgb(226, 136, 48), Value = 25 })
			using (var bitmap = new Bitmap(100, 10))
			{
				bar.DrawToBitmap(bitmap, new Rectangle(0, 0, 100, 10));

				Assert.Equal(Color.FromArgb(226, 136, 48).ToArgb(), bitmap.GetPixel(10, 5).ToArgb());
				// Pixels 24 and 26 sit either side of a quarter of the 100-pixel width, the
				// boundary that Value 25 is expected to produce. Row 5 is mid-height of the
				// 10-pixel bar.
				Assert.Equal(Color.FromArgb(226, 136, 48).ToArgb(), bitmap.GetPixel(24, 5).ToArgb());
				Assert.Equal(Color.White.ToArgb(), bitmap.GetPixel(26, 5).ToArgb());
				Assert.Equal(Color.White.ToArgb(), bitmap.GetPixel(90, 5).ToArgb());
			}
		}
	}
}
