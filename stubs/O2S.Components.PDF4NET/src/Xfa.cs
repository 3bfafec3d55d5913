// Stand-in for O2S.Components.PDF4NET.Forms.XFA: the XFA packets of a form read from and written back to the AcroForm's /XFA entry.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml.Linq;
using PdfSharp.Pdf;
using PdfSharp.Pdf.Filters;

namespace O2S.Components.PDF4NET.Forms.XFA
{
	public enum XFADataFormat
	{
		Xml
	}

	/// <summary>The XFA part of a form: subforms and fields from the template, values from the datasets.</summary>
	public class XFAForm
	{
		private readonly PDFDocument _owner;
		private readonly List<KeyValuePair<string, PdfDictionary>> _packets = new List<KeyValuePair<string, PdfDictionary>>();
		private XDocument _template;
		private XDocument _datasets;
		private bool _changed;

		internal XFAForm(PDFDocument owner)
		{
			_owner = owner;
			PdfItem xfa = Forms.Pdf.Dict(owner.Document.Internals.Catalog.Elements["/AcroForm"])?.Elements["/XFA"];
			PdfArray parts = Forms.Pdf.Array(xfa);
			if (parts != null)
			{
				for (int i = 0; i + 1 < parts.Elements.Count; i += 2)
					_packets.Add(new KeyValuePair<string, PdfDictionary>(Forms.Pdf.Text(parts.Elements[i]), Forms.Pdf.Dict(parts.Elements[i + 1])));
			}
			else if (Forms.Pdf.Dict(xfa) is PdfDictionary whole)
				_packets.Add(new KeyValuePair<string, PdfDictionary>(null, whole));
			_template = Load("template");
			_datasets = Load("datasets");
		}

		public XFASubformCollection Subforms
		{
			get
			{
				XElement root = _template?.Root;
				var subforms = root == null ? new List<XFASubform>()
					: root.Elements().Where(e => e.Name.LocalName == "subform").Select(e => new XFASubform(this, e)).ToList();
				return new XFASubformCollection(subforms);
			}
		}

		/// <summary>Replaces the form's data with the XML given (an xfa:datasets document or the data element's content).</summary>
		public void ImportData(Stream data, XFADataFormat format)
		{
			XDocument incoming = XDocument.Load(data);
			XElement dataElement = Find(_datasets?.Root, "data");
			if (dataElement == null)
				throw new InvalidOperationException("The form has no XFA datasets to import into.");
			XElement source = incoming.Root.Name.LocalName == "datasets" ? Find(incoming.Root, "data") : incoming.Root;
			dataElement.RemoveNodes();
			if (source != null)
				dataElement.Add(source.Name.LocalName == "data" ? source.Nodes() : (object)source);
			_changed = true;
		}

		internal string ValueOf(string fieldName)
		{
			XElement data = Find(_datasets?.Root, "data");
			return data?.Descendants().FirstOrDefault(e => e.Name.LocalName == fieldName && !e.HasElements)?.Value;
		}

		/// <summary>Writes a field's value into the form data (the first leaf element of that name, added under the data record when missing).</summary>
		internal void SetValue(string fieldName, string value)
		{
			XElement data = Find(_datasets?.Root, "data");
			if (data == null)
				throw new InvalidOperationException("The form has no XFA datasets to write into.");
			XElement element = data.Descendants().FirstOrDefault(e => e.Name.LocalName == fieldName && !e.HasElements);
			if (element == null)
			{
				XElement record = data.Elements().FirstOrDefault() ?? data;
				element = new XElement(record.Name.Namespace + fieldName);
				record.Add(element);
			}
			element.Value = value ?? string.Empty;
			_changed = true;
		}

		internal void MarkChanged()
		{
			_changed = true;
		}

