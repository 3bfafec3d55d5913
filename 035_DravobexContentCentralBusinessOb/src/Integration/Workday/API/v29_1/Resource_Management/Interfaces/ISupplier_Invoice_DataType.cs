/*
 * Describes a supplier invoice as one flat property set. Header fields come first, then invoice
 * line fields flattened into the same interface under the Invoice_Line_Replacement_Data__ prefix.
 * Every line member carries ServiceOperationPropertyMetadata with IsLineItemField=true, and its
 * DisplayName begins "Invoice Line: ", so descriptor-based views show which fields belong to a
 * line. Reference-typed members can carry comma-separated lists of ID type names in the same
 * attribute, and a few members are marked IsRequired=true.
 */
namespace Dravobex.ContentCentral.BusinessObjects.Integration.Workday.API.v29_1.Resource_Management.Interfaces {
    using System.ComponentModel;
    
    
    public interface ISupplier_Invoice_DataType {
        
        string Supplier_Invoice_ID { get; set; }
        
        string Invoice_Number { get; set; }
        
        CompanyObjectType Company_Reference { get; set; }
        
        CurrencyObjectType Currency_Reference { get; set; }
        
        /// <summary>
        /// Item is typed object, so it can hold any value and the compiler checks nothing assigned
        /// to it. Its DisplayName gives it the readable name Supplier_Reference, and its metadata
        /// lists the ID types Supplier_Reference_ID and Supplier_ID.
        /// </summary>
        [System.ComponentModel.DisplayName("Supplier_Reference")]
        [Dravobex.ContentCentral.BusinessObjects.Integration.Workday.API.Base.ServiceOperationPropertyMetadata("Supplier_Reference_ID,Supplier_ID")]
        object Item { get; set; }
        
        /// <summary>
        /// Item1 is also typed object and is shown as Supplier_Connection_ID. Its metadata sets
        /// IsRequired=true and passes null in place of an ID type list.
        /// </summary>
        [System.ComponentModel.DisplayName("Supplier_Connection_ID")]
        [Dravobex.ContentCentral.BusinessObjects.Integration.Workday.API.Base.ServiceOperationPropertyMetadata(null, IsRequired=true)]
        object Item1 { get; set; }
        
        /// <summary>
        /// The metadata lists WID and Tax_Option_ID as the ID types for this reference.
        /// </summary>
        [Dravobex.ContentCentral.BusinessObjects.Integration.Workday.API.Base.ServiceOperationPropertyMetadata("WID,Tax_Option_ID")]
        Tax_OptionObjectType Tax_Option_Reference { get; set; }
        
        /// <summary>
        /// Invoice_Date is marked required, but as a DateTime it can never be null, so "missing"
        /// cannot be expressed through this member by a null value.
        /// </summary>
        [Dravobex.ContentCentral.BusinessObjects.Integration.Workday.API.Base.ServiceOperationPropertyMetadata(null, IsRequired=true)]
        System.DateTime Invoice_Date { get; set; }
        
        /// <summary>
        /// The override dates and the budget date are separate DateTime members beside
        /// Invoice_Date; none of them is derived from another in this interface.
        /// </summary>
        System.DateTime Due_Date_Override { get; set; }
        
        System.DateTime Accounting_Date_Override { get; set; }
        
        System.DateTime Budget_Date { get; set; }
        
        bool On_Hold { get; set; }
        
        /// <summary>
        /// Header amounts are independent decimals. Nothing in this interface sums line amounts
        /// into Control_Amount_Total or into the tax, withholding, freight and other charge fields.
        /// </summary>
        decimal Control_Amount_Total { get; set; }
        
        decimal Tax_Amount { get; set; }
        
        decimal Withholding_Tax_Amount { get; set; }
        
        decimal Freight_Amount { get; set; }
        
        decimal Other_Charges { get; set; }
        
        bool Supplier_Document_Received { get; set; }
        
        string Supplier_Reference_Number { get; set; }
        
        string External_PO_Number { get; set; }
        
        /// <summary>
        /// The header contract reference lists five ID types. That is one more than the line-level
        /// contract number field further down, because Supplier_Invoice_Contract_ID appears only
        /// here.
        /// </summary>
        [Dravobex.ContentCentral.BusinessObjects.Integration.Workday.API.Base.ServiceOperationPropertyMetadata("WID,Supplier_Contract_Amendment_ID,Supplier_Contract_History_ID,Supplier_Contract_ID,Supplier_Invoice_Contract_ID")]
        Supplier_Contract_BaseObjectType Supplier_Contract_Reference { get; set; }
        
