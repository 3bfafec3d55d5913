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
    public class Withholding_Tax_Code_Application_DataType : INotifyPropertyChanged {
        private Tax_CodeObjectType withholding_Tax_Code_ReferenceField;
        private decimal withholding_Taxable_AmountField;
        private Tax_Rate_Application_DataType[] withholding_Tax_Rate_DataField;

        [XmlElement(Order = 0)]
        public Tax_CodeObjectType Withholding_Tax_Code_Reference {
            get => this.withholding_Tax_Code_ReferenceField;
            set {
                this.withholding_Tax_Code_ReferenceField = value;
                this.RaisePropertyChanged("Withholding_Tax_Code_Reference");
            }
        }

        [XmlElement(Order = 1)]
        public decimal Withholding_Taxable_Amount {
            get => this.withholding_Taxable_AmountField;
            set {
                this.withholding_Taxable_AmountField = value;
                this.RaisePropertyChanged("Withholding_Taxable_Amount");
            }
        }

        [XmlElement("Withholding_Tax_Rate_Data", Order = 2)]
        public Tax_Rate_Application_DataType[] Withholding_Tax_Rate_Data {
            get => this.withholding_Tax_Rate_DataField;
            set {
                this.withholding_Tax_Rate_DataField = value;
                this.RaisePropertyChanged("Withholding_Tax_Rate_Data");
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
