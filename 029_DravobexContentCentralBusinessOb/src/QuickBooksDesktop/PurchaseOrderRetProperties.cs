/*
 * Declares two read-only COM views of a QBFC purchase order return object: a full list view, and a
 * lookup view that holds three of its fields. Every getter carries a DispId. The lookup view
 * reuses the list view's numbers for VendorRef, RefNumber and TotalAmount, so both interfaces
 * address the same dispatch members. Neither view has setters, so values are only read.
 */
using System.Runtime.InteropServices;
using QBFC16Lib;

namespace Dravobex.ContentCentral.BusinessObjects.Integration.QuickBooksDesktop
{
	/// <summary>
	/// Purchase order fields used when listing purchase orders.
	/// </summary>
	public interface IPurchaseOrderRet_ListProperties : IQBBase
	{
		/// <summary>
		/// DispIds 2 and 3 are left unused, and the rest run without a gap from 4 up to 42.
		/// </summary>
		[DispId(1)]
		IObjectType Type { get; }
		[DispId(4)]
		IQBIDType TxnID { get; }
		[DispId(5)]
		IQBDateTimeType TimeCreated { get; }
		[DispId(6)]
		IQBDateTimeType TimeModified { get; }
		[DispId(7)]
		IQBStringType EditSequence { get; }
		[DispId(8)]
		IQBIntType TxnNumber { get; }
		[DispId(9)]
		IQBBaseRef VendorRef { get; }
		[DispId(10)]
		IQBBaseRef ClassRef { get; }
		[DispId(11)]
		IQBBaseRef InventorySiteRef { get; }
		[DispId(12)]
		IQBBaseRef ShipToEntityRef { get; }
		[DispId(13)]
		IQBBaseRef TemplateRef { get; }
		[DispId(14)]
		IQBDateType TxnDate { get; }
		[DispId(15)]
		IQBStringType RefNumber { get; }
		[DispId(16)]
		IAddress VendorAddress { get; }
		[DispId(17)]
		IAddressBlock VendorAddressBlock { get; }
		[DispId(18)]
		IAddress ShipAddress { get; }
		[DispId(19)]
		IAddressBlock ShipAddressBlock { get; }
		[DispId(20)]
		IQBBaseRef TermsRef { get; }
		[DispId(21)]
		IQBDateType DueDate { get; }
		[DispId(22)]
		IQBDateType ExpectedDate { get; }
		[DispId(23)]
		IQBBaseRef ShipMethodRef { get; }
		[DispId(24)]
		IQBStringType FOB { get; }
		[DispId(25)]
		IQBAmountType TotalAmount { get; }
		[DispId(26)]
		IQBBaseRef CurrencyRef { get; }
		[DispId(27)]
		IQBFloatType ExchangeRate { get; }
		[DispId(28)]
		IQBAmountType TotalAmountInHomeCurrency { get; }
		[DispId(29)]
		IQBBoolType IsManuallyClosed { get; }
		[DispId(30)]
		IQBBoolType IsFullyReceived { get; }
		[DispId(31)]
		IQBStringType Memo { get; }
		[DispId(32)]
		IQBStringType VendorMsg { get; }
		[DispId(33)]
		IQBBoolType IsToBePrinted { get; }
		[DispId(34)]
		IQBBoolType IsToBeEmailed { get; }
		[DispId(35)]
		IQBBoolType IsTaxIncluded { get; }
		[DispId(36)]
		IQBBaseRef SalesTaxCodeRef { get; }
		[DispId(37)]
		IQBStringType Other1 { get; }
		[DispId(38)]
		IQBStringType Other2 { get; }
		[DispId(39)]
		IQBGUIDType ExternalGUID { get; }
		/// <summary>
		/// The last three getters return list wrapper types rather than single values, for linked
		/// transactions, order lines and data extensions.
		/// </summary>
		[DispId(40)]
		ILinkedTxnList LinkedTxnList { get; }
		[DispId(41)]
		IORPurchaseOrderLineRetList ORPurchaseOrderLineRetList { get; }
		[DispId(42)]
		IDataExtRetList DataExtRetList { get; }
	}

	/// <summary>
	/// Purchase order fields used when looking up a purchase order.
	/// </summary>
	public interface IPurchaseOrderRet_LookupProperties : IQBBase
	{
		/// <summary>
		/// These DispIds must match the list interface's 9, 15 and 25. Changing one side alone
		/// makes the lookup getter reach a different member.
		/// </summary>
		[DispId(9)]
		IQBBaseRef VendorRef { get; }
		[DispId(15)]
		IQBStringType RefNumber { get; }
		[DispId(25)]
		IQBAmountType TotalAmount { get; }
	}
}
