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
	public class Supplier_Invoice_Request_Line_SplitObjectType : INotifyPropertyChanged
	{
		private Supplier_Invoice_Request_Line_SplitObjectIDType[] iDField;
		private string descriptorField;

		/// <remarks />
		[XmlElement("ID", Order = 0)]
		public Supplier_Invoice_Request_Line_SplitObjectIDType[] ID
		{
			get { return iDField; }
			set
			{
				iDField = value;
				RaisePropertyChanged("ID");
			}
		}

		/// <remarks />
		[XmlAttribute(Form = XmlSchemaForm.Qualified)]
		public string Descriptor
		{
			get { return descriptorField; }
			set
			{
				descriptorField = value;
				RaisePropertyChanged("Descriptor");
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
