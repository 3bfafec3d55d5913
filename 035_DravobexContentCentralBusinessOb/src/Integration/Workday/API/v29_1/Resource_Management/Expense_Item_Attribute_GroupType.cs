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
    public class Expense_Item_Attribute_GroupType : INotifyPropertyChanged {
        private Expense_Item_Attribute_GroupObjectType expense_Item_Attribute_Group_ReferenceField;
        private Expense_Item_Attribute_Group_DataType expense_Item_Attribute_Group_DataField;

        [XmlElement(Order = 0)]
        public Expense_Item_Attribute_GroupObjectType Expense_Item_Attribute_Group_Reference {
            get => this.expense_Item_Attribute_Group_ReferenceField;
            set {
                this.expense_Item_Attribute_Group_ReferenceField = value;
                this.RaisePropertyChanged("Expense_Item_Attribute_Group_Reference");
            }
        }

        [XmlElement(Order = 1)]
        public Expense_Item_Attribute_Group_DataType Expense_Item_Attribute_Group_Data {
            get => this.expense_Item_Attribute_Group_DataField;
            set {
                this.expense_Item_Attribute_Group_DataField = value;
                this.RaisePropertyChanged("Expense_Item_Attribute_Group_Data");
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
