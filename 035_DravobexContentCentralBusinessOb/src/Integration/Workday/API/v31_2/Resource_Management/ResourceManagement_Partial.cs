using System;
using System.ComponentModel;
using System.Xml.Schema;
using System.Xml.Serialization;

namespace Dravobex.ContentCentral.BusinessObjects.Integration.Workday.API.v31_2.Resource_Management {

	[Serializable]
	[System.CodeDom.Compiler.GeneratedCode("svcutil", "4.6.1055.0")]
	[System.Diagnostics.DebuggerStepThrough]
	[DesignerCategory("code")]
	[XmlType(Namespace = "urn:com.workday/bsvc")]
	public class Purchase_Item_DataType : INotifyPropertyChanged {
		private string purchase_Item_IDField;
		private string item_NameField;
		private Spend_CategoryObjectType resource_Category_ReferenceField;
		private string item_DescriptionField;
		private string item_IdentifierField;
		private Item_TagObjectType[] item_Tag_ReferenceField;
		private string packaging_StringField;
		private Unit_of_MeasureObjectType unit_of_Measure_ReferenceField;
		private decimal conversion_FactorField;
		private bool conversion_FactorFieldSpecified;
		private decimal item_Unit_PriceField;
		private bool item_Unit_PriceFieldSpecified;
		private CurrencyObjectType currency_ReferenceField;
		private Tax_ApplicabilityObjectType tax_Applicability_ReferenceField;
		private Accounting_TreatmentObjectType accounting_Treatment_ReferenceField;
		private bool default_as_Service_RequestField;
		private bool default_as_Service_RequestFieldSpecified;
		private Purchase_Item_GroupObjectType[] purchase_Item_Group_ReferenceField;
		private Related_Worktag_Widget_DataType related_Worktags_DataField;
		private Unit_of_Measure_SetObjectType unit_of_Measure_Set_ReferenceField;
		private bool item_Units_of_MeasureField;
		private bool item_Units_of_MeasureFieldSpecified;
		private Unit_of_MeasureObjectType base_Unit_of_Measure_ReferenceField;
		private bool base_UOM_Allows_DecimalsField;
		private bool base_UOM_Allows_DecimalsFieldSpecified;
		private Unit_of_MeasureObjectType default_Stocking_Unit_of_Measure_ReferenceField;
		private Unit_of_MeasureObjectType default_Issue_Unit_of_Measure_ReferenceField;
		private bool lot_ControlField;
		private bool lot_ControlFieldSpecified;
		private Serial_Control_MethodObjectType serial_Control_Method_ReferenceField;
		private bool is_Manufacturer_RequiredField;
		private bool is_Manufacturer_RequiredFieldSpecified;
		private bool use_Item_Manufacturers_OnlyField;
		private bool use_Item_Manufacturers_OnlyFieldSpecified;
		private bool is_Expiration_Date_RequiredField;
		private bool is_Expiration_Date_RequiredFieldSpecified;
		private decimal inbound_Alert_Period_in_DaysField;
		private bool inbound_Alert_Period_in_DaysFieldSpecified;
		private decimal outbound_Alert_Period_in_DaysField;
		private bool outbound_Alert_Period_in_DaysFieldSpecified;
		private Requisition_SourceObjectType requisition_Fulfillment_Source_ReferenceField;
		private Alternate_Item_Identifiers_DataType[] alternate_Item_Identifiers_DataField;
		private Priority_Ranked_Supplier_Item_DataType[] supplier_Catalog_Item_DataField;
		private Purchase_Item_Unit_of_Measure_DataType[] purchase_Item_Unit_of_Measure_DataField;
		private Item_Inventory_Attributes_DataType[] item_Inventory_Attributes_DataField;
		private Item_Substitute_DataType[] item_Substitute_DataField;
		private Primary_Image_DataType primary_Image_DataField;
		private Additional_Image_DataType[] additional_Image_DataField;
		private Sales_ItemObjectType maps_To_Sales_Item_ReferenceField;
		private bool inactiveField;
		private bool inactiveFieldSpecified;