        string Document_Link { get; set; }
        
        string Memo { get; set; }
        
        Payment_TermsObjectType Payment_Terms_Reference { get; set; }
        
        /// <summary>
        /// The Prepaid flag sits beside the prepayment release type reference, the installment
        /// count (a decimal), Use_Invoice_Date and From_Date; the interface does not tie these
        /// members together.
        /// </summary>
        bool Prepaid { get; set; }
        
        Prepaid_Amortization_TypeObjectType Prepayment_Release_Type_Reference { get; set; }
        
        decimal Number_of_Installments { get; set; }
        
        bool Use_Invoice_Date { get; set; }
        
        System.DateTime From_Date { get; set; }
        
        decimal Gross_Invoice_Amount { get; set; }
        
        /// <summary>
        /// Retained and released totals are stored separately from Gross_Invoice_Amount; no member
        /// computes one from the others.
        /// </summary>
        decimal Total_Amount_Retained { get; set; }
        
        decimal Total_Amount_Released { get; set; }
        
        string Retention_Memo { get; set; }
        
        /// <summary>
        /// Six currency rate members follow, five decimals and the Rate_Override bool, and each can
        /// be set on its own.
        /// </summary>
        decimal Currency_Rate_Manual_Override { get; set; }
        
        decimal Document_Currency_Conversion_Rate { get; set; }
        
        bool Rate_Override { get; set; }
        
        decimal Currency_Rate_Lookup_Override { get; set; }
        
        decimal Manual_Override_Percent { get; set; }
        
        decimal Default_Currency_Rate { get; set; }
        
        /// <summary>
        /// The display name leaves out the CustomProperty__ prefix and reads Purchase_Order_Number.
        /// This is a header field and carries no line-item flag.
        /// </summary>
        [System.ComponentModel.DisplayName("Purchase_Order_Number")]
        string CustomProperty__Purchase_Order_Number { get; set; }

        /// <summary>
        /// From here to the end, each member is an invoice line field flattened into the header
        /// interface. Three things mark it: the Invoice_Line_Replacement_Data__ prefix in the
        /// property name, the "Invoice Line: " prefix in the display name, and IsLineItemField=true
        /// in the metadata.
        /// </summary>
        [Dravobex.ContentCentral.BusinessObjects.Integration.Workday.API.Base.ServiceOperationPropertyMetadata(null, IsLineItemField=true)]
        [System.ComponentModel.DisplayName("Invoice Line: Supplier_Invoice_Line_ID")]
        string Invoice_Line_Replacement_Data__Supplier_Invoice_Line_ID { get; set; }

        /// <summary>
        /// Line_Order is held as a string, not a number.
        /// </summary>
        [Dravobex.ContentCentral.BusinessObjects.Integration.Workday.API.Base.ServiceOperationPropertyMetadata(null, IsLineItemField=true)]
        [System.ComponentModel.DisplayName("Invoice Line: Line_Order")]
        string Invoice_Line_Replacement_Data__Line_Order { get; set; }

        [Dravobex.ContentCentral.BusinessObjects.Integration.Workday.API.Base.ServiceOperationPropertyMetadata(null, IsLineItemField=true)]
        [System.ComponentModel.DisplayName("Invoice Line: Item_Description")]
        string Invoice_Line_Replacement_Data__Item_Description { get; set; }

        /// <summary>
        /// Two members share the Purchase_Order_LineObjectType type but differ in their ID lists.
        /// This one lists WID, Line_Number and Purchase_Order_Line_ID, while the next lists
        /// purchase-order-level IDs and is displayed as Purchase Order #.
        /// </summary>
        [Dravobex.ContentCentral.BusinessObjects.Integration.Workday.API.Base.ServiceOperationPropertyMetadata("WID,Line_Number,Purchase_Order_Line_ID", IsLineItemField=true)]
        [System.ComponentModel.DisplayName("Invoice Line: Purchase_Order_Line_Reference")]
        Purchase_Order_LineObjectType Invoice_Line_Replacement_Data__Purchase_Order_Line_Reference { get; set; }