		internal void WriteBack()
		{
			if (!_changed)
				return;
			if (_packets.Count == 1 && _packets[0].Key == null)
			{
				XDocument whole = Parse(_packets[0].Value);
				whole.Root.Elements().Where(e => e.Name.LocalName == "template" || e.Name.LocalName == "datasets").Remove();
				whole.Root.Add(_template.Root, _datasets.Root);
				SetContent(_packets[0].Value, whole.Root.ToString(SaveOptions.DisableFormatting));
				return;
			}
			foreach (var packet in _packets)
			{
				if (packet.Key == "template" && _template != null)
					SetContent(packet.Value, _template.Root.ToString(SaveOptions.DisableFormatting));
				else if (packet.Key == "datasets" && _datasets != null)
					SetContent(packet.Value, _datasets.Root.ToString(SaveOptions.DisableFormatting));
			}
		}

		private XDocument Load(string packetName)
		{
			foreach (var packet in _packets)
			{
				if (packet.Key == packetName)
					return Parse(packet.Value);
				if (packet.Key == null)
				{
					XElement part = Find(Parse(packet.Value)?.Root, packetName);
					return part == null ? null : new XDocument(part);
				}
			}
			return null;
		}

		private static XDocument Parse(PdfDictionary stream)
		{
			if (stream?.Stream == null)
				return null;
			string xml = Encoding.UTF8.GetString(stream.Stream.UnfilteredValue).Trim('\0', ' ', '\r', '\n', '\uFEFF');
			try { return XDocument.Parse(xml); } catch (System.Xml.XmlException) { return null; }
		}

		private static void SetContent(PdfDictionary stream, string xml)
		{
			stream.Elements.Remove("/Filter");
			stream.Elements.Remove("/DecodeParms");
			stream.Stream.Value = Encoding.UTF8.GetBytes(xml);
		}

		private static XElement Find(XElement root, string localName)
		{
			return root == null ? null : root.DescendantsAndSelf().FirstOrDefault(e => e.Name.LocalName == localName);
		}
	}

	public class XFASubformCollection : IEnumerable<XFASubform>
	{
		private readonly List<XFASubform> _items;

		internal XFASubformCollection(List<XFASubform> items)
		{
			_items = items;
		}

		public int Count => _items.Count;

		public XFASubform this[int index] => _items[index];

		public IEnumerator<XFASubform> GetEnumerator() => _items.GetEnumerator();

		IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
	}

	public class XFASubform
	{
		private readonly XFAForm _form;
		private readonly XElement _element;

		internal XFASubform(XFAForm form, XElement element)
		{
			_form = form;
			_element = element;
		}

		public string Name => (string)_element.Attribute("name");

		public XFASubformCollection Subforms => new XFASubformCollection(_element.Elements().Where(e => e.Name.LocalName == "subform").Select(e => new XFASubform(_form, e)).ToList());

		public XFAField[] Fields => _element.Elements().Where(e => e.Name.LocalName == "field" || e.Name.LocalName == "exclGroup").Select(e => XFAField.Create(_form, e)).ToArray();
	}

	public class XFAField
	{
		internal XFAField(XFAForm form, XElement element)
		{
			Form = form;
			Element = element;
		}

		internal XFAForm Form { get; private set; }

		internal XElement Element { get; private set; }

		public string Name => (string)Element.Attribute("name");

		/// <summary>The field's value in the form data, or null; a date is written as yyyy-MM-dd.</summary>
		public object Value
		{
			get { return Name == null ? null : Form.ValueOf(Name); }
			set { Form.SetValue(Name, value is DateTime date ? date.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture) : Convert.ToString(value, CultureInfo.InvariantCulture)); }
		}

		/// <summary>The values of the field's items element (the save items when there are two lists).</summary>
		internal List<XFAListItem> ItemsOf(XElement element)
		{
			var lists = element.Elements().Where(e => e.Name.LocalName == "items").ToList();
			List<string> texts = lists.Count > 0 ? lists[0].Elements().Select(e => e.Value).ToList() : new List<string>();
			List<string> values = lists.Count > 1 ? lists[1].Elements().Select(e => e.Value).ToList() : texts;
			return texts.Select((t, i) => new XFAListItem(t, i < values.Count ? values[i] : t)).ToList();
		}