		[XmlElement(Order = 0)]
		public string Purchase_Item_ID {
			get { return purchase_Item_IDField; }
			set {
				purchase_Item_IDField = value;
				RaisePropertyChanged("Purchase_Item_ID");
			}
		}

		[XmlElement(Order = 1)]
		public string Item_Name {
			get { return item_NameField; }
			set {
				item_NameField = value;
				RaisePropertyChanged("Item_Name");
			}
		}

		[XmlElement(Order = 2)]
		public Spend_CategoryObjectType Resource_Category_Reference {
			get { return resource_Category_ReferenceField; }
			set {
				resource_Category_ReferenceField = value;
				RaisePropertyChanged("Resource_Category_Reference");
			}
		}

		[XmlElement(Order = 3)]
		public string Item_Description {
			get { return item_DescriptionField; }
			set {
				item_DescriptionField = value;
				RaisePropertyChanged("Item_Description");
			}
		}

		[XmlElement(Order = 4)]
		public string Item_Identifier {
			get { return item_IdentifierField; }
			set {
				item_IdentifierField = value;
				RaisePropertyChanged("Item_Identifier");
			}
		}

		[XmlElement("Item_Tag_Reference", Order = 5)]
		public Item_TagObjectType[] Item_Tag_Reference {
			get { return item_Tag_ReferenceField; }
			set {
				item_Tag_ReferenceField = value;
				RaisePropertyChanged("Item_Tag_Reference");
			}
		}

		[XmlElement(Order = 6)]
		public string Packaging_String {
			get { return packaging_StringField; }
			set {
				packaging_StringField = value;
				RaisePropertyChanged("Packaging_String");
			}
		}

		[XmlElement(Order = 7)]
		public Unit_of_MeasureObjectType Unit_of_Measure_Reference {
			get { return unit_of_Measure_ReferenceField; }
			set {
				unit_of_Measure_ReferenceField = value;
				RaisePropertyChanged("Unit_of_Measure_Reference");
			}
		}

		[XmlElement(Order = 8)]
		public decimal Conversion_Factor {
			get { return conversion_FactorField; }
			set {
				conversion_FactorField = value;
				RaisePropertyChanged("Conversion_Factor");
			}
		}

		[XmlIgnore]
		public bool Conversion_FactorSpecified {
			get { return conversion_FactorFieldSpecified; }
			set {
				conversion_FactorFieldSpecified = value;
				RaisePropertyChanged("Conversion_FactorSpecified");
			}
		}

		[XmlElement(Order = 9)]
		public decimal Item_Unit_Price {
			get { return item_Unit_PriceField; }
			set {
				item_Unit_PriceField = value;
				RaisePropertyChanged("Item_Unit_Price");
			}
		}

		[XmlIgnore]
		public bool Item_Unit_PriceSpecified {
			get { return item_Unit_PriceFieldSpecified; }
			set {
				item_Unit_PriceFieldSpecified = value;
				RaisePropertyChanged("Item_Unit_PriceSpecified");
			}
		}

		[XmlElement(Order = 10)]
		public CurrencyObjectType Currency_Reference {
			get { return currency_ReferenceField; }
			set {
				currency_ReferenceField = value;
				RaisePropertyChanged("Currency_Reference");
			}
		}

		[XmlElement(Order = 11)]
		public Tax_ApplicabilityObjectType Tax_Applicability_Reference {
			get { return tax_Applicability_ReferenceField; }
			set {
				tax_Applicability_ReferenceField = value;
				RaisePropertyChanged("Tax_Applicability_Reference");
			}
		}

