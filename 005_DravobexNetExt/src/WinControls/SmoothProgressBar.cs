using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Dravobex.NetExt.WinControls
{
	/// <summary>
	/// A progress bar drawn as one continuous bar in <see cref="ProgressBarColor"/> over the control's
	/// BackColor, instead of the system bar's blocks. Value is kept within Minimum..Maximum.
	/// </summary>
	public class SmoothProgressBar : UserControl
	{
		private int _minimum = 0;
		private int _maximum = 100;
		private int _value = 0;
		private Color _progressBarColor = Color.Blue;
		private SmoothProgressBarStyle _style = SmoothProgressBarStyle.Solid;

		public SmoothProgressBar()
		{
			this.SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.ResizeRedraw
				| ControlStyles.UserPaint | ControlStyles.SupportsTransparentBackColor, true);
		}

		[DefaultValue(0)]
		public int Minimum
		{
			get { return _minimum; }
			set
			{
				// A negative minimum is not allowed, and Maximum is never below Minimum.
				if (value < 0)
				{
					value = 0;
				}
				_minimum = value;
				if (_minimum > _maximum)
				{
					_maximum = _minimum;
				}
				if (_value < _minimum)
				{
					_value = _minimum;
				}
				this.Invalidate();
			}
		}

		[DefaultValue(100)]
		public int Maximum
		{
			get { return _maximum; }
			set
			{
				// Minimum is never above Maximum.
				if (value < _minimum)
				{
					_minimum = value;
				}
				_maximum = value;
				if (_value > _maximum)
				{
					_value = _maximum;
				}
				this.Invalidate();
			}
		}

		/// <summary>
		/// Values below Minimum or above Maximum are clamped, so callers may pass a computed percentage
		/// without checking it first.
		/// </summary>
		[DefaultValue(0)]
		public int Value
		{
			get { return _value; }
			set
			{
				int oldValue = _value;
				_value = Math.Max(_minimum, Math.Min(_maximum, value));
				if (_value == oldValue)
				{
					return;
				}

				// Only the strip between the old and the new end of the bar is redrawn.
				int oldX = this.BarWidth(oldValue);
				int newX = this.BarWidth(_value);
				Rectangle changed = new Rectangle(Math.Min(oldX, newX), 0, Math.Abs(newX - oldX) + 1, this.ClientSize.Height);
				this.Invalidate(changed);
			}
		}

		public Color ProgressBarColor
		{
			get { return _progressBarColor; }
			set
			{
				_progressBarColor = value;
				this.Invalidate();
			}
		}

		[DefaultValue(SmoothProgressBarStyle.Solid)]
		public SmoothProgressBarStyle Style
		{
			get { return _style; }
			set
			{
				_style = value;
				this.Invalidate();
			}
		}

		/// <summary>
		/// Width in pixels of the done part for a value: 0 at Minimum, the full client width at Maximum.
		/// </summary>
		private int BarWidth(int value)
		{
			int range = _maximum - _minimum;
			if (range <= 0)
			{
				return 0;
			}
			return (int)((long)this.ClientSize.Width * (value - _minimum) / range);
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint(e);

			int width = this.BarWidth(_value);
			if (width <= 0)
			{
				return;
			}
			using (SolidBrush brush = new SolidBrush(_progressBarColor))
			{
				e.Graphics.FillRectangle(brush, new Rectangle(0, 0, width, this.ClientSize.Height));
			}
		}
	}
}