		internal static XFAField Create(XFAForm form, XElement element)
		{
			if (element.Name.LocalName == "exclGroup")
				return new XFARadioButtonListField(form, element);
			XElement ui = element.Elements().FirstOrDefault(e => e.Name.LocalName == "ui");
			if (ui?.Elements().Any(e => e.Name.LocalName == "dateTimeEdit") == true)
				return new XFADateTimeEditField(form, element);
			if (ui?.Elements().Any(e => e.Name.LocalName == "textEdit") == true)
				return new XFATextEditField(form, element);
			if (ui?.Elements().Any(e => e.Name.LocalName == "choiceList") == true)
				return new XFAChoiceListField(form, element);
			if (ui?.Elements().Any(e => e.Name.LocalName == "checkButton") == true)
				return new XFACheckButtonField(form, element);
			if (element.Descendants().Any(e => e.Name.LocalName == "submit"))
				return new XFAHttpSubmitButtonField(form, element);
			return new XFAField(form, element);
		}
	}

	public class XFADateTimeEditField : XFAField
	{
		internal XFADateTimeEditField(XFAForm form, XElement element) : base(form, element) { }

		/// <summary>The value read as a date (ISO or the current culture); DateTime.MinValue when empty or unreadable.</summary>
		public DateTime DateTimeValue
		{
			get
			{
				string text = Value as string;
				return DateTime.TryParse(text, CultureInfo.InvariantCulture, DateTimeStyles.None, out DateTime d) || DateTime.TryParse(text, out d) ? d : DateTime.MinValue;
			}
		}
	}

	public class XFATextEditField : XFAField
	{
		internal XFATextEditField(XFAForm form, XElement element) : base(form, element) { }

		public string Text
		{
			get { return Value as string; }
			set { Value = value; }
		}
	}

	public class XFAListItem
	{
		public XFAListItem(string text, string value)
		{
			Text = text;
			Value = value;
		}

		public string Text { get; set; }

		public string Value { get; set; }
	}

	/// <summary>A drop-down or list box; selecting an item writes its value.</summary>
	public class XFAChoiceListField : XFAField
	{
		internal XFAChoiceListField(XFAForm form, XElement element) : base(form, element) { }

		public List<XFAListItem> Items => ItemsOf(Element);

		public XFAListItem SelectedItem
		{
			get
			{
				string value = base.Value as string;
				return Items.FirstOrDefault(i => i.Value == value);
			}
			set { base.Value = value?.Value; }
		}
	}

	public enum XFACheckButtonState
	{
		Off,
		On
	}

	/// <summary>A check box: its items give the on value then the off value ("1" and "0" when absent).</summary>
	public class XFACheckButtonField : XFAField
	{
		internal XFACheckButtonField(XFAForm form, XElement element) : base(form, element) { }

		private string StateValue(int index, string fallback)
		{
			List<XFAListItem> items = ItemsOf(Element);
			return index < items.Count ? items[index].Value : fallback;
		}

		public XFACheckButtonState CheckedState
		{
			get { return (base.Value as string) == StateValue(0, "1") ? XFACheckButtonState.On : XFACheckButtonState.Off; }
			set { base.Value = value == XFACheckButtonState.On ? StateValue(0, "1") : StateValue(1, "0"); }
		}
	}

	/// <summary>A group of radio buttons (an exclGroup); each button's first item is the value it selects.</summary>
	public class XFARadioButtonListField : XFAField
	{
		internal XFARadioButtonListField(XFAForm form, XElement element) : base(form, element) { }

		public string SelectedValue
		{
			get { return base.Value as string; }
			set
			{
				bool known = Element.Elements().Where(e => e.Name.LocalName == "field")
					.Any(button => ItemsOf(button).FirstOrDefault()?.Value == value);
				if (!known)
					throw new ArgumentException("No radio button of " + Name + " has the value " + value + ".");
				base.Value = value;
			}
		}
	}

	/// <summary>A button whose click posts the form to a URL (the target of its submit event).</summary>
	public class XFAHttpSubmitButtonField : XFAField
	{
		internal XFAHttpSubmitButtonField(XFAForm form, XElement element) : base(form, element) { }

		private XElement Submit => Element.Descendants().First(e => e.Name.LocalName == "submit");

		public string Url
		{
			get { return (string)Submit.Attribute("target"); }
			set
			{
				Submit.SetAttributeValue("target", value);
				Form.MarkChanged();
			}
		}
	}
}