		[XmlElement(Order = 12)]
		public Accounting_TreatmentObjectType Accounting_Treatment_Reference {
			get { return accounting_Treatment_ReferenceField; }
			set {
				accounting_Treatment_ReferenceField = value;
				RaisePropertyChanged("Accounting_Treatment_Reference");
			}
		}

		[XmlElement(Order = 13)]
		public bool Default_as_Service_Request {
			get { return default_as_Service_RequestField; }
			set {
				default_as_Service_RequestField = value;
				RaisePropertyChanged("Default_as_Service_Request");
			}
		}

		[XmlIgnore]
		public bool Default_as_Service_RequestSpecified {
			get { return default_as_Service_RequestFieldSpecified; }
			set {
				default_as_Service_RequestFieldSpecified = value;
				RaisePropertyChanged("Default_as_Service_RequestSpecified");
			}
		}

		[XmlElement("Purchase_Item_Group_Reference", Order = 14)]
		public Purchase_Item_GroupObjectType[] Purchase_Item_Group_Reference {
			get { return purchase_Item_Group_ReferenceField; }
			set {
				purchase_Item_Group_ReferenceField = value;
				RaisePropertyChanged("Purchase_Item_Group_Reference");
			}
		}

		[XmlElement(Order = 15)]
		public Related_Worktag_Widget_DataType Related_Worktags_Data {
			get { return related_Worktags_DataField; }
			set {
				related_Worktags_DataField = value;
				RaisePropertyChanged("Related_Worktags_Data");
			}
		}

		[XmlElement(Order = 16)]
		public Unit_of_Measure_SetObjectType Unit_of_Measure_Set_Reference {
			get { return unit_of_Measure_Set_ReferenceField; }
			set {
				unit_of_Measure_Set_ReferenceField = value;
				RaisePropertyChanged("Unit_of_Measure_Set_Reference");
			}
		}

		[XmlElement(Order = 17)]
		public bool Item_Units_of_Measure {
			get { return item_Units_of_MeasureField; }
			set {
				item_Units_of_MeasureField = value;
				RaisePropertyChanged("Item_Units_of_Measure");
			}
		}

		[XmlIgnore]
		public bool Item_Units_of_MeasureSpecified {
			get { return item_Units_of_MeasureFieldSpecified; }
			set {
				item_Units_of_MeasureFieldSpecified = value;
				RaisePropertyChanged("Item_Units_of_MeasureSpecified");
			}
		}

		[XmlElement(Order = 18)]
		public Unit_of_MeasureObjectType Base_Unit_of_Measure_Reference {
			get { return base_Unit_of_Measure_ReferenceField; }
			set {
				base_Unit_of_Measure_ReferenceField = value;
				RaisePropertyChanged("Base_Unit_of_Measure_Reference");
			}
		}

		[XmlElement(Order = 19)]
		public bool Base_UOM_Allows_Decimals {
			get { return base_UOM_Allows_DecimalsField; }
			set {
				base_UOM_Allows_DecimalsField = value;
				RaisePropertyChanged("Base_UOM_Allows_Decimals");
			}
		}

		[XmlIgnore]
		public bool Base_UOM_Allows_DecimalsSpecified {
			get { return base_UOM_Allows_DecimalsFieldSpecified; }
			set {
				base_UOM_Allows_DecimalsFieldSpecified = value;
				RaisePropertyChanged("Base_UOM_Allows_DecimalsSpecified");
			}
		}

		[XmlElement(Order = 20)]
		public Unit_of_MeasureObjectType Default_Stocking_Unit_of_Measure_Reference {
			get { return default_Stocking_Unit_of_Measure_ReferenceField; }
			set {
				default_Stocking_Unit_of_Measure_ReferenceField = value;
				RaisePropertyChanged("Default_Stocking_Unit_of_Measure_Reference");
			}
		}

		[XmlElement(Order = 21)]
		public Unit_of_MeasureObjectType Default_Issue_Unit_of_Measure_Reference {
			get { return default_Issue_Unit_of_Measure_ReferenceField; }
			set {
				default_Issue_Unit_of_Measure_ReferenceField = value;
				RaisePropertyChanged("Default_Issue_Unit_of_Measure_Reference");
			}
		}

