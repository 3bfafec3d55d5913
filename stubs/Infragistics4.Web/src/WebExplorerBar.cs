// Stand-in for Infragistics' explorer bar: collapsible groups of items whose templates hold ASP.NET controls.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace Infragistics.Web.UI.NavigationControls
{
	/// <summary>The naming container an item's template is instantiated into.</summary>
	public class ExplorerBarTemplateContainer : Control, INamingContainer
	{
	}

	[ParseChildren(true)]
	public class ExplorerBarItem
	{
		private readonly ExplorerBarItemCollection items = new ExplorerBarItemCollection();
		internal ExplorerBarTemplateContainer Container;

		public string Text { get; set; }

		public string Value { get; set; }

		public bool Expanded { get; set; }

		[PersistenceMode(PersistenceMode.InnerProperty)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public ExplorerBarItemCollection Items
		{
			get { return items; }
		}

		[PersistenceMode(PersistenceMode.InnerProperty)]
		[TemplateContainer(typeof(ExplorerBarTemplateContainer))]
		[Browsable(false)]
		public ITemplate Template { get; set; }

		/// <summary>Finds a control of this item's template.</summary>
		public Control FindControl(string id)
		{
			return Container == null ? null : Container.FindControl(id);
		}
	}

	public class ExplorerBarItemCollection : List<ExplorerBarItem>
	{
		public ExplorerBarItem FromValue(string value)
		{
			return Find(i => i.Value == value);
		}
	}

	[ParseChildren(true)]
	public class ExplorerBarGroup
	{
		private readonly ExplorerBarItemCollection items = new ExplorerBarItemCollection();

		public ExplorerBarGroup()
		{
			Visible = true;
		}

		public bool Visible { get; set; }

		public string Text { get; set; }

		public string Value { get; set; }

		public bool Expanded { get; set; }

		[PersistenceMode(PersistenceMode.InnerProperty)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public ExplorerBarItemCollection Items
		{
			get { return items; }
		}
	}

	public class ExplorerBarGroupCollection : List<ExplorerBarGroup>
	{
		public ExplorerBarGroup FromValue(string value)
		{
			return Find(g => g.Value == value);
		}
	}

	[ParseChildren(true)]
	[PersistChildren(false)]
	public class WebExplorerBar : WebControl, INamingContainer
	{
		private readonly ExplorerBarGroupCollection groups = new ExplorerBarGroupCollection();

		public WebExplorerBar() : base(HtmlTextWriterTag.Div)
		{
		}

		[PersistenceMode(PersistenceMode.InnerProperty)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public ExplorerBarGroupCollection Groups
		{
			get { return groups; }
		}

		protected override void OnInit(EventArgs e)
		{
			base.OnInit(e);
			// Templates are made before the page loads, so their controls take part in view state and postback.
			EnsureChildControls();
		}

		protected override void CreateChildControls()
		{
			Controls.Clear();
			int n = 0;
			foreach (ExplorerBarGroup group in groups)
			{
				foreach (ExplorerBarItem item in group.Items)
				{
					CreateContainers(item, ref n);
				}
			}
		}

		private void CreateContainers(ExplorerBarItem item, ref int n)
		{
			if (item.Template != null)
			{
				item.Container = new ExplorerBarTemplateContainer { ID = "i" + n++ };
				item.Template.InstantiateIn(item.Container);
				Controls.Add(item.Container);
			}
			foreach (ExplorerBarItem child in item.Items)
			{
				CreateContainers(child, ref n);
			}
		}

		protected override void RenderContents(HtmlTextWriter writer)
		{
			foreach (ExplorerBarGroup group in groups)
			{
				if (!group.Visible)
				{
					continue;
				}
				writer.AddAttribute(HtmlTextWriterAttribute.Class, "igeb_Group");
				writer.RenderBeginTag(HtmlTextWriterTag.Div);
				RenderHeader(writer, "igeb_GroupHeader", group.Text);
				RenderItems(writer, group.Items, group.Expanded);
				writer.RenderEndTag();
			}
		}

		private static void RenderHeader(HtmlTextWriter writer, string cssClass, string text)
		{
			writer.AddAttribute(HtmlTextWriterAttribute.Class, cssClass);
			writer.AddAttribute(HtmlTextWriterAttribute.Onclick, "var s=this.nextSibling;if(s)s.style.display=s.style.display=='none'?'':'none';");
			writer.RenderBeginTag(HtmlTextWriterTag.Div);
			writer.WriteEncodedText(text ?? String.Empty);
			writer.RenderEndTag();
		}

		private void RenderItems(HtmlTextWriter writer, ExplorerBarItemCollection items, bool expanded)
		{
			if (!expanded)
			{
				writer.AddStyleAttribute(HtmlTextWriterStyle.Display, "none");
			}
			writer.RenderBeginTag(HtmlTextWriterTag.Div);
			foreach (ExplorerBarItem item in items)
			{
				writer.AddAttribute(HtmlTextWriterAttribute.Class, "igeb_Item");
				writer.RenderBeginTag(HtmlTextWriterTag.Div);
				if (!String.IsNullOrEmpty(item.Text))
				{
					RenderHeader(writer, "igeb_ItemHeader", item.Text);
				}
				writer.RenderBeginTag(HtmlTextWriterTag.Div);
				if (item.Container != null)
				{
					item.Container.RenderControl(writer);
				}
				if (item.Items.Count > 0)
				{
					RenderItems(writer, item.Items, item.Expanded);
				}
				writer.RenderEndTag();
				writer.RenderEndTag();
			}
			writer.RenderEndTag();
		}
	}
}