        /// <summary>
        /// The __Purchase_Order_Number suffix extends the line reference name. Its ID list is WID,
        /// Change_Order_Reference_ID, Document_Number and Purchase_Order_Reference_ID.
        /// </summary>
        [Dravobex.ContentCentral.BusinessObjects.Integration.Workday.API.Base.ServiceOperationPropertyMetadata("WID,Change_Order_Reference_ID,Document_Number,Purchase_Order_Reference_ID", IsLineItemField=true)]
        [System.ComponentModel.DisplayName("Invoice Line: Purchase_Order_Line_Reference: Purchase Order #")]
        Purchase_Order_LineObjectType Invoice_Line_Replacement_Data__Purchase_Order_Line_Reference__Purchase_Order_Number { get; set; }

        /// <summary>
        /// This follows the same pattern as the purchase order pair. This contract line reference
        /// lists WID and Supplier_Contract_Line_Number, and the next member of the same type lists
        /// contract-level IDs under the display name Supplier Contract #.
        /// </summary>
        [Dravobex.ContentCentral.BusinessObjects.Integration.Workday.API.Base.ServiceOperationPropertyMetadata("WID,Supplier_Contract_Line_Number", IsLineItemField=true)]
        [System.ComponentModel.DisplayName("Invoice Line: Supplier_Contract_Line_Reference")]
        Supplier_Contract_LineObjectType Invoice_Line_Replacement_Data__Supplier_Contract_Line_Reference { get; set; }

        [Dravobex.ContentCentral.BusinessObjects.Integration.Workday.API.Base.ServiceOperationPropertyMetadata("WID,Supplier_Contract_Amendment_ID,Supplier_Contract_History_ID,Supplier_Contract_ID", IsLineItemField=true)]
        [System.ComponentModel.DisplayName("Invoice Line: Supplier_Contract_Line_Reference: Supplier Contract #")]
        Supplier_Contract_LineObjectType Invoice_Line_Replacement_Data__Supplier_Contract_Line_Reference__Supplier_Contract_Number { get; set; }

        /// <summary>
        /// Spend category is one of three line fields marked IsRequired=true, along with Quantity
        /// and Unit_Cost; it passes null for its ID type list.
        /// </summary>
        [Dravobex.ContentCentral.BusinessObjects.Integration.Workday.API.Base.ServiceOperationPropertyMetadata(null, IsLineItemField=true, IsRequired=true)]
        [System.ComponentModel.DisplayName("Invoice Line: Spend_Category_Reference")]
        Spend_CategoryObjectType Invoice_Line_Replacement_Data__Spend_Category_Reference { get; set; }

        [Dravobex.ContentCentral.BusinessObjects.Integration.Workday.API.Base.ServiceOperationPropertyMetadata(null, IsLineItemField=true)]
        [System.ComponentModel.DisplayName("Invoice Line: Trackable_Item")]
        bool Invoice_Line_Replacement_Data__Trackable_Item { get; set; }

        [Dravobex.ContentCentral.BusinessObjects.Integration.Workday.API.Base.ServiceOperationPropertyMetadata(null, IsLineItemField=true)]
        [System.ComponentModel.DisplayName("Invoice Line: Tax_Applicability_Reference")]
        Tax_ApplicabilityObjectType Invoice_Line_Replacement_Data__Tax_Applicability_Reference { get; set; }

        /// <summary>
        /// The tax code metadata lists WID, Tax_Code_ID and Withholding_Tax_Code_ID as ID types.
        /// </summary>
        [Dravobex.ContentCentral.BusinessObjects.Integration.Workday.API.Base.ServiceOperationPropertyMetadata("WID,Tax_Code_ID,Withholding_Tax_Code_ID", IsLineItemField=true)]
        [System.ComponentModel.DisplayName("Invoice Line: Tax_Code_Reference")]
        Tax_CodeObjectType Invoice_Line_Replacement_Data__Tax_Code_Reference { get; set; }

        /// <summary>
        /// Quantity and Unit_Cost are both required decimals. Extended_Amount below is a separate,
        /// optional decimal that nothing here computes from them.
        /// </summary>
        [Dravobex.ContentCentral.BusinessObjects.Integration.Workday.API.Base.ServiceOperationPropertyMetadata(null, IsLineItemField=true, IsRequired=true)]
        [System.ComponentModel.DisplayName("Invoice Line: Quantity")]
        decimal Invoice_Line_Replacement_Data__Quantity { get; set; }