		[XmlElement(Order = 22)]
		public bool Lot_Control {
			get { return lot_ControlField; }
			set {
				lot_ControlField = value;
				RaisePropertyChanged("Lot_Control");
			}
		}

		[XmlIgnore]
		public bool Lot_ControlSpecified {
			get { return lot_ControlFieldSpecified; }
			set {
				lot_ControlFieldSpecified = value;
				RaisePropertyChanged("Lot_ControlSpecified");
			}
		}

		[XmlElement(Order = 23)]
		public Serial_Control_MethodObjectType Serial_Control_Method_Reference {
			get { return serial_Control_Method_ReferenceField; }
			set {
				serial_Control_Method_ReferenceField = value;
				RaisePropertyChanged("Serial_Control_Method_Reference");
			}
		}

		[XmlElement(Order = 24)]
		public bool Is_Manufacturer_Required {
			get { return is_Manufacturer_RequiredField; }
			set {
				is_Manufacturer_RequiredField = value;
				RaisePropertyChanged("Is_Manufacturer_Required");
			}
		}

		[XmlIgnore]
		public bool Is_Manufacturer_RequiredSpecified {
			get { return is_Manufacturer_RequiredFieldSpecified; }
			set {
				is_Manufacturer_RequiredFieldSpecified = value;
				RaisePropertyChanged("Is_Manufacturer_RequiredSpecified");
			}
		}

		[XmlElement(Order = 25)]
		public bool Use_Item_Manufacturers_Only {
			get { return use_Item_Manufacturers_OnlyField; }
			set {
				use_Item_Manufacturers_OnlyField = value;
				RaisePropertyChanged("Use_Item_Manufacturers_Only");
			}
		}

		[XmlIgnore]
		public bool Use_Item_Manufacturers_OnlySpecified {
			get { return use_Item_Manufacturers_OnlyFieldSpecified; }
			set {
				use_Item_Manufacturers_OnlyFieldSpecified = value;
				RaisePropertyChanged("Use_Item_Manufacturers_OnlySpecified");
			}
		}

		[XmlElement(Order = 26)]
		public bool Is_Expiration_Date_Required {
			get { return is_Expiration_Date_RequiredField; }
			set {
				is_Expiration_Date_RequiredField = value;
				RaisePropertyChanged("Is_Expiration_Date_Required");
			}
		}

		[XmlIgnore]
		public bool Is_Expiration_Date_RequiredSpecified {
			get { return is_Expiration_Date_RequiredFieldSpecified; }
			set {
				is_Expiration_Date_RequiredFieldSpecified = value;
				RaisePropertyChanged("Is_Expiration_Date_RequiredSpecified");
			}
		}

		[XmlElement(Order = 27)]
		public decimal Inbound_Alert_Period_in_Days {
			get { return inbound_Alert_Period_in_DaysField; }
			set {
				inbound_Alert_Period_in_DaysField = value;
				RaisePropertyChanged("Inbound_Alert_Period_in_Days");
			}
		}

		[XmlIgnore]
		public bool Inbound_Alert_Period_in_DaysSpecified {
			get { return inbound_Alert_Period_in_DaysFieldSpecified; }
			set {
				inbound_Alert_Period_in_DaysFieldSpecified = value;
				RaisePropertyChanged("Inbound_Alert_Period_in_DaysSpecified");
			}
		}

		[XmlElement(Order = 28)]
		public decimal Outbound_Alert_Period_in_Days {
			get { return outbound_Alert_Period_in_DaysField; }
			set {
				outbound_Alert_Period_in_DaysField = value;
				RaisePropertyChanged("Outbound_Alert_Period_in_Days");
			}
		}

