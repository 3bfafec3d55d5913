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
    public class Expense_Item_Attribute_GroupObjectType : INotifyPropertyChanged {
        private Expense_Item_Attribute_GroupObjectIDType[] idField;
        private string descriptorField;

        [XmlElement("ID", Order = 0)]
        public Expense_Item_Attribute_GroupObjectIDType[] ID {
            get => this.idField;
            set {
                this.idField = value;
                this.RaisePropertyChanged("ID");
            }
        }

        [XmlAttribute(Form = System.Xml.Schema.XmlSchemaForm.Qualified)]
        public string Descriptor {
            get => this.descriptorField;
            set {
                this.descriptorField = value;
                this.RaisePropertyChanged("Descriptor");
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
