using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Xml.Serialization;

namespace Dravobex.ContentCentral.BusinessObjects.Integration.Workday.API.v29_1.Resource_Management {
    [GeneratedCode("svcutil", "4.6.1055.0")]
    [Serializable]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    [XmlType(Namespace = "urn:com.workday/bsvc")]
    public class Submit_Supplier_Invoice_Contract_RequestType : INotifyPropertyChanged {
        private Recurring_Supplier_InvoiceObjectType supplier_Invoice_Contract_ReferenceField;
        private Financials_Business_Process_ParametersType[] business_Process_ParametersField;
        private Recurring_Supplier_Invoice_DataType supplier_Invoice_Contract_DataField;
        private bool add_OnlyField;
        private bool add_OnlyFieldSpecified;
        private string versionField;

        [XmlElement(Order = 0)]
        public Recurring_Supplier_InvoiceObjectType Supplier_Invoice_Contract_Reference {
            get => this.supplier_Invoice_Contract_ReferenceField;
            set {
                this.supplier_Invoice_Contract_ReferenceField = value;
                this.RaisePropertyChanged("Supplier_Invoice_Contract_Reference");
            }
        }

        [XmlElement("Business_Process_Parameters", Order = 1)]
        public Financials_Business_Process_ParametersType[] Business_Process_Parameters {
            get => this.business_Process_ParametersField;
            set {
                this.business_Process_ParametersField = value;
                this.RaisePropertyChanged("Business_Process_Parameters");
            }
        }

        [XmlElement(Order = 2)]
        public Recurring_Supplier_Invoice_DataType Supplier_Invoice_Contract_Data {
            get => this.supplier_Invoice_Contract_DataField;
            set {
                this.supplier_Invoice_Contract_DataField = value;
                this.RaisePropertyChanged("Supplier_Invoice_Contract_Data");
            }
        }

        [XmlAttribute(Form = System.Xml.Schema.XmlSchemaForm.Qualified)]
        public bool Add_Only {
            get => this.add_OnlyField;
            set {
                this.add_OnlyField = value;
                this.RaisePropertyChanged("Add_Only");
            }
        }

        [XmlIgnore]
        public bool Add_OnlySpecified {
            get => this.add_OnlyFieldSpecified;
            set {
                this.add_OnlyFieldSpecified = value;
                this.RaisePropertyChanged("Add_OnlySpecified");
            }
        }

        [XmlAttribute(Form = System.Xml.Schema.XmlSchemaForm.Qualified)]
        public string version {
            get => this.versionField;
            set {
                this.versionField = value;
                this.RaisePropertyChanged("version");
            }
        }
        public event PropertyChangedEventHandler PropertyChanged;
        protected void RaisePropertyChanged(string propertyName) {
            PropertyChangedEventHandler propertyChangedEventHandler = this.PropertyChanged;
            if (propertyChangedEventHandler == null) {
              return;
            }
            propertyChangedEventHandler((object) this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
