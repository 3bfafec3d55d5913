/*
 * Defines the fields of a supplier contract as plain get/set properties. Names, references and
 * links are strings, dates are DateTime values, amounts and percentages are decimals, and flags
 * such as On_Hold and Submit are bools.
 */
namespace Dravobex.ContentCentral.BusinessObjects.Integration.Workday.API.v29_1.Resource_Management.Interfaces {
    
    
    public interface ISupplier_Contract_DataType {
        
        string Supplier_Contract_ID { get; set; }
        
        string Contract_Name { get; set; }
        
        string Supplier_Reference_Number { get; set; }
        
        string Contract_Document_Link { get; set; }
        
        System.DateTime Contract_Start_Date { get; set; }
        
        System.DateTime Contract_Signed_Date { get; set; }
        
        System.DateTime Contract_End_Date { get; set; }
        
        /// <summary>
        /// Total and original contract amounts are separate decimals; no member in this interface
        /// derives one from the other.
        /// </summary>
        decimal Total_Contract_Amount { get; set; }
        
        decimal Original_Contract_Amount { get; set; }
        
        string Contract_Overview { get; set; }
        
        bool Locked_in_Workday { get; set; }
        
        /// <summary>
        /// Catalog_Reference is the only array member, so one contract can name several catalog
        /// objects; nothing here forbids a null or empty array.
        /// </summary>
        Supplier_CatalogObjectType[] Catalog_Reference { get; set; }
        
        decimal Catalog_Discount_Percent { get; set; }
        
        string Supplier_Invoice_Reference_Number { get; set; }
        
        string BillTo_Contact_Detail { get; set; }
        
        string ShipTo_Contact_Detail { get; set; }
        
        bool On_Hold { get; set; }
        
        decimal Percent_to_Retain { get; set; }
        
        System.DateTime Estimated_Retention_Release_Date { get; set; }
        
        bool XMLNAME_3rd_Party_Retention { get; set; }
        
        string Retention_Memo { get; set; }
        
        bool Submit { get; set; }
    }
}
