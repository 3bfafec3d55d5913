using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Xml.Schema;
using System.Xml.Serialization;

namespace Dravobex.ContentCentral.BusinessObjects.Integration.Workday.API.v31_2.Resource_Management
{
	/// <remarks />
	[GeneratedCode("svcutil", "4.6.1055.0")]
	[Serializable]
	[XmlType(Namespace = "urn:com.workday/bsvc")]
	[DebuggerStepThrough]
	[DesignerCategory("code")]
	public class Submit_Supplier_Invoice_Request_RequestType : INotifyPropertyChanged
	{
		private Supplier_Invoice_RequestObjectType supplier_Invoice_Request_ReferenceField;
		private Financials_Business_Process_ParametersType business_Process_ParametersField;
		private Supplier_Invoice_Request_Data_InboundType supplier_Invoice_Request_DataField;
		private bool add_OnlyField;
		private bool add_OnlyFieldSpecified;
		private string versionField;

		/// <remarks />
		[XmlElement(Order = 0)]
		public Supplier_Invoice_RequestObjectType Supplier_Invoice_Request_Reference
		{
			get { return supplier_Invoice_Request_ReferenceField; }
			set
			{
				supplier_Invoice_Request_ReferenceField = value;
				RaisePropertyChanged("Supplier_Invoice_Request_Reference");
			}
		}

		/// <remarks />
		[XmlElement(Order = 1)]
		public Financials_Business_Process_ParametersType Business_Process_Parameters
		{
			get { return business_Process_ParametersField; }
			set
			{
				business_Process_ParametersField = value;
				RaisePropertyChanged("Business_Process_Parameters");
			}
		}

		/// <remarks />
		[XmlElement(Order = 2)]
		public Supplier_Invoice_Request_Data_InboundType Supplier_Invoice_Request_Data
		{
			get { return supplier_Invoice_Request_DataField; }
			set
			{
				supplier_Invoice_Request_DataField = value;
				RaisePropertyChanged("Supplier_Invoice_Request_Data");
			}
		}

		/// <remarks />
		[XmlAttribute(Form = XmlSchemaForm.Qualified)]
		public bool Add_Only
		{
			get { return add_OnlyField; }
			set
			{
				add_OnlyField = value;
				RaisePropertyChanged("Add_Only");
			}
		}

		/// <remarks />
		[XmlIgnore]
		public bool Add_OnlySpecified
		{
			get { return add_OnlyFieldSpecified; }
			set
			{
				add_OnlyFieldSpecified = value;
				RaisePropertyChanged("Add_OnlySpecified");
			}
		}

		/// <remarks />
		[XmlAttribute(Form = XmlSchemaForm.Qualified)]
		public string version
		{
			get { return versionField; }
			set
			{
				versionField = value;
				RaisePropertyChanged("version");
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
