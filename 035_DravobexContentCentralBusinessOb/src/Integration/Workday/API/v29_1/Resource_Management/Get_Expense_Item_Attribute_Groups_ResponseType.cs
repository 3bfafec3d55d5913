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
    public class Get_Expense_Item_Attribute_Groups_ResponseType : INotifyPropertyChanged {
        private Expense_Item_Attribute_GroupObjectType[] request_ReferencesField;
        private Expense_Item_Attribute_Group_Request_CriteriaType request_CriteriaField;
        private Response_FilterType response_FilterField;
        private Expense_Item_Attribute_Group_Response_GroupType response_GroupField;
        private Response_ResultsType response_ResultsField;
        private Expense_Item_Attribute_GroupType[] response_DataField;
        private string versionField;

        [XmlArray(Order = 0)]
        [XmlArrayItem("Expense_Item_Attribute_Group_Reference", IsNullable = false)]
        public Expense_Item_Attribute_GroupObjectType[] Request_References {
            get => this.request_ReferencesField;
            set {
                this.request_ReferencesField = value;
                this.RaisePropertyChanged("Request_References");
            }
        }

        [XmlElement(Order = 1)]
        public Expense_Item_Attribute_Group_Request_CriteriaType Request_Criteria {
            get => this.request_CriteriaField;
            set {
                this.request_CriteriaField = value;
                this.RaisePropertyChanged("Request_Criteria");
            }
        }

        [XmlElement(Order = 2)]
        public Response_FilterType Response_Filter {
            get => this.response_FilterField;
            set {
                this.response_FilterField = value;
                this.RaisePropertyChanged("Response_Filter");
            }
        }

        [XmlElement(Order = 3)]
        public Expense_Item_Attribute_Group_Response_GroupType Response_Group {
            get => this.response_GroupField;
            set {
                this.response_GroupField = value;
                this.RaisePropertyChanged("Response_Group");
            }
        }

        [XmlElement(Order = 4)]
        public Response_ResultsType Response_Results {
            get => this.response_ResultsField;
            set {
                this.response_ResultsField = value;
                this.RaisePropertyChanged("Response_Results");
            }
        }

        [XmlArray(Order = 5)]
        [XmlArrayItem("Expense_Item_Attribute_Group", IsNullable = false)]
        public Expense_Item_Attribute_GroupType[] Response_Data {
            get => this.response_DataField;
            set {
                this.response_DataField = value;
                this.RaisePropertyChanged("Response_Data");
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