        [Dravobex.ContentCentral.BusinessObjects.Integration.Workday.API.Base.ServiceOperationPropertyMetadata(null, IsLineItemField=true, IsRequired=true)]
        [System.ComponentModel.DisplayName("Invoice Line: Unit_Cost")]
        decimal Invoice_Line_Replacement_Data__Unit_Cost { get; set; }

        [Dravobex.ContentCentral.BusinessObjects.Integration.Workday.API.Base.ServiceOperationPropertyMetadata(null, IsLineItemField=true)]
        [System.ComponentModel.DisplayName("Invoice Line: Extended_Amount")]
        decimal Invoice_Line_Replacement_Data__Extended_Amount { get; set; }

        /// <summary>
        /// Retention and payment amounts are further optional line decimals with no ID list.
        /// </summary>
        [Dravobex.ContentCentral.BusinessObjects.Integration.Workday.API.Base.ServiceOperationPropertyMetadata(null, IsLineItemField=true)]
        [System.ComponentModel.DisplayName("Invoice Line: Retention_Amount")]
        decimal Invoice_Line_Replacement_Data__Retention_Amount { get; set; }

        [Dravobex.ContentCentral.BusinessObjects.Integration.Workday.API.Base.ServiceOperationPropertyMetadata(null, IsLineItemField=true)]
        [System.ComponentModel.DisplayName("Invoice Line: Payment_Amount")]
        decimal Invoice_Line_Replacement_Data__Payment_Amount { get; set; }

        /// <summary>
        /// The line budget date and Prepaid share their names with header members, but they are
        /// separate properties that are set on their own.
        /// </summary>
        [Dravobex.ContentCentral.BusinessObjects.Integration.Workday.API.Base.ServiceOperationPropertyMetadata(null, IsLineItemField=true)]
        [System.ComponentModel.DisplayName("Invoice Line: Budget_Date")]
        System.DateTime Invoice_Line_Replacement_Data__Budget_Date { get; set; }

        [Dravobex.ContentCentral.BusinessObjects.Integration.Workday.API.Base.ServiceOperationPropertyMetadata(null, IsLineItemField=true)]
        [System.ComponentModel.DisplayName("Invoice Line: Prepaid")]
        bool Invoice_Line_Replacement_Data__Prepaid { get; set; }

        /// <summary>
        /// At line level the contract reference is a Supplier_ContractObjectType with a null ID
        /// list. The header Supplier_Contract_Reference, by contrast, is a
        /// Supplier_Contract_BaseObjectType with five ID types.
        /// </summary>
        [Dravobex.ContentCentral.BusinessObjects.Integration.Workday.API.Base.ServiceOperationPropertyMetadata(null, IsLineItemField=true)]
        [System.ComponentModel.DisplayName("Invoice Line: Supplier_Contract_Reference")]
        Supplier_ContractObjectType Invoice_Line_Replacement_Data__Supplier_Contract_Reference { get; set; }

        [Dravobex.ContentCentral.BusinessObjects.Integration.Workday.API.Base.ServiceOperationPropertyMetadata(null, IsLineItemField=true)]
        [System.ComponentModel.DisplayName("Invoice Line: Memo")]
        string Invoice_Line_Replacement_Data__Memo { get; set; }

