// Stand-in for Infragistics' drop-down: an ASP.NET DropDownList whose items are seen as DropDownItems.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace Infragistics.Web.UI.ListControls
{
	public class DropDownSelectionChangedEventArgs : EventArgs
	{
	}

	/// <summary>An entry of a WebDropDown, over the list item the DropDownList renders.</summary>
	public class DropDownItem
	{
		internal ListItem ListItem;
		internal ListItemCollection Owner;

		public DropDownItem()
			: this(String.Empty, String.Empty)
		{
		}

		public DropDownItem(string text, string value)
		{
			ListItem = new ListItem(text, value);
		}

		internal DropDownItem(ListItem item, ListItemCollection owner)
		{
			ListItem = item;
			Owner = owner;
		}

		public string Text
		{
			get { return ListItem.Text; }
			set { ListItem.Text = value; }
		}

		public string Value
		{
			get { return ListItem.Value; }
			set { ListItem.Value = value; }
		}

		/// <summary>Position in the drop-down, -1 when the item is in none.</summary>
		public int Index
		{
			get { return Owner == null ? -1 : Owner.IndexOf(ListItem); }
		}
	}

	public class DropDownItemCollection : IEnumerable<DropDownItem>
	{
		private readonly ListItemCollection items;

		internal DropDownItemCollection(ListItemCollection items)
		{
			this.items = items;
		}

		public int Count
		{
			get { return items.Count; }
		}

		public DropDownItem this[int index]
		{
			get { return new DropDownItem(items[index], items); }
		}

		public void Add(DropDownItem item)
		{
			items.Add(item.ListItem);
			item.Owner = items;
		}

		public void Insert(int index, DropDownItem item)
		{
			items.Insert(index, item.ListItem);
			item.Owner = items;
		}

		public void Clear()
		{
			items.Clear();
		}

		public IEnumerator<DropDownItem> GetEnumerator()
		{
			foreach (ListItem item in items)
			{
				yield return new DropDownItem(item, items);
			}
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}
	}

	// Items are added in code; the DropDownList's own "Items" default inner property is switched off, since Items is
	// redeclared here and the page parser would find two.
	[ParseChildren(true)]
	public class WebDropDown : DropDownList
	{
		public event EventHandler<DropDownSelectionChangedEventArgs> SelectionChanged;

		public new DropDownItemCollection Items
		{
			get { return new DropDownItemCollection(base.Items); }
		}

		public int SelectedItemIndex
		{
			get { return SelectedIndex; }
			set { SelectedIndex = value; }
		}

		public string TextField
		{
			get { return DataTextField; }
			set { DataTextField = value; }
		}

		public string ValueField
		{
			get { return DataValueField; }
			set { DataValueField = value; }
		}

		protected override void OnSelectedIndexChanged(EventArgs e)
		{
			base.OnSelectedIndexChanged(e);
			SelectionChanged?.Invoke(this, new DropDownSelectionChangedEventArgs());
		}
	}
}