		[XmlIgnore]
		public bool Outbound_Alert_Period_in_DaysSpecified {
			get { return outbound_Alert_Period_in_DaysFieldSpecified; }
			set {
				outbound_Alert_Period_in_DaysFieldSpecified = value;
				RaisePropertyChanged("Outbound_Alert_Period_in_DaysSpecified");
			}
		}

		[XmlElement(Order = 29)]
		public Requisition_SourceObjectType Requisition_Fulfillment_Source_Reference {
			get { return requisition_Fulfillment_Source_ReferenceField; }
			set {
				requisition_Fulfillment_Source_ReferenceField = value;
				RaisePropertyChanged("Requisition_Fulfillment_Source_Reference");
			}
		}

		[XmlElement("Alternate_Item_Identifiers_Data", Order = 30)]
		public Alternate_Item_Identifiers_DataType[] Alternate_Item_Identifiers_Data {
			get { return alternate_Item_Identifiers_DataField; }
			set {
				alternate_Item_Identifiers_DataField = value;
				RaisePropertyChanged("Alternate_Item_Identifiers_Data");
			}
		}

		[XmlElement("Supplier_Catalog_Item_Data", Order = 31)]
		public Priority_Ranked_Supplier_Item_DataType[] Supplier_Catalog_Item_Data {
			get { return supplier_Catalog_Item_DataField; }
			set {
				supplier_Catalog_Item_DataField = value;
				RaisePropertyChanged("Supplier_Catalog_Item_Data");
			}
		}

		[XmlElement("Purchase_Item_Unit_of_Measure_Data", Order = 32)]
		public Purchase_Item_Unit_of_Measure_DataType[] Purchase_Item_Unit_of_Measure_Data {
			get { return purchase_Item_Unit_of_Measure_DataField; }
			set {
				purchase_Item_Unit_of_Measure_DataField = value;
				RaisePropertyChanged("Purchase_Item_Unit_of_Measure_Data");
			}
		}

		[XmlElement("Item_Inventory_Attributes_Data", Order = 33)]
		public Item_Inventory_Attributes_DataType[] Item_Inventory_Attributes_Data {
			get { return item_Inventory_Attributes_DataField; }
			set {
				item_Inventory_Attributes_DataField = value;
				RaisePropertyChanged("Item_Inventory_Attributes_Data");
			}
		}

		[XmlElement("Item_Substitute_Data", Order = 34)]
		public Item_Substitute_DataType[] Item_Substitute_Data {
			get { return item_Substitute_DataField; }
			set {
				item_Substitute_DataField = value;
				RaisePropertyChanged("Item_Substitute_Data");
			}
		}

		[XmlElement(Order = 35)]
		public Primary_Image_DataType Primary_Image_Data {
			get { return primary_Image_DataField; }
			set {
				primary_Image_DataField = value;
				RaisePropertyChanged("Primary_Image_Data");
			}
		}

		[XmlElement("Additional_Image_Data", Order = 36)]
		public Additional_Image_DataType[] Additional_Image_Data {
			get { return additional_Image_DataField; }
			set {
				additional_Image_DataField = value;
				RaisePropertyChanged("Additional_Image_Data");
			}
		}

		[XmlElement(Order = 37)]
		public Sales_ItemObjectType Maps_To_Sales_Item_Reference {
			get { return maps_To_Sales_Item_ReferenceField; }
			set {
				maps_To_Sales_Item_ReferenceField = value;
				RaisePropertyChanged("Maps_To_Sales_Item_Reference");
			}
		}

		[XmlElement(Order = 38)]
		public bool Inactive {
			get { return inactiveField; }
			set {
				inactiveField = value;
				RaisePropertyChanged("Inactive");
			}
		}

		[XmlIgnore]
		public bool InactiveSpecified {
			get { return inactiveFieldSpecified; }
			set {
				inactiveFieldSpecified = value;
				RaisePropertyChanged("InactiveSpecified");
			}
		}

