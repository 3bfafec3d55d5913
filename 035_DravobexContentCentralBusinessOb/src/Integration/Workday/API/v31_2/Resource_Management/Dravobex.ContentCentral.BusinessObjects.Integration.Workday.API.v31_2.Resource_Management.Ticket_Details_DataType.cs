using System.Xml.Serialization;

namespace Dravobex.ContentCentral.BusinessObjects.Integration.Workday.API.v31_2.Resource_Management
{
    [System.CodeDom.Compiler.GeneratedCodeAttribute("svcutil", "4.6.1055.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace = "urn:com.workday/bsvc")]
    public class Ticket_Details_DataType : object, System.ComponentModel.INotifyPropertyChanged
    {

        private string ticket_Details_IdField;

        private string commodity_CodeField;

        private string computer_Reservation_SystemField;

        private string customer_CodeField;

        private decimal departure_Tax_AmountField;

        private bool departure_Tax_AmountFieldSpecified;

        private bool domestic_IndicatorField;

        private bool domestic_IndicatorFieldSpecified;

        private decimal exchange_Fee_AmountField;

        private bool exchange_Fee_AmountFieldSpecified;

        private bool exchange_Ticket_IndicatorField;

        private bool exchange_Ticket_IndicatorFieldSpecified;

        private decimal exchange_Ticket_AmountField;

        private bool exchange_Ticket_AmountFieldSpecified;

        private string exchange_Ticket_NumberField;

        private string exchange_Ticket_Number_2Field;

        private string fare_Block_OneField;

        private string fare_Block_TwoField;

        private string fare_Block_ThreeField;

        private string fare_Block_FourField;

        private string fare_Calculation_Mode_IndicatorField;

        private string final_Destination_CityField;

        private string iATA_Client_CodeField;

        private System.DateTime issue_DateField;

        private bool issue_DateFieldSpecified;

        private string issuing_CarrierField;

        private decimal number_of_LegsField;

        private bool number_of_LegsFieldSpecified;

        private string original_Issue_Ticket_NumberField;

        private string passenger_NameField;

        private string pNR_Record_LocatorField;

        private bool refund_IndicatorField;

        private bool refund_IndicatorFieldSpecified;

        private string refund_NumberField;

        private bool restricted_Ticket_IndicatorField;

        private bool restricted_Ticket_IndicatorFieldSpecified;

        private bool tax_Exempt_IndicatorField;

        private bool tax_Exempt_IndicatorFieldSpecified;

        private string ticket_NumberField;

        private string ticket_TypeField;

        private string ticket_Routing_TypeField;

        private string tMC_Client_Account_NumberField;

        private bool tMC_Is_MerchantField;

        private bool tMC_Is_MerchantFieldSpecified;

        private decimal total_FareField;

        private bool total_FareFieldSpecified;

        private decimal total_FeesField;

        private bool total_FeesFieldSpecified;

        private decimal total_Tax_AmountField;

        private bool total_Tax_AmountFieldSpecified;

        private string travel_Agency_CodeField;

        private string travel_Agency_Invoice_NumberField;

        private string travel_Agency_NameField;

        private string travel_Agency_Product_CodeField;

        private string travel_Authorization_CodeField;

        private Trip_Leg_Details_DataType[] trip_Leg_Details_DataField;

        [System.Xml.Serialization.XmlElementAttribute(Order = 0)]
        public string Ticket_Details_Id
        {
            get
            {
                return this.ticket_Details_IdField;
            }
            set
            {
                this.ticket_Details_IdField = value;
                this.RaisePropertyChanged("Ticket_Details_Id");
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(Order = 1)]
        public string Commodity_Code
        {
            get
            {
                return this.commodity_CodeField;
            }
            set
            {
                this.commodity_CodeField = value;
                this.RaisePropertyChanged("Commodity_Code");
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(Order = 2)]
        public string Computer_Reservation_System
        {
            get
            {
                return this.computer_Reservation_SystemField;
            }
            set
            {
                this.computer_Reservation_SystemField = value;
                this.RaisePropertyChanged("Computer_Reservation_System");
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(Order = 3)]
        public string Customer_Code
        {
            get
            {
                return this.customer_CodeField;
            }
            set
            {
                this.customer_CodeField = value;
                this.RaisePropertyChanged("Customer_Code");
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(Order = 4)]
        public decimal Departure_Tax_Amount
        {
            get
            {
                return this.departure_Tax_AmountField;
            }
            set
            {
                this.departure_Tax_AmountField = value;
                this.RaisePropertyChanged("Departure_Tax_Amount");
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool Departure_Tax_AmountSpecified
        {
            get
            {
                return this.departure_Tax_AmountFieldSpecified;
            }
            set
            {
                this.departure_Tax_AmountFieldSpecified = value;
                this.RaisePropertyChanged("Departure_Tax_AmountSpecified");
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(Order = 5)]
        public bool Domestic_Indicator
        {
            get
            {
                return this.domestic_IndicatorField;
            }
            set
            {
                this.domestic_IndicatorField = value;
                this.RaisePropertyChanged("Domestic_Indicator");
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool Domestic_IndicatorSpecified
        {
            get
            {
                return this.domestic_IndicatorFieldSpecified;
            }
            set
            {
                this.domestic_IndicatorFieldSpecified = value;
                this.RaisePropertyChanged("Domestic_IndicatorSpecified");
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(Order = 6)]
        public decimal Exchange_Fee_Amount
        {
            get
            {
                return this.exchange_Fee_AmountField;
            }
            set
            {
                this.exchange_Fee_AmountField = value;
                this.RaisePropertyChanged("Exchange_Fee_Amount");
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool Exchange_Fee_AmountSpecified
        {
            get
            {
                return this.exchange_Fee_AmountFieldSpecified;
            }
            set
            {
                this.exchange_Fee_AmountFieldSpecified = value;
                this.RaisePropertyChanged("Exchange_Fee_AmountSpecified");
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(Order = 7)]
        public bool Exchange_Ticket_Indicator
        {
            get
            {
                return this.exchange_Ticket_IndicatorField;
            }
            set
            {
                this.exchange_Ticket_IndicatorField = value;
                this.RaisePropertyChanged("Exchange_Ticket_Indicator");
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool Exchange_Ticket_IndicatorSpecified
        {
            get
            {
                return this.exchange_Ticket_IndicatorFieldSpecified;
            }
            set
            {
                this.exchange_Ticket_IndicatorFieldSpecified = value;
                this.RaisePropertyChanged("Exchange_Ticket_IndicatorSpecified");
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(Order = 8)]
        public decimal Exchange_Ticket_Amount
        {
            get
            {
                return this.exchange_Ticket_AmountField;
            }
            set
            {
                this.exchange_Ticket_AmountField = value;
                this.RaisePropertyChanged("Exchange_Ticket_Amount");
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool Exchange_Ticket_AmountSpecified
        {
            get
            {
                return this.exchange_Ticket_AmountFieldSpecified;
            }
            set
            {
                this.exchange_Ticket_AmountFieldSpecified = value;
                this.RaisePropertyChanged("Exchange_Ticket_AmountSpecified");
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(Order = 9)]
        public string Exchange_Ticket_Number
        {
            get
            {
                return this.exchange_Ticket_NumberField;
            }
            set
            {
                this.exchange_Ticket_NumberField = value;
                this.RaisePropertyChanged("Exchange_Ticket_Number");
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(Order = 10)]
        public string Exchange_Ticket_Number_2
        {
            get
            {
                return this.exchange_Ticket_Number_2Field;
            }
            set
            {
                this.exchange_Ticket_Number_2Field = value;
                this.RaisePropertyChanged("Exchange_Ticket_Number_2");
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(Order = 11)]
        public string Fare_Block_One
        {
            get
            {
                return this.fare_Block_OneField;
            }
            set
            {
                this.fare_Block_OneField = value;
                this.RaisePropertyChanged("Fare_Block_One");
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(Order = 12)]
        public string Fare_Block_Two
        {
            get
            {
                return this.fare_Block_TwoField;
            }
            set
            {
                this.fare_Block_TwoField = value;
                this.RaisePropertyChanged("Fare_Block_Two");
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(Order = 13)]
        public string Fare_Block_Three
        {
            get
            {
                return this.fare_Block_ThreeField;
            }
            set
            {
                this.fare_Block_ThreeField = value;
                this.RaisePropertyChanged("Fare_Block_Three");
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(Order = 14)]
        public string Fare_Block_Four
        {
            get
            {
                return this.fare_Block_FourField;
            }
            set
            {
                this.fare_Block_FourField = value;
                this.RaisePropertyChanged("Fare_Block_Four");
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(Order = 15)]
        public string Fare_Calculation_Mode_Indicator
        {
            get
            {
                return this.fare_Calculation_Mode_IndicatorField;
            }
            set
            {
                this.fare_Calculation_Mode_IndicatorField = value;
                this.RaisePropertyChanged("Fare_Calculation_Mode_Indicator");
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(Order = 16)]
        public string Final_Destination_City
        {
            get
            {
                return this.final_Destination_CityField;
            }
            set
            {
                this.final_Destination_CityField = value;
                this.RaisePropertyChanged("Final_Destination_City");
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(Order = 17)]
        public string IATA_Client_Code
        {
            get
            {
                return this.iATA_Client_CodeField;
            }
            set
            {
                this.iATA_Client_CodeField = value;
                this.RaisePropertyChanged("IATA_Client_Code");
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(DataType = "date", Order = 18)]
        public System.DateTime Issue_Date
        {
            get
            {
                return this.issue_DateField;
            }
            set
            {
                this.issue_DateField = value;
                this.RaisePropertyChanged("Issue_Date");
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool Issue_DateSpecified
        {
            get
            {
                return this.issue_DateFieldSpecified;
            }
            set
            {
                this.issue_DateFieldSpecified = value;
                this.RaisePropertyChanged("Issue_DateSpecified");
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(Order = 19)]
        public string Issuing_Carrier
        {
            get
            {
                return this.issuing_CarrierField;
            }
            set
            {
                this.issuing_CarrierField = value;
                this.RaisePropertyChanged("Issuing_Carrier");
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(Order = 20)]
        public decimal Number_of_Legs
        {
            get
            {
                return this.number_of_LegsField;
            }
            set
            {
                this.number_of_LegsField = value;
                this.RaisePropertyChanged("Number_of_Legs");
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool Number_of_LegsSpecified
        {
            get
            {
                return this.number_of_LegsFieldSpecified;
            }
            set
            {
                this.number_of_LegsFieldSpecified = value;
                this.RaisePropertyChanged("Number_of_LegsSpecified");
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(Order = 21)]
        public string Original_Issue_Ticket_Number
        {
            get
            {
                return this.original_Issue_Ticket_NumberField;
            }
            set
            {
                this.original_Issue_Ticket_NumberField = value;
                this.RaisePropertyChanged("Original_Issue_Ticket_Number");
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(Order = 22)]
        public string Passenger_Name
        {
            get
            {
                return this.passenger_NameField;
            }
            set
            {
                this.passenger_NameField = value;
                this.RaisePropertyChanged("Passenger_Name");
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(Order = 23)]
        public string PNR_Record_Locator
        {
            get
            {
                return this.pNR_Record_LocatorField;
            }
            set
            {
                this.pNR_Record_LocatorField = value;
                this.RaisePropertyChanged("PNR_Record_Locator");
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(Order = 24)]
        public bool Refund_Indicator
        {
            get
            {
                return this.refund_IndicatorField;
            }
            set
            {
                this.refund_IndicatorField = value;
                this.RaisePropertyChanged("Refund_Indicator");
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool Refund_IndicatorSpecified
        {
            get
            {
                return this.refund_IndicatorFieldSpecified;
            }
            set
            {
                this.refund_IndicatorFieldSpecified = value;
                this.RaisePropertyChanged("Refund_IndicatorSpecified");
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(Order = 25)]
        public string Refund_Number
        {
            get
            {
                return this.refund_NumberField;
            }
            set
            {
                this.refund_NumberField = value;
                this.RaisePropertyChanged("Refund_Number");
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(Order = 26)]
        public bool Restricted_Ticket_Indicator
        {
            get
            {
                return this.restricted_Ticket_IndicatorField;
            }
            set
            {
                this.restricted_Ticket_IndicatorField = value;
                this.RaisePropertyChanged("Restricted_Ticket_Indicator");
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool Restricted_Ticket_IndicatorSpecified
        {
            get
            {
                return this.restricted_Ticket_IndicatorFieldSpecified;
            }
            set
            {
                this.restricted_Ticket_IndicatorFieldSpecified = value;
                this.RaisePropertyChanged("Restricted_Ticket_IndicatorSpecified");
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(Order = 27)]
        public bool Tax_Exempt_Indicator
        {
            get
            {
                return this.tax_Exempt_IndicatorField;
            }
            set
            {
                this.tax_Exempt_IndicatorField = value;
                this.RaisePropertyChanged("Tax_Exempt_Indicator");
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool Tax_Exempt_IndicatorSpecified
        {
            get
            {
                return this.tax_Exempt_IndicatorFieldSpecified;
            }
            set
            {
                this.tax_Exempt_IndicatorFieldSpecified = value;
                this.RaisePropertyChanged("Tax_Exempt_IndicatorSpecified");
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(Order = 28)]
        public string Ticket_Number
        {
            get
            {
                return this.ticket_NumberField;
            }
            set
            {
                this.ticket_NumberField = value;
                this.RaisePropertyChanged("Ticket_Number");
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(Order = 29)]
        public string Ticket_Type
        {
            get
            {
                return this.ticket_TypeField;
            }
            set
            {
                this.ticket_TypeField = value;
                this.RaisePropertyChanged("Ticket_Type");
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(Order = 30)]
        public string Ticket_Routing_Type
        {
            get
            {
                return this.ticket_Routing_TypeField;
            }
            set
            {
                this.ticket_Routing_TypeField = value;
                this.RaisePropertyChanged("Ticket_Routing_Type");
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(Order = 31)]
        public string TMC_Client_Account_Number
        {
            get
            {
                return this.tMC_Client_Account_NumberField;
            }
            set
            {
                this.tMC_Client_Account_NumberField = value;
                this.RaisePropertyChanged("TMC_Client_Account_Number");
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(Order = 32)]
        public bool TMC_Is_Merchant
        {
            get
            {
                return this.tMC_Is_MerchantField;
            }
            set
            {
                this.tMC_Is_MerchantField = value;
                this.RaisePropertyChanged("TMC_Is_Merchant");
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool TMC_Is_MerchantSpecified
        {
            get
            {
                return this.tMC_Is_MerchantFieldSpecified;
            }
            set
            {
                this.tMC_Is_MerchantFieldSpecified = value;
                this.RaisePropertyChanged("TMC_Is_MerchantSpecified");
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(Order = 33)]
        public decimal Total_Fare
        {
            get
            {
                return this.total_FareField;
            }
            set
            {
                this.total_FareField = value;
                this.RaisePropertyChanged("Total_Fare");
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool Total_FareSpecified
        {
            get
            {
                return this.total_FareFieldSpecified;
            }
            set
            {
                this.total_FareFieldSpecified = value;
                this.RaisePropertyChanged("Total_FareSpecified");
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(Order = 34)]
        public decimal Total_Fees
        {
            get
            {
                return this.total_FeesField;
            }
            set
            {
                this.total_FeesField = value;
                this.RaisePropertyChanged("Total_Fees");
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool Total_FeesSpecified
        {
            get
            {
                return this.total_FeesFieldSpecified;
            }
            set
            {
                this.total_FeesFieldSpecified = value;
                this.RaisePropertyChanged("Total_FeesSpecified");
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(Order = 35)]
        public decimal Total_Tax_Amount
        {
            get
            {
                return this.total_Tax_AmountField;
            }
            set
            {
                this.total_Tax_AmountField = value;
                this.RaisePropertyChanged("Total_Tax_Amount");
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool Total_Tax_AmountSpecified
        {
            get
            {
                return this.total_Tax_AmountFieldSpecified;
            }
            set
            {
                this.total_Tax_AmountFieldSpecified = value;
                this.RaisePropertyChanged("Total_Tax_AmountSpecified");
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(Order = 36)]
        public string Travel_Agency_Code
        {
            get
            {
                return this.travel_Agency_CodeField;
            }
            set
            {
                this.travel_Agency_CodeField = value;
                this.RaisePropertyChanged("Travel_Agency_Code");
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(Order = 37)]
        public string Travel_Agency_Invoice_Number
        {
            get
            {
                return this.travel_Agency_Invoice_NumberField;
            }
            set
            {
                this.travel_Agency_Invoice_NumberField = value;
                this.RaisePropertyChanged("Travel_Agency_Invoice_Number");
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(Order = 38)]
        public string Travel_Agency_Name
        {
            get
            {
                return this.travel_Agency_NameField;
            }
            set
            {
                this.travel_Agency_NameField = value;
                this.RaisePropertyChanged("Travel_Agency_Name");
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(Order = 39)]
        public string Travel_Agency_Product_Code
        {
            get
            {
                return this.travel_Agency_Product_CodeField;
            }
            set
            {
                this.travel_Agency_Product_CodeField = value;
                this.RaisePropertyChanged("Travel_Agency_Product_Code");
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(Order = 40)]
        public string Travel_Authorization_Code
        {
            get
            {
                return this.travel_Authorization_CodeField;
            }
            set
            {
                this.travel_Authorization_CodeField = value;
                this.RaisePropertyChanged("Travel_Authorization_Code");
            }
        }

        [System.Xml.Serialization.XmlElementAttribute("Trip_Leg_Details_Data", Order = 41)]
        public Trip_Leg_Details_DataType[] Trip_Leg_Details_Data
        {
            get
            {
                return this.trip_Leg_Details_DataField;
            }
            set
            {
                this.trip_Leg_Details_DataField = value;
                this.RaisePropertyChanged("Trip_Leg_Details_Data");
            }
        }
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        protected void RaisePropertyChanged(string propertyName)
        {
            System.ComponentModel.PropertyChangedEventHandler propertyChanged = this.PropertyChanged;
            if ((propertyChanged != null))
            {
                propertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
