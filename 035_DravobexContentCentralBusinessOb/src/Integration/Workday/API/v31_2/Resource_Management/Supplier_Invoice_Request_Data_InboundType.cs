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
	public class Supplier_Invoice_Request_Data_InboundType : INotifyPropertyChanged
	{
		private string supplier_Invoice_Request_IDField;
		private bool submitField;
		private bool submitFieldSpecified;
		private DateTime invoice_DateField;
		private DateTime invoice_Received_DateField;
		private bool invoice_Received_DateFieldSpecified;
		private WorkerObjectType requester_ReferenceField;
		private CompanyObjectType company_ReferenceField;
		private CurrencyObjectType currency_ReferenceField;
		private object itemField;
		private object item1Field;
		private decimal control_Total_AmountField;
		private bool control_Total_AmountFieldSpecified;
		private string suppliers_Invoice_NumberField;
		private Unique_IdentifierObjectType shipTo_Address_ReferenceField;
		private Payment_TermsObjectType payment_Terms_ReferenceField;
		private Additional_Reference_TypeObjectType additional_Type_ReferenceField;
		private string additional_Reference_NumberField;
		private Payment_Handling_InstructionObjectType handling_Code_ReferenceField;
		private Invoice_TypeObjectType invoice_Type_ReferenceField;
		private decimal freight_AmountField;
		private bool freight_AmountFieldSpecified;
		private decimal tax_AmountField;
		private bool tax_AmountFieldSpecified;
		private string memoField;
		private Supplier_Invoice_Request_Line_Data_InboundType[] supplier_Invoice_Request_Line_DataField;
		private Financials_Attachment_DataType[] attachment_DataField;

		/// <remarks />
		[XmlElement(Order = 0)]
		public string Supplier_Invoice_Request_ID
		{
			get { return supplier_Invoice_Request_IDField; }
			set
			{
				supplier_Invoice_Request_IDField = value;
				RaisePropertyChanged("Supplier_Invoice_Request_ID");
			}
		}

		/// <remarks />
		[XmlElement(Order = 1)]
		public bool Submit
		{
			get { return submitField; }
			set
			{
				submitField = value;
				RaisePropertyChanged("Submit");
			}
		}

		/// <remarks />
		[XmlIgnore]
		public bool SubmitSpecified
		{
			get { return submitFieldSpecified; }
			set
			{
				submitFieldSpecified = value;
				RaisePropertyChanged("SubmitSpecified");
			}
		}

		/// <remarks />
		[XmlElement(DataType = "date", Order = 2)]
		public DateTime Invoice_Date
		{
			get { return invoice_DateField; }
			set
			{
				invoice_DateField = value;
				RaisePropertyChanged("Invoice_Date");
			}
		}

		/// <remarks />
		[XmlElement(DataType = "date", Order = 3)]
		public DateTime Invoice_Received_Date
		{
			get { return invoice_Received_DateField; }
			set
			{
				invoice_Received_DateField = value;
				RaisePropertyChanged("Invoice_Received_Date");
			}
		}

		/// <remarks />
		[XmlIgnore]
		public bool Invoice_Received_DateSpecified
		{
			get { return invoice_Received_DateFieldSpecified; }
			set
			{
				invoice_Received_DateFieldSpecified = value;
				RaisePropertyChanged("Invoice_Received_DateSpecified");
			}
		}

		/// <remarks />
		[XmlElement(Order = 4)]
		public WorkerObjectType Requester_Reference
		{
			get { return requester_ReferenceField; }
			set
			{
				requester_ReferenceField = value;
				RaisePropertyChanged("Requester_Reference");
			}
		}

		/// <remarks />
		[XmlElement(Order = 5)]
		public CompanyObjectType Company_Reference
		{
			get { return company_ReferenceField; }
			set
			{
				company_ReferenceField = value;
				RaisePropertyChanged("Company_Reference");
			}
		}

		/// <remarks />
		[XmlElement(Order = 6)]
		public CurrencyObjectType Currency_Reference
		{
			get { return currency_ReferenceField; }
			set
			{
				currency_ReferenceField = value;
				RaisePropertyChanged("Currency_Reference");
			}
		}

		/// <remarks />
		[XmlElement("Contingent_Worker_Reference", typeof(Contingent_WorkerObjectType), Order = 7)]
		[XmlElement("Supplier_Reference", typeof(SupplierObjectType), Order = 7)]
		public object Item
		{
			get { return itemField; }
			set
			{
				itemField = value;
				RaisePropertyChanged("Item");
			}
		}

		/// <remarks />
		[XmlElement("Supplier_Connection_Reference", typeof(RemitTo_Supplier_ConnectionObjectType), Order = 8)]
		[XmlElement("Use_Default_Supplier_Connection", typeof(bool), Order = 8)]
		public object Item1
		{
			get { return item1Field; }
			set
			{
				item1Field = value;
				RaisePropertyChanged("Item1");
			}
		}

		/// <remarks />
		[XmlElement(Order = 9)]
		public decimal Control_Total_Amount
		{
			get { return control_Total_AmountField; }
			set
			{
				control_Total_AmountField = value;
				RaisePropertyChanged("Control_Total_Amount");
			}
		}

		/// <remarks />
		[XmlIgnore]
		public bool Control_Total_AmountSpecified
		{
			get { return control_Total_AmountFieldSpecified; }
			set
			{
				control_Total_AmountFieldSpecified = value;
				RaisePropertyChanged("Control_Total_AmountSpecified");
			}
		}

		/// <remarks />
		[XmlElement(Order = 10)]
		public string Suppliers_Invoice_Number
		{
			get { return suppliers_Invoice_NumberField; }
			set
			{
				suppliers_Invoice_NumberField = value;
				RaisePropertyChanged("Suppliers_Invoice_Number");
			}
		}

		/// <remarks />
		[XmlElement("Ship-To_Address_Reference", Order = 11)]
		public Unique_IdentifierObjectType ShipTo_Address_Reference
		{
			get { return shipTo_Address_ReferenceField; }
			set
			{
				shipTo_Address_ReferenceField = value;
				RaisePropertyChanged("ShipTo_Address_Reference");
			}
		}

		/// <remarks />
		[XmlElement(Order = 12)]
		public Payment_TermsObjectType Payment_Terms_Reference
		{
			get { return payment_Terms_ReferenceField; }
			set
			{
				payment_Terms_ReferenceField = value;
				RaisePropertyChanged("Payment_Terms_Reference");
			}
		}

		/// <remarks />
		[XmlElement(Order = 13)]
		public Additional_Reference_TypeObjectType Additional_Type_Reference
		{
			get { return additional_Type_ReferenceField; }
			set
			{
				additional_Type_ReferenceField = value;
				RaisePropertyChanged("Additional_Type_Reference");
			}
		}

		/// <remarks />
		[XmlElement(Order = 14)]
		public string Additional_Reference_Number
		{
			get { return additional_Reference_NumberField; }
			set
			{
				additional_Reference_NumberField = value;
				RaisePropertyChanged("Additional_Reference_Number");
			}
		}

		/// <remarks />
		[XmlElement(Order = 15)]
		public Payment_Handling_InstructionObjectType Handling_Code_Reference
		{
			get { return handling_Code_ReferenceField; }
			set
			{
				handling_Code_ReferenceField = value;
				RaisePropertyChanged("Handling_Code_Reference");
			}
		}

		/// <remarks />
		[XmlElement(Order = 16)]
		public Invoice_TypeObjectType Invoice_Type_Reference
		{
			get { return invoice_Type_ReferenceField; }
			set
			{
				invoice_Type_ReferenceField = value;
				RaisePropertyChanged("Invoice_Type_Reference");
			}
		}

		/// <remarks />
		[XmlElement(Order = 17)]
		public decimal Freight_Amount
		{
			get { return freight_AmountField; }
			set
			{
				freight_AmountField = value;
				RaisePropertyChanged("Freight_Amount");
			}
		}

		/// <remarks />
		[XmlIgnore]
		public bool Freight_AmountSpecified
		{
			get { return freight_AmountFieldSpecified; }
			set
			{
				freight_AmountFieldSpecified = value;
				RaisePropertyChanged("Freight_AmountSpecified");
			}
		}

		/// <remarks />
		[XmlElement(Order = 18)]
		public decimal Tax_Amount
		{
			get { return tax_AmountField; }
			set
			{
				tax_AmountField = value;
				RaisePropertyChanged("Tax_Amount");
			}
		}

		/// <remarks />
		[XmlIgnore]
		public bool Tax_AmountSpecified
		{
			get { return tax_AmountFieldSpecified; }
			set
			{
				tax_AmountFieldSpecified = value;
				RaisePropertyChanged("Tax_AmountSpecified");
			}
		}

		/// <remarks />
		[XmlElement(Order = 19)]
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
		[XmlElement("Supplier_Invoice_Request_Line_Data", Order = 20)]
		public Supplier_Invoice_Request_Line_Data_InboundType[] Supplier_Invoice_Request_Line_Data
		{
			get { return supplier_Invoice_Request_Line_DataField; }
			set
			{
				supplier_Invoice_Request_Line_DataField = value;
				RaisePropertyChanged("Supplier_Invoice_Request_Line_Data");
			}
		}

		/// <remarks />
		[XmlElement("Attachment_Data", Order = 21)]
		public Financials_Attachment_DataType[] Attachment_Data
		{
			get { return attachment_DataField; }
			set
			{
				attachment_DataField = value;
				RaisePropertyChanged("Attachment_Data");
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
