/*
 * Lists the field identifiers of the purchase journal import as a COM interop enumeration, with
 * one member for each column that a record can carry. The columns run from vendor and invoice data
 * through the ship-to address and payables values to quantity, item, account and amount values,
 * and then GUID links to vendor, item, account and job records. No member is given an explicit
 * value, so each field's number is its position in the list.
 */
namespace Interop.PeachwServer {
    using System.Runtime.InteropServices;
    
    
    /// <summary>
    /// The purchase journal fields of the Sage 50 import. Public and not marked as an embedded interop type, so the
    /// Sage 50 back-end assembly uses this very type (an embedded copy is hidden from other assemblies' compilers).
    /// </summary>
    public enum PeachwIEObjPurchaseJournalField {
        
        /// <summary>
        /// VendorId is 0, and every later member is one more than the member above it, so
        /// inserting, removing or reordering members shifts the number of each member after the
        /// change.
        /// </summary>
        peachwIEObjPurchaseJournalField_VendorId,
        
        peachwIEObjPurchaseJournalField_VendorName,
        
        peachwIEObjPurchaseJournalField_InvoiceNumber,
        
        peachwIEObjPurchaseJournalField_Date,
        
        peachwIEObjPurchaseJournalField_DropShip,
        
        peachwIEObjPurchaseJournalField_DropShipCustomerId,
        
        peachwIEObjPurchaseJournalField_DropShipInvoiceNumber,
        
        peachwIEObjPurchaseJournalField_WaitingOnBill,
        
        peachwIEObjPurchaseJournalField_ShipToName,
        
        peachwIEObjPurchaseJournalField_ShipToAddressLine1,
        
        peachwIEObjPurchaseJournalField_ShipToAddressLine2,
        
        peachwIEObjPurchaseJournalField_ShipToCity,
        
        peachwIEObjPurchaseJournalField_ShipToState,
        
        peachwIEObjPurchaseJournalField_ShipToZip,
        
        peachwIEObjPurchaseJournalField_ShipToCountry,
        
        peachwIEObjPurchaseJournalField_DateDue,
        
        peachwIEObjPurchaseJournalField_DiscountDate,
        
        peachwIEObjPurchaseJournalField_DiscountAmount,
        
        peachwIEObjPurchaseJournalField_APAccountId,
        
        peachwIEObjPurchaseJournalField_APAmount,
        
        peachwIEObjPurchaseJournalField_ShipVia,
        
        peachwIEObjPurchaseJournalField_PurchaseOrderNote,
        
        peachwIEObjPurchaseJournalField_NotePrintsAfterLineItem,
        
        peachwIEObjPurchaseJournalField_BeginningBalanceTransaction,
        
        peachwIEObjPurchaseJournalField_DateClearedInAccountRec,
        
        peachwIEObjPurchaseJournalField_NumberOfDistributions,
        
        peachwIEObjPurchaseJournalField_AppliedToPurchaseOrder,
        
        peachwIEObjPurchaseJournalField_PurchaseOrderNum,
        
        peachwIEObjPurchaseJournalField_PurchaseOrderDistNum,
        
        peachwIEObjPurchaseJournalField_Quantity,
        
        peachwIEObjPurchaseJournalField_ItemId,
        
        peachwIEObjPurchaseJournalField_Description,
        
        peachwIEObjPurchaseJournalField_GLAccountId,
        
        peachwIEObjPurchaseJournalField_UnitPrice,
        
        peachwIEObjPurchaseJournalField_Amount,
        
        peachwIEObjPurchaseJournalField_JobId,
        
        peachwIEObjPurchaseJournalField_UsedForReimbursableExpenses,
        
        peachwIEObjPurchaseJournalField_TransactionPeriod,
        
        peachwIEObjPurchaseJournalField_TransactionNumber,
        
        peachwIEObjPurchaseJournalField_GUID,
        
        peachwIEObjPurchaseJournalField_DisplayedTerms,
        
        peachwIEObjPurchaseJournalField_ApplyToInvoiceNumber,
        
        peachwIEObjPurchaseJournalField_ReturnAuthorization,
        
        peachwIEObjPurchaseJournalField_Weight,
        
        peachwIEObjPurchaseJournalField_UPCSKU,
        
        peachwIEObjPurchaseJournalField_InvoiceDistNum,
        
        peachwIEObjPurchaseJournalField_ApplyToInvoiceDistNum,
        
        peachwIEObjPurchaseJournalField_IsCreditMemo,
        
        peachwIEObjPurchaseJournalField_VendorGUID,
        
        peachwIEObjPurchaseJournalField_ItemGUID,
        
        peachwIEObjPurchaseJournalField_GLAccountGUID,
        
        peachwIEObjPurchaseJournalField_JobGUID,
        
        peachwIEObjPurchaseJournalField_APAccountGUID,
        
        peachwIEObjPurchaseJournalField_GLDateClearedInBankRec,
        
        /// <summary>
        /// The members from enUMID through enRecur hold the numbers 54 through 62, with
        /// apview2_RowType at 60 among them, so their values depend on every member listed before
        /// them.
        /// </summary>
        peachwIEObjPurchaseJournalField_enUMID,
        
        peachwIEObjPurchaseJournalField_enUMStockingUnits,
        
        peachwIEObjPurchaseJournalField_enStockingQuantity,
        
        peachwIEObjPurchaseJournalField_enUMStockingUnitPrice,
        
        peachwIEObjPurchaseJournalField_enCustomerSONumber,
        
        peachwIEObjPurchaseJournalField_enSerialNumber,
        
        peachwIEObjPurchaseJournalFieldapview2_RowType,
        
        peachwIEObjPurchaseJournalField_enRecurNum,
        
        peachwIEObjPurchaseJournalField_enRecur,
        
        /// <summary>
        /// NumFields is not a field but the count of the members above it. With 63 members numbered
        /// 0 through 62, it takes the value 63, so it can size an array indexed by field or bound a
        /// loop over every field. It stays a correct count only while it remains the last member.
        /// </summary>
        peachwIEObjPurchaseJournalField_NumFields,
    }
}
