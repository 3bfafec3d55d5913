// Stand-in for the Infragistics editor controls (text, mask, numeric, date): ASP.NET TextBoxes that parse, format and check their typed value on the server.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Text;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace Infragistics.Web.UI.EditorControls
{
	public enum NumericDataMode
	{
		Double,
		Decimal,
		Float,
		Int,
		Integer,
		Long
	}

	public enum MaskDataMode
	{
		AllText,
		BindingFormat,
		RawText,
		RawTextWithAllPrompts
	}

	public enum MaskDisplayMode
	{
		Mask,
		MaskWithPrompts
	}

	public class TextEditorValueChangedEventArgs : EventArgs
	{
	}

	public class EditorClientEvents
	{
		/// <summary>Name of the client function called as name(editor, event) when the input loses focus.</summary>
		public string Blur { get; set; }
	}

	/// <summary>A single-line text box whose Value is its text; the typed editors below hold their own kind of value.</summary>
	public class WebTextEditor : TextBox
	{
		public virtual object Value
		{
			get { return Text; }
			set { Text = Convert.ToString(value, CultureInfo.CurrentCulture); }
		}
	}

	/// <summary>A text box holding a number; the text is parsed and formatted with Culture.</summary>
	public class WebNumericEditor : WebTextEditor
	{
		private CultureInfo culture;

		public event EventHandler<TextEditorValueChangedEventArgs> ValueChanged;

		public WebNumericEditor()
		{
			TextChanged += RaiseValueChanged;
		}

		public NumericDataMode DataMode
		{
			get { return (NumericDataMode?)ViewState["DataMode"] ?? NumericDataMode.Double; }
			set { ViewState["DataMode"] = value; }
		}

		public bool Nullable
		{
			get { return (bool?)ViewState["Nullable"] ?? true; }
			set { ViewState["Nullable"] = value; }
		}

		public object MinValue
		{
			get { return ViewState["MinValue"]; }
			set { ViewState["MinValue"] = value; }
		}

		public object MaxValue
		{
			get { return ViewState["MaxValue"]; }
			set { ViewState["MaxValue"] = value; }
		}

		public int MinDecimalPlaces
		{
			get { return (int?)ViewState["MinDecimalPlaces"] ?? 0; }
			set { ViewState["MinDecimalPlaces"] = value; }
		}

		/// <summary>Defaults to the culture's number of decimal digits.</summary>
		public int MaxDecimalPlaces
		{
			get { return (int?)ViewState["MaxDecimalPlaces"] ?? Culture.NumberFormat.NumberDecimalDigits; }
			set { ViewState["MaxDecimalPlaces"] = value; }
		}

		public CultureInfo Culture
		{
			get { return culture ?? CultureInfo.CurrentCulture; }
			set { culture = value; }
		}

		private bool IsWholeNumber
		{
			get { return DataMode == NumericDataMode.Int || DataMode == NumericDataMode.Integer || DataMode == NumericDataMode.Long; }
		}

		/// <summary>The number held, kept within MinValue and MaxValue; null when empty and Nullable.</summary>
		public override object Value
		{
			get
			{
				decimal? number = Parse(Text);
				if (!number.HasValue)
				{
					if (Nullable)
					{
						return null;
					}
					number = 0;
				}
				number = Clamp(number.Value);
				switch (DataMode)
				{
					case NumericDataMode.Int:
					case NumericDataMode.Integer:
						return (int)number.Value;
					case NumericDataMode.Long:
						return (long)number.Value;
					case NumericDataMode.Decimal:
						return number.Value;
					case NumericDataMode.Float:
						return (float)number.Value;
					default:
						return (double)number.Value;
				}
			}
			set
			{
				Text = value == null || (value is string && ((string)value).Length == 0) ? String.Empty : Format(Convert.ToDecimal(value, CultureInfo.InvariantCulture));
			}
		}

		public decimal ValueDecimal
		{
			get { object v = Value; return v == null ? 0m : Convert.ToDecimal(v, CultureInfo.InvariantCulture); }
			set { Value = value; }
		}

		public int ValueInt
		{
			get { return (int)Math.Round(ValueDecimal); }
			set { Value = value; }
		}

		public long ValueLong
		{
			get { return (long)Math.Round(ValueDecimal); }
			set { Value = value; }
		}

		/// <summary>The value as invariant text, empty when there is none.</summary>
		public string ValueText
		{
			get { object v = Value; return v == null ? String.Empty : Convert.ToString(v, CultureInfo.InvariantCulture); }
			set
			{
				decimal number;
				if (String.IsNullOrEmpty(value))
				{
					Value = null;
				}
				else if (Decimal.TryParse(value, NumberStyles.Number, CultureInfo.InvariantCulture, out number))
				{
					Value = number;
				}
				else
				{
					Text = value;
				}
			}
		}

		private decimal? Parse(string text)
		{
			decimal number;
			if (String.IsNullOrWhiteSpace(text))
			{
				return null;
			}
			if (Decimal.TryParse(text, NumberStyles.Number, Culture, out number) || Decimal.TryParse(text, NumberStyles.Number, CultureInfo.InvariantCulture, out number))
			{
				return number;
			}
			return null;
		}

		private decimal Clamp(decimal number)
		{
			if (MinValue != null && number < Convert.ToDecimal(MinValue, CultureInfo.InvariantCulture))
			{
				number = Convert.ToDecimal(MinValue, CultureInfo.InvariantCulture);
			}
			if (MaxValue != null && number > Convert.ToDecimal(MaxValue, CultureInfo.InvariantCulture))
			{
				number = Convert.ToDecimal(MaxValue, CultureInfo.InvariantCulture);
			}
			return number;
		}

		private string Format(decimal number)
		{
			int max = IsWholeNumber ? 0 : Math.Max(0, MaxDecimalPlaces);
			int min = Math.Min(Math.Max(0, MinDecimalPlaces), max);
			string text = Math.Round(number, max, MidpointRounding.AwayFromZero).ToString("N" + max, Culture);
			string separator = Culture.NumberFormat.NumberDecimalSeparator;
			int point = text.IndexOf(separator, StringComparison.Ordinal);
			if (point >= 0)
			{
				int keep = point + separator.Length + min;
				int end = text.Length;
				while (end > keep && text[end - 1] == '0')
				{
					end--;
				}
				text = text.Substring(0, end);
				if (text.EndsWith(separator, StringComparison.Ordinal))
				{
					text = text.Substring(0, text.Length - separator.Length);
				}
			}
			return text;
		}

		protected override void OnPreRender(EventArgs e)
		{
			// What the browser posted is shown again in the editor's own format.
			decimal? number = Parse(Text);
			if (number.HasValue)
			{
				Text = Format(Clamp(number.Value));
			}
			base.OnPreRender(e);
		}

		private void RaiseValueChanged(object sender, EventArgs e)
		{
			ValueChanged?.Invoke(this, new TextEditorValueChangedEventArgs());
		}
	}

	/// <summary>
	/// A text box with an input mask: 0 digit, 9 optional digit, # optional digit or sign, L letter, ? optional letter,
	/// A letter or digit, a optional letter or digit, &amp; any character, C optional character, \ escapes a literal.
	/// Text holds the masked text with its literals, RawText only the typed characters.
	/// </summary>
	public class WebMaskEditor : WebTextEditor
	{
		private readonly EditorClientEvents clientEvents = new EditorClientEvents();

		private struct MaskPosition
		{
			public char Kind;
			public bool Literal;
			public bool Required;
		}

		public string InputMask
		{
			get { return (string)ViewState["InputMask"] ?? String.Empty; }
			set { ViewState["InputMask"] = value; }
		}

		public MaskDataMode DataMode
		{
			get { return (MaskDataMode?)ViewState["DataMode"] ?? MaskDataMode.RawText; }
			set { ViewState["DataMode"] = value; }
		}

		public MaskDisplayMode DisplayMode
		{
			get { return (MaskDisplayMode?)ViewState["DisplayMode"] ?? MaskDisplayMode.Mask; }
			set { ViewState["DisplayMode"] = value; }
		}

		/// <summary>Stands in the text for a position nothing was typed into.</summary>
		public char EmptyPositionChar
		{
			get { return (char?)ViewState["EmptyPositionChar"] ?? ' '; }
			set { ViewState["EmptyPositionChar"] = value; }
		}

		/// <summary>When set, fills the empty positions after the last typed character.</summary>
		public char PadChar
		{
			get { return (char?)ViewState["PadChar"] ?? '\0'; }
			set { ViewState["PadChar"] = value; }
		}

		[PersistenceMode(PersistenceMode.InnerProperty)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public EditorClientEvents ClientEvents
		{
			get { return clientEvents; }
		}

		public override string Text
		{
			get { return base.Text; }
			set { base.Text = Compose(Fill(value)); }
		}

		public string RawText
		{
			get
			{
				StringBuilder raw = new StringBuilder();
				foreach (char? c in Fill(Text))
				{
					if (c.HasValue)
					{
						raw.Append(c.Value);
					}
				}
				return raw.ToString();
			}
			set
			{
				base.Text = Compose(FillRaw(value));
			}
		}

		/// <summary>True when every required position of the mask holds a fitting character.</summary>
		public bool IsRequiredMaskFilled()
		{
			List<MaskPosition> mask = ParseMask();
			List<char?> filled = Fill(Text);
			for (int i = 0; i < mask.Count; i++)
			{
				if (!mask[i].Literal && mask[i].Required && !filled[i].HasValue)
				{
					return false;
				}
			}
			return true;
		}

		private List<MaskPosition> ParseMask()
		{
			List<MaskPosition> positions = new List<MaskPosition>();
			string mask = InputMask;
			for (int i = 0; i < mask.Length; i++)
			{
				char c = mask[i];
				if (c == '\\' && i + 1 < mask.Length)
				{
					positions.Add(new MaskPosition { Kind = mask[++i], Literal = true });
				}
				else if ("09#L?Aa&C".IndexOf(c) >= 0)
				{
					positions.Add(new MaskPosition { Kind = c, Required = c == '0' || c == 'L' || c == 'A' || c == '&' });
				}
				else if (c != '<' && c != '>')
				{
					positions.Add(new MaskPosition { Kind = c, Literal = true });
				}
			}
			return positions;
		}

		private static bool Fits(char kind, char c)
		{
			switch (kind)
			{
				case '0':
				case '9':
					return Char.IsDigit(c);
				case '#':
					return Char.IsDigit(c) || c == '+' || c == '-';
				case 'L':
				case '?':
					return Char.IsLetter(c);
				case 'A':
				case 'a':
					return Char.IsLetterOrDigit(c);
				default:
					return !Char.IsWhiteSpace(c);
			}
		}

		/// <summary>Lays typed text over the mask: literals are skipped, characters that don't fit are dropped.</summary>
		private List<char?> Fill(string text)
		{
			List<MaskPosition> mask = ParseMask();
			List<char?> filled = new List<char?>();
			text = text ?? String.Empty;
			if (mask.Count == 0)
			{
				foreach (char c in text)
				{
					filled.Add(c);
				}
				return filled;
			}
			int t = 0;
			foreach (MaskPosition position in mask)
			{
				if (position.Literal)
				{
					if (t < text.Length && text[t] == position.Kind)
					{
						t++;
					}
					filled.Add(null);
					continue;
				}
				char? value = null;
				while (t < text.Length)
				{
					char c = text[t++];
					if (Fits(position.Kind, c))
					{
						value = c;
						break;
					}
					if (c == EmptyPositionChar || c == PadChar || c == '_' || c == ' ')
					{
						break;
					}
				}
				filled.Add(value);
			}
			return filled;
		}

		private List<char?> FillRaw(string raw)
		{
			List<MaskPosition> mask = ParseMask();
			List<char?> filled = new List<char?>();
			raw = raw ?? String.Empty;
			int r = 0;
			foreach (MaskPosition position in mask)
			{
				char? value = null;
				while (!position.Literal && r < raw.Length)
				{
					char c = raw[r++];
					if (Fits(position.Kind, c))
					{
						value = c;
						break;
					}
				}
				filled.Add(value);
			}
			return filled;
		}

		private string Compose(List<char?> filled)
		{
			List<MaskPosition> mask = ParseMask();
			if (mask.Count == 0)
			{
				StringBuilder plain = new StringBuilder();
				foreach (char? c in filled)
				{
					plain.Append(c.Value);
				}
				return plain.ToString();
			}
			int last = filled.FindLastIndex(c => c.HasValue);
			if (last < 0)
			{
				return String.Empty;
			}
			StringBuilder text = new StringBuilder();
			for (int i = 0; i < mask.Count; i++)
			{
				if (mask[i].Literal)
				{
					text.Append(mask[i].Kind);
				}
				else if (filled[i].HasValue)
				{
					text.Append(filled[i].Value);
				}
				else
				{
					text.Append(i > last && PadChar != '\0' ? PadChar : EmptyPositionChar);
				}
			}
			return text.ToString();
		}

		protected override void AddAttributesToRender(HtmlTextWriter writer)
		{
			base.AddAttributesToRender(writer);
			List<MaskPosition> mask = ParseMask();
			if (mask.Count > 0)
			{
				writer.AddAttribute(HtmlTextWriterAttribute.Maxlength, mask.Count.ToString(CultureInfo.InvariantCulture));
				if (DisplayMode == MaskDisplayMode.MaskWithPrompts)
				{
					StringBuilder prompt = new StringBuilder();
					foreach (MaskPosition position in mask)
					{
						prompt.Append(position.Literal ? position.Kind : '_');
					}
					writer.AddAttribute("placeholder", prompt.ToString());
				}
			}
			if (!String.IsNullOrEmpty(clientEvents.Blur))
			{
				// The handler is called here with the HTML input element and the DOM event,
				// whereas an Infragistics client event handler receives the editor's client-side
				// object and an event-arguments object.
				writer.AddAttribute("onblur", clientEvents.Blur + "(this, event);");
			}
		}
	}

	/// <summary>A text box holding a date, parsed and shown in EditModeFormat.</summary>
	public class WebDateTimeEditor : WebTextEditor
	{
		public string EditModeFormat
		{
			get { return (string)ViewState["EditModeFormat"] ?? CultureInfo.CurrentCulture.DateTimeFormat.ShortDatePattern; }
			set { ViewState["EditModeFormat"] = value; }
		}

		/// <summary>How many parts of the format (day, month, year...) must be entered for a date to count.</summary>
		public int MinimumNumberOfValidFields
		{
			get { return (int?)ViewState["MinimumNumberOfValidFields"] ?? 0; }
			set { ViewState["MinimumNumberOfValidFields"] = value; }
		}

		/// <summary>The date entered; DateTime.MinValue when there is none.</summary>
		public DateTime Date
		{
			get
			{
				DateTime date;
				string text = Text == null ? String.Empty : Text.Trim();
				if (text.Length == 0 || CountFields(text) < MinimumNumberOfValidFields)
				{
					return DateTime.MinValue;
				}
				if (DateTime.TryParseExact(text, EditModeFormat, CultureInfo.CurrentCulture, DateTimeStyles.AllowWhiteSpaces, out date)
					|| DateTime.TryParse(text, CultureInfo.CurrentCulture, DateTimeStyles.AllowWhiteSpaces, out date))
				{
					return date;
				}
				return DateTime.MinValue;
			}
			set
			{
				Text = value == DateTime.MinValue ? String.Empty : value.ToString(EditModeFormat, CultureInfo.CurrentCulture);
			}
		}

		private static int CountFields(string text)
		{
			return text.Split(new[] { '/', '-', '.', ' ', ':' }, StringSplitOptions.RemoveEmptyEntries).Length;
		}
	}

	/// <summary>A text box holding a date, shown in the culture's short date pattern.</summary>
	public class WebDatePicker : WebTextEditor
	{
		/// <summary>The date entered, or null when there is none.</summary>
		public override object Value
		{
			get
			{
				DateTime date;
				if (!String.IsNullOrWhiteSpace(Text) && DateTime.TryParse(Text, CultureInfo.CurrentCulture, DateTimeStyles.AllowWhiteSpaces, out date))
				{
					return date;
				}
				return null;
			}
			set
			{
				Text = value == null ? String.Empty : Convert.ToDateTime(value, CultureInfo.CurrentCulture).ToString("d", CultureInfo.CurrentCulture);
			}
		}

		public DateTime Date
		{
			get { object v = Value; return v == null ? DateTime.MinValue : (DateTime)v; }
			set { Value = value == DateTime.MinValue ? null : (object)value; }
		}
	}

	/// <summary>A month calendar: the ASP.NET Calendar.</summary>
	public class WebMonthCalendar : System.Web.UI.WebControls.Calendar
	{
	}
}
