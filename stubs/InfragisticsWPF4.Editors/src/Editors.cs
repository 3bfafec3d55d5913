// Stand-in for the Infragistics WPF value editors: text boxes that hold a typed Value, check it and report its changes.
using System;
using System.Globalization;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;

namespace Infragistics.Windows.Editors
{
	/// <summary>A text box whose text stands for a typed value.</summary>
	public abstract class ValueEditor : TextBox
	{
		private object lastValue;

		public event RoutedPropertyChangedEventHandler<object> ValueChanged;

		protected ValueEditor()
		{
			TextChanged += (sender, e) =>
			{
				object value = Value;
				if (!Equals(value, lastValue))
				{
					RoutedPropertyChangedEventArgs<object> args = new RoutedPropertyChangedEventArgs<object>(lastValue, value);
					lastValue = value;
					ValueChanged?.Invoke(this, args);
				}
			};
		}

		/// <summary>The text as the editor's kind of value, or null when it is empty or does not parse.</summary>
		public abstract object Value { get; set; }

		/// <summary>True when the text is empty or is a valid value.</summary>
		public bool IsValueValid
		{
			get { return Text.Length == 0 || Value != null; }
		}
	}

	/// <summary>
	/// A text box checked against a mask: # 9 0 digit, A a letter or digit, ? letter, &amp; C any character,
	/// {char:n:set} n characters of a regex set, \ escapes a literal.
	/// </summary>
	public class XamMaskedEditor : ValueEditor
	{
		public string Mask { get; set; }

		public override object Value
		{
			get { return Text.Length > 0 && Matches(Mask, Text) ? Text : null; }
			set { Text = value == null ? String.Empty : Convert.ToString(value, CultureInfo.CurrentCulture); }
		}

		internal static bool Matches(string mask, string text)
		{
			if (String.IsNullOrEmpty(mask))
			{
				return true;
			}
			StringBuilder pattern = new StringBuilder("^");
			for (int i = 0; i < mask.Length; i++)
			{
				char c = mask[i];
				if (c == '{')
				{
					int end = mask.IndexOf('}', i);
					string[] parts = end < 0 ? new string[0] : mask.Substring(i + 1, end - i - 1).Split(new[] { ':' }, 3);
					if (parts.Length == 3 && parts[0] == "char")
					{
						pattern.Append("[" + parts[2] + "]{" + parts[1] + "}");
						i = end;
						continue;
					}
				}
				if (c == '\\' && i + 1 < mask.Length)
				{
					pattern.Append(Regex.Escape(mask[++i].ToString()));
				}
				else if (c == '#' || c == '9' || c == '0')
				{
					pattern.Append("[0-9]");
				}
				else if (c == 'A' || c == 'a')
				{
					pattern.Append("[\\p{L}0-9]");
				}
				else if (c == '?')
				{
					pattern.Append("\\p{L}");
				}
				else if (c == '&' || c == 'C')
				{
					pattern.Append(".");
				}
				else
				{
					pattern.Append(Regex.Escape(c.ToString()));
				}
			}
			pattern.Append("$");
			return Regex.IsMatch(text, pattern.ToString());
		}
	}

	/// <summary>A text box holding a number of ValueType, read and shown with FormatProvider.</summary>
	public class XamNumericEditor : ValueEditor
	{
		public XamNumericEditor()
		{
			ValueType = typeof(double);
		}

		public Type ValueType { get; set; }

		/// <summary>A .NET number format string for showing the value.</summary>
		public string Format { get; set; }

		public IFormatProvider FormatProvider { get; set; }

		public override object Value
		{
			get
			{
				decimal number;
				IFormatProvider provider = FormatProvider ?? CultureInfo.CurrentCulture;
				if (Text.Trim().Length == 0 || !Decimal.TryParse(Text, NumberStyles.Number, provider, out number))
				{
					return null;
				}
				if ((ValueType == typeof(long) || ValueType == typeof(int)) && number != Decimal.Truncate(number))
				{
					return null;
				}
				try
				{
					return Convert.ChangeType(number, ValueType, CultureInfo.InvariantCulture);
				}
				catch (OverflowException)
				{
					return null;
				}
			}
			set
			{
				decimal number;
				IFormatProvider provider = FormatProvider ?? CultureInfo.CurrentCulture;
				if (value == null)
				{
					Text = String.Empty;
				}
				else if (value is string)
				{
					Text = Decimal.TryParse((string)value, NumberStyles.Number, CultureInfo.InvariantCulture, out number) ? Show(number, provider) : (string)value;
				}
				else
				{
					Text = Show(Convert.ToDecimal(value, CultureInfo.InvariantCulture), provider);
				}
			}
		}

		private string Show(decimal number, IFormatProvider provider)
		{
			return String.IsNullOrEmpty(Format) ? number.ToString(provider) : number.ToString(Format, provider);
		}
	}

	/// <summary>A text box holding a date written in Format.</summary>
	public class XamDateTimeEditor : ValueEditor
	{
		/// <summary>The date format the text is read and written in, e.g. "MM/dd/yyyy".</summary>
		public string Format { get; set; }

		/// <summary>The input mask, the date format in lower case ("mm/dd/yyyy").</summary>
		public string Mask { get; set; }

		public override object Value
		{
			get
			{
				DateTime date;
				string text = Text.Trim();
				if (text.Length == 0)
				{
					return null;
				}
				if (!String.IsNullOrEmpty(Format)
					? DateTime.TryParseExact(text, Format, CultureInfo.CurrentCulture, DateTimeStyles.None, out date)
					: DateTime.TryParse(text, CultureInfo.CurrentCulture, DateTimeStyles.None, out date))
				{
					return date;
				}
				return null;
			}
			set
			{
				if (value == null)
				{
					Text = String.Empty;
					return;
				}
				DateTime date = Convert.ToDateTime(value, CultureInfo.CurrentCulture);
				Text = String.IsNullOrEmpty(Format) ? date.ToString("d", CultureInfo.CurrentCulture) : date.ToString(Format, CultureInfo.CurrentCulture);
			}
		}
	}
}
