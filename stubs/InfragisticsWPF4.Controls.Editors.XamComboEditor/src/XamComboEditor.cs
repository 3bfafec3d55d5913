// Stand-in for the Infragistics WPF combo editor: a control whose items wrap the ItemsSource objects and whose selection is kept in SelectedItems.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;

namespace Infragistics.Controls.Editors
{
	/// <summary>What happens to text typed into the combo that matches no item.</summary>
	public enum CustomValueEnteredActions
	{
		Ignore,
		Add
	}

	public class SelectionChangedEventArgs : EventArgs
	{
	}

	/// <summary>An entry of the combo: one object of the ItemsSource.</summary>
	public class ComboEditorItem
	{
		private readonly XamComboEditor owner;

		internal ComboEditorItem(XamComboEditor owner, object data)
		{
			this.owner = owner;
			Data = data;
		}

		public object Data { get; private set; }

		public bool IsSelected
		{
			get { return owner.SelectedItems.Contains(Data); }
			set
			{
				if (value && !IsSelected)
				{
					if (!owner.AllowMultipleSelection)
					{
						owner.SelectedItems.Clear();
					}
					owner.SelectedItems.Add(Data);
				}
				else if (!value && IsSelected)
				{
					owner.SelectedItems.Remove(Data);
				}
			}
		}
	}

	public class XamComboEditor : Control
	{
		private readonly ObservableCollection<object> selectedItems = new ObservableCollection<object>();
		private readonly List<ComboEditorItem> items = new List<ComboEditorItem>();
		private IEnumerable itemsSource;

		public event EventHandler<SelectionChangedEventArgs> SelectionChanged;

		public XamComboEditor()
		{
			MultiSelectValueDelimiter = ',';
			selectedItems.CollectionChanged += (sender, e) =>
			{
				SelectionChanged?.Invoke(this, new SelectionChangedEventArgs());
			};
		}

		public bool IsEditable { get; set; }

		public CustomValueEnteredActions CustomValueEnteredAction { get; set; }

		public bool AllowMultipleSelection { get; set; }

		public Visibility CheckBoxVisibility { get; set; }

		public char MultiSelectValueDelimiter { get; set; }

		/// <summary>The property of the item objects shown as their text.</summary>
		public string DisplayMemberPath { get; set; }

		/// <summary>The property of the item objects that SelectedValue reads and selects by.</summary>
		public string SelectedValuePath { get; set; }

		/// <summary>The objects the items are made from; setting it clears the selection.</summary>
		public IEnumerable ItemsSource
		{
			get { return itemsSource; }
			set
			{
				itemsSource = value;
				selectedItems.Clear();
				items.Clear();
				if (value != null)
				{
					foreach (object data in value)
					{
						items.Add(new ComboEditorItem(this, data));
					}
				}
			}
		}

		public IList<ComboEditorItem> Items
		{
			get { return items; }
		}

		/// <summary>The data objects of the selected items.</summary>
		public ObservableCollection<object> SelectedItems
		{
			get { return selectedItems; }
		}

		/// <summary>The SelectedValuePath value of the first selected item; setting it selects the item with that value.</summary>
		public object SelectedValue
		{
			get { return selectedItems.Count == 0 ? null : ValueOf(selectedItems[0]); }
			set
			{
				foreach (ComboEditorItem item in items)
				{
					if (Equals(ValueOf(item.Data), value))
					{
						if (!AllowMultipleSelection)
						{
							selectedItems.Clear();
						}
						item.IsSelected = true;
						return;
					}
				}
			}
		}

		private object ValueOf(object data)
		{
			if (data == null || String.IsNullOrEmpty(SelectedValuePath))
			{
				return data;
			}
			PropertyInfo property = data.GetType().GetProperty(SelectedValuePath);
			return property == null ? null : property.GetValue(data, null);
		}
	}
}
