// Stand-in for Infragistics' data tree: a tree of nodes kept in view state, expanded by postback, children loaded on demand.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace Infragistics.Web.UI.NavigationControls
{
	public class DataTreeNodeEventArgs : EventArgs
	{
		public DataTreeNodeEventArgs(DataTreeNode node)
		{
			Node = node;
		}

		public DataTreeNode Node { get; private set; }
	}

	[ParseChildren(true)]
	public class DataTreeNode
	{
		private readonly DataTreeNodeCollection nodes;
		internal DataTreeNodeCollection Owner;

		public DataTreeNode()
		{
			nodes = new DataTreeNodeCollection(this);
			Visible = true;
			Enabled = true;
		}

		public DataTreeNode(string text)
			: this()
		{
			Text = text;
		}

		public string Text { get; set; }

		public string Key { get; set; }

		/// <summary>A value of the caller's own that travels with the node.</summary>
		public string DataPath { get; set; }

		public string NavigateUrl { get; set; }

		public string ImageUrl { get; set; }

		public string CssClass { get; set; }

		public bool Expanded { get; set; }

		public bool Selected { get; set; }

		public bool Visible { get; set; }

		public bool Enabled { get; set; }

		/// <summary>The node shows an expander although it has no children yet; expanding it raises DemandLoad.</summary>
		public bool IsEmptyParent { get; set; }

		public int Index
		{
			get { return Owner == null ? -1 : Owner.IndexOf(this); }
		}

		internal DataTreeNode ParentNode
		{
			get { return Owner == null ? null : Owner.ParentNode; }
		}

		[PersistenceMode(PersistenceMode.InnerProperty)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public DataTreeNodeCollection Nodes
		{
			get { return nodes; }
		}

		internal string Path
		{
			get
			{
				DataTreeNode parent = ParentNode;
				return (parent == null ? String.Empty : parent.Path + ".") + Index.ToString(CultureInfo.InvariantCulture);
			}
		}

		internal object Save()
		{
			ArrayList children = new ArrayList();
			foreach (DataTreeNode child in nodes)
			{
				children.Add(child.Save());
			}
			return new object[] { Text, Key, DataPath, NavigateUrl, ImageUrl, CssClass, Expanded, Selected, Visible, Enabled, IsEmptyParent, children };
		}

		internal static DataTreeNode Load(object state)
		{
			object[] s = (object[])state;
			DataTreeNode node = new DataTreeNode
			{
				Text = (string)s[0],
				Key = (string)s[1],
				DataPath = (string)s[2],
				NavigateUrl = (string)s[3],
				ImageUrl = (string)s[4],
				CssClass = (string)s[5],
				Expanded = (bool)s[6],
				Selected = (bool)s[7],
				Visible = (bool)s[8],
				Enabled = (bool)s[9],
				IsEmptyParent = (bool)s[10]
			};
			foreach (object child in (ArrayList)s[11])
			{
				node.Nodes.Add(Load(child));
			}
			return node;
		}
	}

	public class DataTreeNodeCollection : List<DataTreeNode>
	{
		internal readonly DataTreeNode ParentNode;

		public DataTreeNodeCollection()
		{
		}

		internal DataTreeNodeCollection(DataTreeNode parent)
		{
			ParentNode = parent;
		}

		public new void Add(DataTreeNode node)
		{
			node.Owner = this;
			base.Add(node);
		}

		public DataTreeNode Add(string text)
		{
			DataTreeNode node = new DataTreeNode(text);
			Add(node);
			return node;
		}

		/// <summary>First node with the key, this level and below.</summary>
		public DataTreeNode FindNodeByKey(string key)
		{
			return FindNavItem(n => n.Key == key, true);
		}

		/// <summary>First node with the text, this level and below.</summary>
		public DataTreeNode FindNodeByText(string text)
		{
			return FindNavItem(n => n.Text == text, true);
		}

		public DataTreeNode FindNavItemByKey(string key)
		{
			return FindNavItem(n => n.Key == key, true);
		}

		public DataTreeNode FindNavItemByText(string text, bool recursive)
		{
			return FindNavItem(n => n.Text == text, recursive);
		}

		private DataTreeNode FindNavItem(Predicate<DataTreeNode> match, bool recursive)
		{
			foreach (DataTreeNode node in this)
			{
				if (match(node))
				{
					return node;
				}
			}
			if (recursive)
			{
				foreach (DataTreeNode node in this)
				{
					DataTreeNode found = node.Nodes.FindNavItem(match, true);
					if (found != null)
					{
						return found;
					}
				}
			}
			return null;
		}

		internal void AdoptAll()
		{
			foreach (DataTreeNode node in this)
			{
				node.Owner = this;
				node.Nodes.AdoptAll();
			}
		}

		internal DataTreeNode FromPath(string path)
		{
			string[] parts = path.Split('.');
			DataTreeNodeCollection level = this;
			DataTreeNode node = null;
			foreach (string part in parts)
			{
				int index;
				if (!Int32.TryParse(part, NumberStyles.Integer, CultureInfo.InvariantCulture, out index) || index < 0 || index >= level.Count)
				{
					return null;
				}
				node = level[index];
				level = node.Nodes;
			}
			return node;
		}
	}

	[ParseChildren(true)]
	[PersistChildren(false)]
	public class WebDataTree : WebControl, IPostBackEventHandler
	{
		private DataTreeNodeCollection nodes = new DataTreeNodeCollection();

		public event EventHandler<DataTreeNodeEventArgs> DemandLoad;

		public WebDataTree() : base(HtmlTextWriterTag.Div)
		{
		}

		[PersistenceMode(PersistenceMode.InnerProperty)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public DataTreeNodeCollection Nodes
		{
			get { return nodes; }
		}

		protected override void OnInit(EventArgs e)
		{
			base.OnInit(e);
			// Nodes that the markup declared were added through IList and still need their owner.
			nodes.AdoptAll();
		}

		protected override object SaveViewState()
		{
			ArrayList saved = new ArrayList();
			foreach (DataTreeNode node in nodes)
			{
				saved.Add(node.Save());
			}
			return new Pair(base.SaveViewState(), saved);
		}

		protected override void LoadViewState(object savedState)
		{
			Pair state = savedState as Pair;
			if (state == null)
			{
				base.LoadViewState(savedState);
				return;
			}
			base.LoadViewState(state.First);
			// The nodes as they were last rendered replace the ones the markup declared.
			nodes = new DataTreeNodeCollection();
			foreach (object node in (ArrayList)state.Second)
			{
				nodes.Add(DataTreeNode.Load(node));
			}
		}

		/// <summary>
		/// Expanding, collapsing and selecting each cost a full postback handled here, and
		/// on-demand children come from the DemandLoad handler during that postback; the real
		/// WebDataTree expands and collapses nodes in the browser and loads on-demand children
		/// through its own asynchronous requests.
		/// </summary>
		void IPostBackEventHandler.RaisePostBackEvent(string eventArgument)
		{
			// "e:<path>" expands or collapses a node, "s:<path>" selects it.
			if (String.IsNullOrEmpty(eventArgument) || eventArgument.Length < 3)
			{
				return;
			}
			DataTreeNode node = nodes.FromPath(eventArgument.Substring(2));
			if (node == null || !node.Enabled)
			{
				return;
			}
			if (eventArgument[0] == 'e')
			{
				node.Expanded = !node.Expanded;
				if (node.Expanded && node.IsEmptyParent && node.Nodes.Count == 0)
				{
					node.IsEmptyParent = false;
					DemandLoad?.Invoke(this, new DataTreeNodeEventArgs(node));
				}
			}
			else if (eventArgument[0] == 's')
			{
				ClearSelection(nodes);
				node.Selected = true;
			}
		}

		private static void ClearSelection(DataTreeNodeCollection level)
		{
			foreach (DataTreeNode node in level)
			{
				node.Selected = false;
				ClearSelection(node.Nodes);
			}
		}

		protected override void RenderContents(HtmlTextWriter writer)
		{
			RenderNodes(writer, nodes);
		}

		private void RenderNodes(HtmlTextWriter writer, DataTreeNodeCollection level)
		{
			writer.RenderBeginTag(HtmlTextWriterTag.Ul);
			foreach (DataTreeNode node in level)
			{
				if (!node.Visible)
				{
					continue;
				}
				string cssClass = node.CssClass;
				if (node.Selected)
				{
					cssClass = (cssClass + " igdt_NodeSelected").Trim();
				}
				if (!String.IsNullOrEmpty(cssClass))
				{
					writer.AddAttribute(HtmlTextWriterAttribute.Class, cssClass);
				}
				if (!String.IsNullOrEmpty(node.Key))
				{
					writer.AddAttribute("data-key", node.Key);
				}
				writer.RenderBeginTag(HtmlTextWriterTag.Li);
				bool expandable = node.IsEmptyParent || node.Nodes.Count > 0;
				if (expandable)
				{
					writer.AddAttribute(HtmlTextWriterAttribute.Class, "igdt_Expander");
					if (node.Enabled && Page != null)
					{
						writer.AddAttribute(HtmlTextWriterAttribute.Href, Page.ClientScript.GetPostBackClientHyperlink(this, "e:" + node.Path));
					}
					writer.RenderBeginTag(HtmlTextWriterTag.A);
					writer.Write(node.Expanded ? "-" : "+");
					writer.RenderEndTag();
				}
				if (!String.IsNullOrEmpty(node.ImageUrl))
				{
					writer.AddAttribute(HtmlTextWriterAttribute.Src, ResolveClientUrl(node.ImageUrl));
					writer.AddAttribute(HtmlTextWriterAttribute.Alt, String.Empty);
					writer.RenderBeginTag(HtmlTextWriterTag.Img);
					writer.RenderEndTag();
				}
				if (node.Enabled && !String.IsNullOrEmpty(node.NavigateUrl))
				{
					writer.AddAttribute(HtmlTextWriterAttribute.Href, ResolveClientUrl(node.NavigateUrl));
				}
				else if (node.Enabled && Page != null)
				{
					writer.AddAttribute(HtmlTextWriterAttribute.Href, Page.ClientScript.GetPostBackClientHyperlink(this, "s:" + node.Path));
				}
				writer.RenderBeginTag(HtmlTextWriterTag.A);
				// Node text may carry markup of its own (pager links), as the callers build it.
				writer.Write(node.Text);
				writer.RenderEndTag();
				if (node.Expanded && node.Nodes.Count > 0)
				{
					RenderNodes(writer, node.Nodes);
				}
				writer.RenderEndTag();
			}
			writer.RenderEndTag();
		}
	}
}
