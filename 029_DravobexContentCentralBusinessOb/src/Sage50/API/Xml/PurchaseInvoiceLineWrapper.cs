/*
 * Builds one purchase-invoice line for the Sage 50 purchase XML by mapping journal-field enum
 * values onto properties of a generated line object. Callers create the wrapper and call AddField
 * once per field with its string value. The wrapper is then passed to
 * PurchaseInvoiceWrapper.AddLines, which puts the XmlPurchaseLine reference into the invoice's
 * line array. Alongside the XML object, the wrapper keeps every field it was given, in call order,
 * so the recorded list and the filled properties come from the same calls.
 */
using Interop.PeachwServer;
using System.Collections.Generic;
using System.Linq;

namespace Dravobex.ContentCentral.BusinessObjects.Integration.Sage50.API.Xml
{
    public class PurchaseInvoiceLineWrapper : PurchaseInvoiceWrapperBase
    {
        #region Private Variables

        /// <summary>
        /// The generated line object that AddField writes into. The constructor creates it, so
        /// AddField never finds it null unless the setter is given null.
        /// </summary>
        private PAW_PurchasesPAW_PurchasePurchaseLine _purchaseLine;
        /// <summary>
        /// Every field passed to AddField, in call order with repeats kept, including fields that
        /// the switch does not map to a property.
        /// </summary>
        private List<PeachwIEObjPurchaseJournalField> _includedFields = new List<PeachwIEObjPurchaseJournalField>();

        #endregion

        #region Accessors

        public PAW_PurchasesPAW_PurchasePurchaseLine XmlPurchaseLine
        {
            get { return _purchaseLine; }
            set { _purchaseLine = value; }
        }

        /// <summary>
        /// The getter returns a new array, so changing that array does not alter the list. The
        /// setter copies the given array and throws ArgumentNullException for null. It changes only
        /// the recorded list and leaves the XML line as it is.
        /// </summary>
        public PeachwIEObjPurchaseJournalField[] IncludedFields
        {
            get { return _includedFields.ToArray(); }
            set { _includedFields = new List<PeachwIEObjPurchaseJournalField>(value); }
        }

        #endregion

        #region Methods

        public PurchaseInvoiceLineWrapper()
        {
            _purchaseLine = new PAW_PurchasesPAW_PurchasePurchaseLine();
        }

        /// <summary>
        /// The field is recorded before the switch, so unmapped fields still appear in
        /// IncludedFields. Calling again with the same field overwrites the value and appends the
        /// field a second time. Values are stored exactly as given, with no parsing or checking.
        /// </summary>
        public void AddField( PeachwIEObjPurchaseJournalField field, string fieldValue )
        {
            _includedFields.Add(field);

            switch ( field )
            {
                case PeachwIEObjPurchaseJournalField.peachwIEObjPurchaseJournalField_Amount:
                    _purchaseLine.Amount = fieldValue;
                    break;

                case PeachwIEObjPurchaseJournalField.peachwIEObjPurchaseJournalField_AppliedToPurchaseOrder:
                    _purchaseLine.AppliedToPO = fieldValue;
                    break;

                case PeachwIEObjPurchaseJournalField.peachwIEObjPurchaseJournalField_ApplyToInvoiceDistNum:
                    _purchaseLine.ApplyToInvoiceDistNumber = fieldValue;
                    break;

                case PeachwIEObjPurchaseJournalField.peachwIEObjPurchaseJournalField_Description:
                    _purchaseLine.Description = fieldValue;
                    break;

                case PeachwIEObjPurchaseJournalField.peachwIEObjPurchaseJournalField_GLAccountId:
                    // A new element object is created on every call, so an id set earlier for this
                    // field is replaced rather than edited. It is then passed to SetIdField with a
                    // lambda that stores the value; Item_ID and UM_ID below follow the same
                    // pattern.
                    _purchaseLine.GL_Account = new PAW_PurchasesPAW_PurchasePurchaseLineGL_Account();
                    SetIdField(_purchaseLine.GL_Account, x => x.Value = fieldValue);
                    break;

                case PeachwIEObjPurchaseJournalField.peachwIEObjPurchaseJournalField_GLAccountGUID:
                    _purchaseLine.GL_Account_GUID = fieldValue;
                    break;

                case PeachwIEObjPurchaseJournalField.peachwIEObjPurchaseJournalField_InvoiceDistNum:
                    _purchaseLine.InvoiceCMDistribution = fieldValue;
                    break;

                case PeachwIEObjPurchaseJournalField.peachwIEObjPurchaseJournalField_ItemGUID:
                    _purchaseLine.Item_GUID = fieldValue;
                    break;

                case PeachwIEObjPurchaseJournalField.peachwIEObjPurchaseJournalField_ItemId:
                    _purchaseLine.Item_ID = new PAW_PurchasesPAW_PurchasePurchaseLineItem_ID();
                    SetIdField(_purchaseLine.Item_ID, x => x.Value = fieldValue);
                    break;

                case PeachwIEObjPurchaseJournalField.peachwIEObjPurchaseJournalField_PurchaseOrderDistNum:
                    _purchaseLine.PO_DistNumber = fieldValue;
                    break;

                case PeachwIEObjPurchaseJournalField.peachwIEObjPurchaseJournalField_Quantity:
                    _purchaseLine.Quantity = fieldValue;
                    break;

                case PeachwIEObjPurchaseJournalField.peachwIEObjPurchaseJournalFieldapview2_RowType:
                    _purchaseLine.Row_Type = fieldValue;
                    break;

                case PeachwIEObjPurchaseJournalField.peachwIEObjPurchaseJournalField_enStockingQuantity:
                    _purchaseLine.Stocking_Quantity = fieldValue;
                    break;

                case PeachwIEObjPurchaseJournalField.peachwIEObjPurchaseJournalField_enUMStockingUnitPrice:
                    _purchaseLine.Stocking_Unit_Price = fieldValue;
                    break;

                case PeachwIEObjPurchaseJournalField.peachwIEObjPurchaseJournalField_enUMID:
                    _purchaseLine.UM_ID = new PAW_PurchasesPAW_PurchasePurchaseLineUM_ID();
                    SetIdField(_purchaseLine.UM_ID, x => x.Value = fieldValue);
                    break;

                case PeachwIEObjPurchaseJournalField.peachwIEObjPurchaseJournalField_enUMStockingUnits:
                    _purchaseLine.UM_Stocking_Units = fieldValue;
                    break;

                case PeachwIEObjPurchaseJournalField.peachwIEObjPurchaseJournalField_UnitPrice:
                    _purchaseLine.Unit_Price = fieldValue;
                    break;

                case PeachwIEObjPurchaseJournalField.peachwIEObjPurchaseJournalField_UsedForReimbursableExpenses:
                    _purchaseLine.Used_For_Reimbursable_Expense = fieldValue;
                    break;

                case PeachwIEObjPurchaseJournalField.peachwIEObjPurchaseJournalField_Weight:
                    _purchaseLine.Weight = fieldValue;
                    break;
                    
                // Fields without a case leave the line unchanged, although they were already added
                // to the included list above.
                default:
                    break;
            }
        }

        #endregion
    }
}
