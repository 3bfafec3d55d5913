/*
 * Builds one Sage 50 purchase invoice as generated XML objects. Header fields arrive through
 * AddField, ship-to fields are routed into an address object created on first use, and line
 * wrappers are appended with AddLines. The constructor wraps a single purchase in a PAW_Purchases
 * root and marks it with its type; AddField and AddLines then write into that same purchase
 * object. Line objects are shared by reference with their PurchaseInvoiceLineWrapper, so fields
 * added to a line after AddLines still show in the invoice.
 */
using Interop.PeachwServer;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Dravobex.ContentCentral.BusinessObjects.Integration.Sage50.API.Xml
{
    public class PurchaseInvoiceWrapper : PurchaseInvoiceWrapperBase
    {
        #region Private Variables

        /// <summary>
        /// Root object holding a one-element purchase array; after construction its only element is
        /// the object that _purchaseInvoice points to.
        /// </summary>
        private PAW_Purchases _paw_Purchases;
        private PAW_PurchasesPAW_Purchase _purchaseInvoice;
        private List<PeachwIEObjPurchaseJournalField> _includedFields = new List<PeachwIEObjPurchaseJournalField>();

        private List<PurchaseInvoiceLineWrapper> _lineItems = new List<PurchaseInvoiceLineWrapper>();

        #endregion

        #region Accessors

        /// <summary>
        /// Setting this changes only _purchaseInvoice, while the array in _paw_Purchases keeps the
        /// instance made by the constructor. Later AddField and AddLines calls write into the newly
        /// assigned object.
        /// </summary>
        public PAW_PurchasesPAW_Purchase XmlPurchaseInvoice
        {
            get { return _purchaseInvoice; }
            set { _purchaseInvoice = value; }
        }

        /// <summary>
        /// Returns and accepts copies, as in the line wrapper. A null value in the setter throws
        /// ArgumentNullException from the List constructor.
        /// </summary>
        public PeachwIEObjPurchaseJournalField[] IncludedFields
        {
            get { return _includedFields.ToArray(); }
            set { _includedFields = new List<PeachwIEObjPurchaseJournalField>(value); }
        }

        /// <summary>
        /// Replacing this list does not change PurchaseLines in the XML; only AddLines writes that
        /// array.
        /// </summary>
        public PurchaseInvoiceLineWrapper[] LineItems
        {
            get { return _lineItems.ToArray(); }
            set { _lineItems = new List<PurchaseInvoiceLineWrapper>(value); }
        }

        #endregion

        #region Methods

        public PurchaseInvoiceWrapper()
        {
            _paw_Purchases = new PAW_Purchases
            {
                PAW_Purchase = new PAW_PurchasesPAW_Purchase[] { new PAW_PurchasesPAW_Purchase() }
            };

            // Keeps a direct reference to the single purchase, so AddField does not have to index
            // the root's array each time.
            _purchaseInvoice = _paw_Purchases.PAW_Purchase[0];

            // Stamps the purchase with its XML type marker through reflection; if the generated
            // class has no public type property, nothing is set.
            SetTypePropertyIfPresent(_purchaseInvoice, "paw:purchase");
        }

        /// <summary>
        /// Follows the same contract as the line wrapper: the field is recorded first, unmapped
        /// fields fall through to default, and a repeated field overwrites the earlier value.
        /// </summary>
        public void AddField(PeachwIEObjPurchaseJournalField field, string fieldValue)
        {
            _includedFields.Add(field);

            switch (field)
            {
                case PeachwIEObjPurchaseJournalField.peachwIEObjPurchaseJournalField_APAccountId:
                    // Id, date and shipping-method elements are newly created on every call,
                    // replacing any earlier object. Each is passed to the matching Set...Field
                    // helper with a lambda that stores the value.
                    _purchaseInvoice.AP_Account = new PAW_PurchasesPAW_PurchaseAP_Account();

                    SetIdField(_purchaseInvoice.AP_Account, x => x.Value = fieldValue );
                    break;

                case PeachwIEObjPurchaseJournalField.peachwIEObjPurchaseJournalField_APAccountGUID:
                    _purchaseInvoice.AP_AccountGUID = fieldValue;
                    break;

                case PeachwIEObjPurchaseJournalField.peachwIEObjPurchaseJournalField_APAmount:
                    _purchaseInvoice.AP_Amount = fieldValue;
                    break;

                case PeachwIEObjPurchaseJournalField.peachwIEObjPurchaseJournalField_BeginningBalanceTransaction:
                    _purchaseInvoice.Beginning_Balance_Transaction = fieldValue;
                    break;

                // All seven ship-to fields share one address object, created by the first of them.
                // They can therefore arrive in any order without losing values set earlier.
                case PeachwIEObjPurchaseJournalField.peachwIEObjPurchaseJournalField_ShipToName:
                case PeachwIEObjPurchaseJournalField.peachwIEObjPurchaseJournalField_ShipToAddressLine1:
                case PeachwIEObjPurchaseJournalField.peachwIEObjPurchaseJournalField_ShipToAddressLine2:
                case PeachwIEObjPurchaseJournalField.peachwIEObjPurchaseJournalField_ShipToCity:
                case PeachwIEObjPurchaseJournalField.peachwIEObjPurchaseJournalField_ShipToState:
                case PeachwIEObjPurchaseJournalField.peachwIEObjPurchaseJournalField_ShipToZip:
                case PeachwIEObjPurchaseJournalField.peachwIEObjPurchaseJournalField_ShipToCountry:
                    SetShipToField(field, fieldValue);
                    break;
                
                case PeachwIEObjPurchaseJournalField.peachwIEObjPurchaseJournalField_IsCreditMemo:
                    _purchaseInvoice.CreditMemoType = fieldValue;
                    break;

                case PeachwIEObjPurchaseJournalField.peachwIEObjPurchaseJournalField_DropShipCustomerId:
                    _purchaseInvoice.CustomerID = new PAW_PurchasesPAW_PurchaseCustomerID();
                    SetIdField(_purchaseInvoice.CustomerID, x => x.Value = fieldValue);
                    break;
                
                case PeachwIEObjPurchaseJournalField.peachwIEObjPurchaseJournalField_Date:
                    _purchaseInvoice.Date = new PAW_PurchasesPAW_PurchaseDate();
                    SetDateField(_purchaseInvoice.Date, x => x.Value = fieldValue);
                    break;

                case PeachwIEObjPurchaseJournalField.peachwIEObjPurchaseJournalField_DateDue:
                    _purchaseInvoice.Date_Due = new PAW_PurchasesPAW_PurchaseDate_Due();
                    SetDateField(_purchaseInvoice.Date_Due, x => x.Value = fieldValue);
                    break;

                case PeachwIEObjPurchaseJournalField.peachwIEObjPurchaseJournalField_DiscountAmount:
                    _purchaseInvoice.Discount_Amount = fieldValue;
                    break;

                case PeachwIEObjPurchaseJournalField.peachwIEObjPurchaseJournalField_DiscountDate:
                    _purchaseInvoice.Discount_Date = new PAW_PurchasesPAW_PurchaseDiscount_Date();
                    SetDateField(_purchaseInvoice.Discount_Date, x => x.Value = fieldValue);
                    break;

                case PeachwIEObjPurchaseJournalField.peachwIEObjPurchaseJournalField_DisplayedTerms:
                    _purchaseInvoice.DisplayedTerms = fieldValue;
                    break;

                case PeachwIEObjPurchaseJournalField.peachwIEObjPurchaseJournalField_DropShip:
                    _purchaseInvoice.Drop_Ship = fieldValue;
                    break;

                case PeachwIEObjPurchaseJournalField.peachwIEObjPurchaseJournalField_GUID:
                    _purchaseInvoice.GUID = fieldValue;
                    break;

                case PeachwIEObjPurchaseJournalField.peachwIEObjPurchaseJournalField_InvoiceNumber:
                    _purchaseInvoice.Invoice_Number = fieldValue;
                    break;

                case PeachwIEObjPurchaseJournalField.peachwIEObjPurchaseJournalField_NotePrintsAfterLineItem:
                    _purchaseInvoice.Note_Prints_After_Line_Items = fieldValue;
                    break;

                case PeachwIEObjPurchaseJournalField.peachwIEObjPurchaseJournalField_NumberOfDistributions:
                    _purchaseInvoice.Number_of_Distributions = fieldValue;
                    break;

                case PeachwIEObjPurchaseJournalField.peachwIEObjPurchaseJournalField_enRecur:
                    _purchaseInvoice.Recur_Frequency = fieldValue;
                    break;

                case PeachwIEObjPurchaseJournalField.peachwIEObjPurchaseJournalField_enRecurNum:
                    _purchaseInvoice.Recur_Number = fieldValue;
                    break;

                case PeachwIEObjPurchaseJournalField.peachwIEObjPurchaseJournalField_ShipVia:
                    _purchaseInvoice.Ship_Via = new PAW_PurchasesPAW_PurchaseShip_Via();
                    SetShippingMethodField(_purchaseInvoice.Ship_Via, x => x.Value = fieldValue);
                    break;

                case PeachwIEObjPurchaseJournalField.peachwIEObjPurchaseJournalField_TransactionNumber:
                    _purchaseInvoice.Transaction_Number = fieldValue;
                    break;

                case PeachwIEObjPurchaseJournalField.peachwIEObjPurchaseJournalField_TransactionPeriod:
                    _purchaseInvoice.Transaction_Period = fieldValue;
                    break;

                case PeachwIEObjPurchaseJournalField.peachwIEObjPurchaseJournalField_VendorGUID:
                    _purchaseInvoice.VendorGUID = fieldValue;
                    break;

                case PeachwIEObjPurchaseJournalField.peachwIEObjPurchaseJournalField_VendorId:
                    _purchaseInvoice.VendorID = new PAW_PurchasesPAW_PurchaseVendorID();
                    SetIdField(_purchaseInvoice.VendorID, x => x.Value = fieldValue);
                    break;

                case PeachwIEObjPurchaseJournalField.peachwIEObjPurchaseJournalField_VendorName:
                    _purchaseInvoice.VendorName = fieldValue;
                    break;

                case PeachwIEObjPurchaseJournalField.peachwIEObjPurchaseJournalField_WaitingOnBill:
                    _purchaseInvoice.WaitingOnBill = fieldValue;
                    break;
                    
                default:
                    break;
            }
        }

        /// <summary>
        /// Appends line wrappers. The wrappers go into _lineItems and their XmlPurchaseLine objects
        /// go into PurchaseLines, in the same order. A null array throws from AddRange before
        /// anything changes. An empty array leaves existing lines alone, or creates a zero-length
        /// array if there were none. A null element throws NullReferenceException inside the copy
        /// loop, after the wrapper list and the array have already grown.
        /// </summary>
        public void AddLines( PurchaseInvoiceLineWrapper[] lineItems )
        {
            _lineItems.AddRange( lineItems );

            // The index in PurchaseLines where the first new line goes: 0 for a fresh array,
            // otherwise the old length.
            int startingPosition;

            if( _purchaseInvoice.PurchaseLines == null)
            {
                _purchaseInvoice.PurchaseLines = new PAW_PurchasesPAW_PurchasePurchaseLine[lineItems.Length];
                startingPosition = 0;
            }
            else
            {
                PAW_PurchasesPAW_PurchasePurchaseLine[] existingLines = _purchaseInvoice.PurchaseLines;
                startingPosition = existingLines.Length;

                // Array.Resize allocates a new array and copies the old lines into it, so the
                // result must be assigned back to PurchaseLines. Example: 2 existing lines plus 3
                // new ones give length 5 and startingPosition 2, and the loop fills slots 2, 3 and
                // 4.
                Array.Resize( ref existingLines, existingLines.Length + lineItems.Length );

                _purchaseInvoice.PurchaseLines = existingLines;
            }

            PAW_PurchasesPAW_PurchasePurchaseLine[] purchaseInvoiceLines = _purchaseInvoice.PurchaseLines;

            for( int i = 0; i < lineItems.Length; i++ )
            {
                // Stores the line object itself, so later AddField calls on that line wrapper also
                // change the invoice. A later XmlPurchaseLine assignment on the wrapper does not.
                purchaseInvoiceLines[startingPosition + i] = lineItems[i].XmlPurchaseLine;
            }
        }

        /// <summary>
        /// Creates ShipToAddress on first use and reuses it afterwards. A field outside the seven
        /// ship-to cases matches nothing here, though the address may already have been created
        /// empty.
        /// </summary>
        private void SetShipToField(PeachwIEObjPurchaseJournalField field, string fieldValue)
        {
            var shipTo = _purchaseInvoice.ShipToAddress;

            if( shipTo == null )
            {
                shipTo = _purchaseInvoice.ShipToAddress = new PAW_PurchasesPAW_PurchaseShipToAddress();
            }

            switch(field)
            {
                case PeachwIEObjPurchaseJournalField.peachwIEObjPurchaseJournalField_ShipToCity:
                    shipTo.City = fieldValue;
                    break;

                case PeachwIEObjPurchaseJournalField.peachwIEObjPurchaseJournalField_ShipToCountry:
                    shipTo.Country = fieldValue;
                    break;

                case PeachwIEObjPurchaseJournalField.peachwIEObjPurchaseJournalField_ShipToZip:
                    shipTo.Zip = fieldValue;
                    break;

                case PeachwIEObjPurchaseJournalField.peachwIEObjPurchaseJournalField_ShipToName:
                    shipTo.Name = fieldValue;
                    break;

                case PeachwIEObjPurchaseJournalField.peachwIEObjPurchaseJournalField_ShipToState:
                    shipTo.State = fieldValue;
                    break;

                case PeachwIEObjPurchaseJournalField.peachwIEObjPurchaseJournalField_ShipToAddressLine1:
                    shipTo.Line1 = fieldValue;
                    break;

                case PeachwIEObjPurchaseJournalField.peachwIEObjPurchaseJournalField_ShipToAddressLine2:
                    shipTo.Line2 = fieldValue;
                    break;
            }
        }

        #endregion
    }
}
