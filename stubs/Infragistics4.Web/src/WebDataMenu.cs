// Stand-in for Infragistics' data menu: a nested list of keyed menu items rendered as HTML lists.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace Infragistics.Web.UI.NavigationControls
{
	[ParseChildren(true)]
	public class DataMenuItem
	{
		private readonly DataMenuItemCollection items = new DataMenuItemCollection();

		public DataMenuItem()
		{
			Visible = true;
			Enabled = true;
		}

		public DataMenuItem(string text)
			: this()
		{
			Text = text;
		}

		public string Text { get; set; }

		public string Key { get; set; }

		public bool Visible { get; set; }

		public bool Enabled { get; set; }

		[PersistenceMode(PersistenceMode.InnerProperty)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public DataMenuItemCollection Items
		{
			get { return items; }
		}
	}

	public class DataMenuItemCollection : List<DataMenuItem>
	{
		/// <summary>The item of this level with the key, or null; child levels are not searched.</summary>
		public DataMenuItem FindDataMenuItemByKey(string key)
		{
			return Find(i => i.Key == key);
		}
	}

	[ParseChildren(true)]
	[PersistChildren(false)]
	public class WebDataMenu : WebControl
	{
		private readonly DataMenuItemCollection items = new DataMenuItemCollection();

		public WebDataMenu() : base(HtmlTextWriterTag.Div)
		{
		}

		[PersistenceMode(PersistenceMode.InnerProperty)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public DataMenuItemCollection Items
		{
			get { return items; }
		}

		protected override void RenderContents(HtmlTextWriter writer)
		{
			RenderItems(writer, items);
		}

		private static void RenderItems(HtmlTextWriter writer, DataMenuItemCollection items)
		{
			writer.AddAttribute(HtmlTextWriterAttribute.Class, "igdm_MenuGroup");
			writer.RenderBeginTag(HtmlTextWriterTag.Ul);
			foreach (DataMenuItem item in items)
			{
				if (!item.Visible)
				{
					continue;
				}
				writer.AddAttribute(HtmlTextWriterAttribute.Class, item.Enabled ? "igdm_MenuItem" : "igdm_MenuItem igdm_MenuItemDisabled");
				if (!String.IsNullOrEmpty(item.Key))
				{
					writer.AddAttribute("data-key", item.Key);
				}
				writer.RenderBeginTag(HtmlTextWriterTag.Li);
				// What an item does is left to the page's client script, which finds it by its key.
				writer.RenderBeginTag(HtmlTextWriterTag.Span);
				writer.WriteEncodedText(item.Text ?? String.Empty);
				writer.RenderEndTag();
				if (item.Items.Count > 0)
				{
					RenderItems(writer, item.Items);
				}
				writer.RenderEndTag();
			}
			writer.RenderEndTag();
		}
	}
}
