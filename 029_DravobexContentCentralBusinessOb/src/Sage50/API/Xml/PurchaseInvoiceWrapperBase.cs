/*
 * Maps purchase journal field values from the Peachw interop enum to zero-based positions, giving
 * the XML wrapper base this class extends an order for purchase invoice fields. The single
 * override builds a table of 52 entries numbered 0 through 51 with no gaps and no repeats. Vendor,
 * ship-to, terms and accounts payable fields come first. Fields such as Quantity, Description and
 * UnitPrice follow from position 34, and transaction period and number come last at 50 and 51.
 */
#pragma warning disable 1591

using System.Collections.Generic;
using System.Collections.ObjectModel;
using Interop.PeachwServer;

namespace Dravobex.ContentCentral.BusinessObjects.Integration.Sage50.API.Xml {
    /// <summary>
    /// Has no state of its own and is not sealed, so a subclass gets this purchase journal order
    /// unless it overrides GetEnumFieldsOrder again.
    /// </summary>
    public class PurchaseInvoiceWrapperBase : XmlClassWrapperBase
    {
        /// <summary>
        /// Builds a new Dictionary on each call and wraps it in ReadOnlyDictionary, so callers
        /// cannot change the entries and no table is shared between calls. Keys are boxed as
        /// System.Enum, so a lookup matches only the same PeachwIEObjPurchaseJournalField member,
        /// not another enum's member with the same number. The initializer calls Add for each pair,
        /// so listing one member twice throws ArgumentException when the method runs, while two
        /// members given one position pass unnoticed. Appending a field at 52 keeps the sequence
        /// unbroken; inserting one at 34 means shifting every later position by one.
        /// </summary>
        public override ReadOnlyDictionary<System.Enum, int> GetEnumFieldsOrder()
        {
            // Enum => order in XML 0 based
            return new ReadOnlyDictionary<System.Enum, int>(new Dictionary<System.Enum, int>
            {
                {PeachwIEObjPurchaseJournalField.peachwIEObjPurchaseJournalField_VendorId, 0},
                {PeachwIEObjPurchaseJournalField.peachwIEObjPurchaseJournalField_VendorGUID, 1}, 
                {PeachwIEObjPurchaseJournalField.peachwIEObjPurchaseJournalField_VendorName, 2}, 
                {PeachwIEObjPurchaseJournalField.peachwIEObjPurchaseJournalField_InvoiceNumber, 3}, 
                {PeachwIEObjPurchaseJournalField.peachwIEObjPurchaseJournalField_Date, 4}, 
                {PeachwIEObjPurchaseJournalField.peachwIEObjPurchaseJournalField_DropShip, 5}, 
                {PeachwIEObjPurchaseJournalField.peachwIEObjPurchaseJournalField_DropShipCustomerId, 6}, 
                {PeachwIEObjPurchaseJournalField.peachwIEObjPurchaseJournalField_enCustomerSONumber, 7}, 
                {PeachwIEObjPurchaseJournalField.peachwIEObjPurchaseJournalField_DropShipInvoiceNumber, 8},
                {PeachwIEObjPurchaseJournalField.peachwIEObjPurchaseJournalField_WaitingOnBill, 9}, 
                {PeachwIEObjPurchaseJournalField.peachwIEObjPurchaseJournalField_enRecurNum, 10}, 
                {PeachwIEObjPurchaseJournalField.peachwIEObjPurchaseJournalField_enRecur, 11}, 
                {PeachwIEObjPurchaseJournalField.peachwIEObjPurchaseJournalField_ShipToName, 12}, 
                {PeachwIEObjPurchaseJournalField.peachwIEObjPurchaseJournalField_ShipToAddressLine1, 13},
                {PeachwIEObjPurchaseJournalField.peachwIEObjPurchaseJournalField_ShipToAddressLine2, 14}, 
                {PeachwIEObjPurchaseJournalField.peachwIEObjPurchaseJournalField_ShipToCity, 15}, 
                {PeachwIEObjPurchaseJournalField.peachwIEObjPurchaseJournalField_ShipToState, 16}, 
                {PeachwIEObjPurchaseJournalField.peachwIEObjPurchaseJournalField_ShipToZip, 17}, 
                {PeachwIEObjPurchaseJournalField.peachwIEObjPurchaseJournalField_ShipToCountry, 18}, 
                {PeachwIEObjPurchaseJournalField.peachwIEObjPurchaseJournalField_DateDue, 19}, 
                {PeachwIEObjPurchaseJournalField.peachwIEObjPurchaseJournalField_DiscountDate, 20},
                {PeachwIEObjPurchaseJournalField.peachwIEObjPurchaseJournalField_DiscountAmount, 21}, 
                {PeachwIEObjPurchaseJournalField.peachwIEObjPurchaseJournalField_DisplayedTerms, 22}, 
                {PeachwIEObjPurchaseJournalField.peachwIEObjPurchaseJournalField_APAccountId, 23}, 
                {PeachwIEObjPurchaseJournalField.peachwIEObjPurchaseJournalField_APAccountGUID, 24}, 
                {PeachwIEObjPurchaseJournalField.peachwIEObjPurchaseJournalField_APAmount, 25}, 
                {PeachwIEObjPurchaseJournalField.peachwIEObjPurchaseJournalField_ShipVia, 26},
                {PeachwIEObjPurchaseJournalField.peachwIEObjPurchaseJournalField_PurchaseOrderNote, 27}, 
                {PeachwIEObjPurchaseJournalField.peachwIEObjPurchaseJournalField_NotePrintsAfterLineItem, 28}, 
                {PeachwIEObjPurchaseJournalField.peachwIEObjPurchaseJournalField_BeginningBalanceTransaction, 29}, 
                {PeachwIEObjPurchaseJournalField.peachwIEObjPurchaseJournalField_GUID, 30}, 
                {PeachwIEObjPurchaseJournalField.peachwIEObjPurchaseJournalField_IsCreditMemo, 31}, 
                {PeachwIEObjPurchaseJournalField.peachwIEObjPurchaseJournalField_NumberOfDistributions, 32}, 
                {PeachwIEObjPurchaseJournalField.peachwIEObjPurchaseJournalField_PurchaseOrderNum, 33},
                {PeachwIEObjPurchaseJournalField.peachwIEObjPurchaseJournalField_Quantity, 34}, 
                {PeachwIEObjPurchaseJournalField.peachwIEObjPurchaseJournalField_Description, 35}, 
                {PeachwIEObjPurchaseJournalField.peachwIEObjPurchaseJournalField_GLAccountId, 36}, 
                {PeachwIEObjPurchaseJournalField.peachwIEObjPurchaseJournalField_GLAccountGUID, 37}, 
                {PeachwIEObjPurchaseJournalField.peachwIEObjPurchaseJournalField_UnitPrice, 38}, 
                {PeachwIEObjPurchaseJournalField.peachwIEObjPurchaseJournalField_Weight, 39}, 
                {PeachwIEObjPurchaseJournalField.peachwIEObjPurchaseJournalField_Amount, 40}, 
                {PeachwIEObjPurchaseJournalField.peachwIEObjPurchaseJournalField_enUMStockingUnits, 41},
                {PeachwIEObjPurchaseJournalField.peachwIEObjPurchaseJournalField_enStockingQuantity, 42}, 
                {PeachwIEObjPurchaseJournalField.peachwIEObjPurchaseJournalField_enUMStockingUnitPrice, 43}, 
                {PeachwIEObjPurchaseJournalField.peachwIEObjPurchaseJournalField_PurchaseOrderDistNum, 44}, 
                {PeachwIEObjPurchaseJournalField.peachwIEObjPurchaseJournalField_ApplyToInvoiceDistNum, 45}, 
                {PeachwIEObjPurchaseJournalField.peachwIEObjPurchaseJournalField_InvoiceDistNum, 46}, 
                {PeachwIEObjPurchaseJournalField.peachwIEObjPurchaseJournalField_UsedForReimbursableExpenses, 47},
                {PeachwIEObjPurchaseJournalField.peachwIEObjPurchaseJournalField_AppliedToPurchaseOrder, 48}, 
                {PeachwIEObjPurchaseJournalField.peachwIEObjPurchaseJournalFieldapview2_RowType, 49}, 
                {PeachwIEObjPurchaseJournalField.peachwIEObjPurchaseJournalField_TransactionPeriod, 50}, 
                {PeachwIEObjPurchaseJournalField.peachwIEObjPurchaseJournalField_TransactionNumber, 51},
            });
        }
    }
}
#pragma warning restore 1591