		public event PropertyChangedEventHandler PropertyChanged;

		protected void RaisePropertyChanged(string propertyName) {
			PropertyChangedEventHandler handler = PropertyChanged;
			if (handler != null) {
				handler(this, new PropertyChangedEventArgs(propertyName));
			}
		}
	}

	[Serializable]
	[System.CodeDom.Compiler.GeneratedCode("svcutil", "4.6.1055.0")]
	[System.Diagnostics.DebuggerStepThrough]
	[DesignerCategory("code")]
	[XmlType(Namespace = "urn:com.workday/bsvc")]
	public class Purchase_Item_GroupObjectType : INotifyPropertyChanged {
		private Purchase_Item_GroupObjectIDType[] idField;
		private string descriptorField;

		[XmlElement("ID", Order = 0)]
		public Purchase_Item_GroupObjectIDType[] ID {
			get { return idField; }
			set {
				idField = value;
				RaisePropertyChanged("ID");
			}
		}

		[XmlAttribute(Form = XmlSchemaForm.Qualified)]
		public string Descriptor {
			get { return descriptorField; }
			set {
				descriptorField = value;
				RaisePropertyChanged("Descriptor");
			}
		}

		public event PropertyChangedEventHandler PropertyChanged;

		protected void RaisePropertyChanged(string propertyName) {
			PropertyChangedEventHandler handler = PropertyChanged;
			if (handler != null) {
				handler(this, new PropertyChangedEventArgs(propertyName));
			}
		}
	}

	[Serializable]
	[System.CodeDom.Compiler.GeneratedCode("svcutil", "4.6.1055.0")]
	[System.Diagnostics.DebuggerStepThrough]
	[DesignerCategory("code")]
	[XmlType(Namespace = "urn:com.workday/bsvc")]
	public class Serial_Control_MethodObjectType : INotifyPropertyChanged {
		private Serial_Control_MethodObjectIDType[] idField;
		private string descriptorField;

		[XmlElement("ID", Order = 0)]
		public Serial_Control_MethodObjectIDType[] ID {
			get { return idField; }
			set {
				idField = value;
				RaisePropertyChanged("ID");
			}
		}

		[XmlAttribute(Form = XmlSchemaForm.Qualified)]
		public string Descriptor {
			get { return descriptorField; }
			set {
				descriptorField = value;
				RaisePropertyChanged("Descriptor");
			}
		}

		public event PropertyChangedEventHandler PropertyChanged;

		protected void RaisePropertyChanged(string propertyName) {
			PropertyChangedEventHandler handler = PropertyChanged;
			if (handler != null) {
				handler(this, new PropertyChangedEventArgs(propertyName));
			}
		}
	}

	[Serializable]
	[System.CodeDom.Compiler.GeneratedCode("svcutil", "4.6.1055.0")]
	[System.Diagnostics.DebuggerStepThrough]
	[DesignerCategory("code")]
	[XmlType(Namespace = "urn:com.workday/bsvc")]
	public class Unit_of_Measure_SetObjectType : INotifyPropertyChanged {
		private Unit_of_Measure_SetObjectIDType[] idField;
		private string descriptorField;

		[XmlElement("ID", Order = 0)]
		public Unit_of_Measure_SetObjectIDType[] ID {
			get { return idField; }
			set {
				idField = value;
				RaisePropertyChanged("ID");
			}
		}

		[XmlAttribute(Form = XmlSchemaForm.Qualified)]
		public string Descriptor {
			get { return descriptorField; }
			set {
				descriptorField = value;
				RaisePropertyChanged("Descriptor");
			}
		}

		public event PropertyChangedEventHandler PropertyChanged;

		protected void RaisePropertyChanged(string propertyName) {
			PropertyChangedEventHandler handler = PropertyChanged;
			if (handler != null) {
				handler(this, new PropertyChangedEventArgs(propertyName));
			}
		}
	}
}
