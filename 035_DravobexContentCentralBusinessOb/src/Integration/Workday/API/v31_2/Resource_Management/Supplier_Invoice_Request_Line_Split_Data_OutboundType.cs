using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Xml.Serialization;

namespace Dravobex.ContentCentral.BusinessObjects.Integration.Workday.API.v31_2.Resource_Management
{
	/// <remarks />
	[GeneratedCode("svcutil", "4.6.1055.0")]
	[Serializable]
	[XmlType(Namespace = "urn:com.workday/bsvc")]
	[DebuggerStepThrough]
	[DesignerCategory("code")]
	public class Supplier_Invoice_Request_Line_Split_Data_OutboundType : INotifyPropertyChanged
	{
		private string supplier_Invoice_Request_Line_Split_IDField;
		private Supplier_Invoice_Request_Line_SplitObjectType supplier_Invoice_Request_Line_Split_ReferenceField;
		private decimal quantityField;
		private bool quantityFieldSpecified;
		private decimal extended_AmountField;
		private bool extended_AmountFieldSpecified;
		private string memoField;
		private Accounting_WorktagObjectType[] worktags_ReferenceField;
		private bool billableField;
		private bool billableFieldSpecified;

		/// <remarks />
		[XmlElement(Order = 0)]
		public string Supplier_Invoice_Request_Line_Split_ID
		{
			get { return supplier_Invoice_Request_Line_Split_IDField; }
			set
			{
				supplier_Invoice_Request_Line_Split_IDField = value;
				RaisePropertyChanged("Supplier_Invoice_Request_Line_Split_ID");
			}
		}

		/// <remarks />
		[XmlElement(Order = 1)]
		public Supplier_Invoice_Request_Line_SplitObjectType Supplier_Invoice_Request_Line_Split_Reference
		{
			get { return supplier_Invoice_Request_Line_Split_ReferenceField; }
			set
			{
				supplier_Invoice_Request_Line_Split_ReferenceField = value;
				RaisePropertyChanged("Supplier_Invoice_Request_Line_Split_Reference");
			}
		}

		/// <remarks />
		[XmlElement(Order = 2)]
		public decimal Quantity
		{
			get { return quantityField; }
			set
			{
				quantityField = value;
				RaisePropertyChanged("Quantity");
			}
		}

		/// <remarks />
		[XmlIgnore]
		public bool QuantitySpecified
		{
			get { return quantityFieldSpecified; }
			set
			{
				quantityFieldSpecified = value;
				RaisePropertyChanged("QuantitySpecified");
			}
		}

		/// <remarks />
		[XmlElement(Order = 3)]
		public decimal Extended_Amount
		{
			get { return extended_AmountField; }
			set
			{
				extended_AmountField = value;
				RaisePropertyChanged("Extended_Amount");
			}
		}

		/// <remarks />
		[XmlIgnore]
		public bool Extended_AmountSpecified
		{
			get { return extended_AmountFieldSpecified; }
			set
			{
				extended_AmountFieldSpecified = value;
				RaisePropertyChanged("Extended_AmountSpecified");
			}
		}

		/// <remarks />
		[XmlElement(Order = 4)]
		public string Memo
		{
			get { return memoField; }
			set
			{
				memoField = value;
				RaisePropertyChanged("Memo");
			}
		}

		/// <remarks />
		[XmlElement("Worktags_Reference", Order = 5)]
		public Accounting_WorktagObjectType[] Worktags_Reference
		{
			get { return worktags_ReferenceField; }
			set
			{
				worktags_ReferenceField = value;
				RaisePropertyChanged("Worktags_Reference");
			}
		}

		/// <remarks />
		[XmlElement(Order = 6)]
		public bool Billable
		{
			get { return billableField; }
			set
			{
				billableField = value;
				RaisePropertyChanged("Billable");
			}
		}

		/// <remarks />
		[XmlIgnore]
		public bool BillableSpecified
		{
			get { return billableFieldSpecified; }
			set
			{
				billableFieldSpecified = value;
				RaisePropertyChanged("BillableSpecified");
			}
		}

		/// <remarks />
		public event PropertyChangedEventHandler PropertyChanged;

		/// <remarks />
		protected void RaisePropertyChanged(string propertyName)
		{
			var propertyChanged = PropertyChanged;
			if (propertyChanged != null)
			{
				propertyChanged(this, new PropertyChangedEventArgs(propertyName));
			}
		}
	}
}
