/*
 * Holds a supplier's identity, tax reporting settings, document dates, and payment and ordering
 * flags as independent settable properties, plus one typed reference to a tax authority form type.
 */
namespace Dravobex.ContentCentral.BusinessObjects.Integration.Workday.API.v29_1.Resource_Management.Interfaces {
    
    
    public interface ISupplier_DataType {
        
        string Supplier_ID { get; set; }
        
        string Supplier_Reference_ID { get; set; }
        
        string Supplier_Name { get; set; }
        
        bool Worktag_Only { get; set; }
        
        bool Submit { get; set; }
        
        /// <summary>
        /// This is the only member typed by a reference object rather than a primitive; every other
        /// field is a string, bool, decimal or DateTime.
        /// </summary>
        Tax_Authority_Form_TypeObjectType Tax_Authority_Form_Type_Reference { get; set; }
        
        bool IRS_1099_Supplier { get; set; }
        
        bool Report_1099_with_Parent { get; set; }
        
        System.DateTime Tax_Document_Date { get; set; }
        
        bool FATCA { get; set; }
        
        System.DateTime Certificate_of_Insurance_Date { get; set; }
        
        string Customer_Account_Number { get; set; }
        
        string DUNS_Number { get; set; }
        
        bool Invoice_Any_Supplier { get; set; }
        
        bool Enable_Global_Location_Number { get; set; }
        
        bool Disable_Change_Order { get; set; }
        
        bool Acknowledgement_Expected { get; set; }
        
        bool Enable_ASN { get; set; }
        
        /// <summary>
        /// ASN_Due_In_Days is a decimal, not an integer, so it can hold fractional day counts.
        /// </summary>
        decimal ASN_Due_In_Days { get; set; }
        
        bool Do_not_pay_during_Bank_Account_updates { get; set; }
        
        bool Always_Separate_Payments { get; set; }
        
        bool Do_Not_Reimburse_Contingent_Worker_Expense_Reports { get; set; }
    }
}
