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
	public class Supplier_Invoice_Request_Line_SplitObjectIDType : INotifyPropertyChanged
	{
		private string typeField;
		private string valueField;

		/// <remarks />
		[XmlAttribute(Form = XmlSchemaForm.Qualified)]
		public string type
		{
			get { return typeField; }
			set
			{
				typeField = value;
				RaisePropertyChanged("type");
			}
		}

		/// <remarks />
		[XmlText]
		public string Value
		{
			get { return valueField; }
			set
			{
				valueField = value;
				RaisePropertyChanged("Value");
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