        /// <summary>
        /// Worktags is the only line field typed as an array and the only member with
        /// AllowMultipleMappings=true. Its metadata lists a long set of ID types, from WID through
        /// Worker_Type_ID.
        /// </summary>
        [Dravobex.ContentCentral.BusinessObjects.Integration.Workday.API.Base.ServiceOperationPropertyMetadata("WID,Academic_Level_ID,Academic_Period_ID,Academic_Person_ID,Academic_Unit_ID,Ad_hoc_Payee_ID,Applicant_ID,Asset_Impairment_Reason_ID,Bank_Account_ID,Business_Unit_ID,Cash_Activity_Category_ID,Catalog_Item_ID,Company_Reference_ID,Compensation_Grade_ID,Contingent_Worker_ID,Contingent_Worker_Type_ID,Corporate_Credit_Card_Account_ID,Cost_Center_Reference_ID,Custom_Organization_Reference_ID,Custom_Worktag_06_ID,Custom_Worktag_07_ID,Custom_Worktag_08_ID,Custom_Worktag_09_ID,Custom_Worktag_1_ID,Custom_Worktag_10_ID,Custom_Worktag_11_ID,Custom_Worktag_12_ID,Custom_Worktag_13_ID,Custom_Worktag_14_ID,Custom_Worktag_15_ID,Custom_Worktag_2_ID,Custom_Worktag_3_ID,Custom_Worktag_4_ID,Custom_Worktag_5_ID,Customer_Category_ID,Customer_Contract_Alternate_Reference_ID,Customer_Contract_Reference_ID,Customer_ID,Customer_Reference_ID,Deduction_Code,Deduction_Recipient_ID,Donor_ID,Earning_Code,Employee_ID,Employee_Type_ID,Expense_Item_ID,External_Committee_Member_ID,Financial_Institution_ID,Financial_Institution_Reference_ID,Fund_ID,Funding_Source_Name,Gender_Code,Gift_Reference_ID,Grant_ID,Internal_Service_Provider_ID,Internal_Service_Provider_Reference_ID,Investment_Pool_ID,Investment_Profile_ID,Investor_ID,Is_Manager_ID,Is_People_Manager,ISO_3166-1_Alpha-2_Code,ISO_3166-1_Alpha-3_Code,ISO_3166-1_Numeric-3_Code,Job_Category_ID,Job_Level_ID,Job_Profile_ID,Loan_ID,Location_ID,Management_Level_ID,NI_Category_Letter,Object_Class_ID,Opportunity_Reference_ID,Organization_Reference_ID,Pay_Rate_Type_ID,Payroll_Federal_Authority_Tax_Code,Payroll_Local_City_Authority_Tax_Code,Payroll_Local_County_Authority_Tax_Code,Payroll_Local_Other_Authority_Tax_Code,Payroll_Local_School_District_Authority_Tax_Code,Payroll_State_Authority_Tax_Code,Petty_Cash_Account_ID,Position_ID,Program_ID,Program_of_Study_ID,Project_ID,Project_Plan_ID,Proposal_Grant_ID,Prospect_ID,Prospect_Reference_ID,Purchase_Item_ID,Receivable_Writeoff_Reason_ID,Region_Reference_ID,Revenue_Category_ID,Rubric_Value_ID,Run_Category_ID,Salary_Over_The_Cap_Type_ID,Sales_Item_ID,Spend_Category_ID,Sponsor_ID,Sponsor_Reference_ID,Student_Application_Residency_Status_ID,Student_Assignment_Line_Item_ID,Student_Award_Item_ID,Student_Charge_Item_ID,Student_Course_ID,Student_Course_Section_ID,Student_ID,Student_Recruiting_Campaign_ID,Student_Recruiting_Event_ID,Student_Sponsor_Contract_ID,Student_Waiver_Item_ID,Supplier_Category_ID,Supplier_ID,Supplier_Reference_ID,Tax_Applicability_ID,Tax_Authority_ID,Tax_Authority_Reference_ID,Tax_Category_ID,Tax_Code_ID,Tax_Rate_ID,Tax_Recoverability_Object_ID,Third_Party_ID,Withholding_Order_Case_ID,Withholding_Tax_Code_ID,Withholding_Tax_Rate_ID,Work_Function_ID,Work_Shift_ID,Workday_Deduction_Code,Workday_Earning_Code,Worker_Type_ID", IsLineItemField=true, AllowMultipleMappings=true)]
        [System.ComponentModel.DisplayName("Invoice Line: Worktags_Reference")]
        Accounting_WorktagObjectType[] Invoice_Line_Replacement_Data__Worktags_Reference { get; set; }

        /// <summary>
        /// Billable is the last of the flattened line fields. Like Trackable_Item and the line
        /// Prepaid, it is a bool, so an absent value cannot be told from false.
        /// </summary>
        [Dravobex.ContentCentral.BusinessObjects.Integration.Workday.API.Base.ServiceOperationPropertyMetadata(null, IsLineItemField=true)]
        [System.ComponentModel.DisplayName("Invoice Line: Billable")]
        bool Invoice_Line_Replacement_Data__Billable { get; set; }
    }
}
