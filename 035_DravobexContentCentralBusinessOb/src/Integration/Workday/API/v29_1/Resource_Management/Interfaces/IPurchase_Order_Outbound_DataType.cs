/*
 * Describes the settable fields of an outbound purchase order as a flat set of properties.
 * Identifiers and text are strings, money and percentages are decimals, flags are bools and dates
 * are DateTime values. Nothing here is computed; an implementing type holds every value.
 */
namespace Dravobex.ContentCentral.BusinessObjects.Integration.Workday.API.v29_1.Resource_Management.Interfaces {
    
    
    public interface IPurchase_Order_Outbound_DataType {
        
        string Purchase_Order_ID { get; set; }
        
        bool Locked_in_Workday { get; set; }
        
        string Document_Number { get; set; }
        
        bool Acknowledgement_Expected { get; set; }
        
        decimal Tax_Amount { get; set; }
        
        decimal Freight_Amount { get; set; }
        
        decimal Other_Charges { get; set; }
        
        string Shipping_Instruction { get; set; }
        
        /// <summary>
        /// Due_Date, like every DateTime, decimal and bool member here, is a value type and cannot
        /// be null, so this interface alone cannot tell an unset value from its default.
        /// </summary>
        System.DateTime Due_Date { get; set; }
        
        string Bill_To_Contact_Detail { get; set; }
        
        string Ship_To_Contact_Detail { get; set; }
        
        string Ship_To_Global_Location_Number { get; set; }
        
        string Ship_To_Location_Identifier { get; set; }
        
        string Memo { get; set; }
        
        string Internal_Memo { get; set; }
        
        bool Prepaid { get; set; }
        
        System.DateTime Expected_Release_Date { get; set; }
        
        bool Use_Prepaid_Posting_Rules_for_Receipt_Accruals { get; set; }
        
        decimal Percent_to_Retain { get; set; }
        
        System.DateTime Estimated_Retention_Release_Date { get; set; }
        
        bool XMLNAME_3rd_Party_Retention { get; set; }
        
        string Retention_Memo { get; set; }
    }
}
