/*
 * Declares two read-only COM views of a QBFC vendor return object: a list view spanning DispIds 1
 * and 4 through 58, and a lookup view with only Name. Each getter is pinned to a DispId, and the
 * lookup view repeats the list view's 8 for Name so both address the same dispatch member. Scalar
 * fields use QBFC wrapper types, references use IQBBaseRef or IQBBaseRefList, and nested
 * collections use list types.
 */
using System.Runtime.InteropServices;
using QBFC16Lib;

namespace Dravobex.ContentCentral.BusinessObjects.Integration.QuickBooksDesktop
{
	/// <summary>
	/// Vendor fields used when listing vendors.
	/// </summary>
	public interface IVendorRet_ListProperties : IQBBase
	{
		/// <summary>
		/// As in the other list views, DispIds 2 and 3 are unused, so Type at 1 is followed
		/// directly by ListID at 4.
		/// </summary>
		[DispId(1)]
		IObjectType Type { get; }
		[DispId(4)]
		IQBIDType ListID { get; }
		[DispId(5)]
		IQBDateTimeType TimeCreated { get; }
		[DispId(6)]
		IQBDateTimeType TimeModified { get; }
		[DispId(7)]
		IQBStringType EditSequence { get; }
		[DispId(8)]
		IQBStringType Name { get; }
		[DispId(9)]
		IQBBoolType IsActive { get; }
		[DispId(10)]
		IQBBaseRef ClassRef { get; }
		[DispId(11)]
		IQBBoolType IsTaxAgency { get; }
		[DispId(12)]
		IQBStringType CompanyName { get; }
		[DispId(13)]
		IQBStringType Salutation { get; }
		[DispId(14)]
		IQBStringType FirstName { get; }
		[DispId(15)]
		IQBStringType MiddleName { get; }
		[DispId(16)]
		IQBStringType LastName { get; }
		[DispId(17)]
		IQBStringType Suffix { get; }
		[DispId(18)]
		IQBStringType JobTitle { get; }
		/// <summary>
		/// VendorAddress has a matching address block at DispId 20. ShipAddress at 21 has none, so
		/// numbering moves straight on to Phone at 22.
		/// </summary>
		[DispId(19)]
		IAddress VendorAddress { get; }
		[DispId(20)]
		IAddressBlock VendorAddressBlock { get; }
		[DispId(21)]
		IAddress ShipAddress { get; }
		[DispId(22)]
		IQBStringType Phone { get; }
		[DispId(23)]
		IQBStringType Mobile { get; }
		[DispId(24)]
		IQBStringType Pager { get; }
		[DispId(25)]
		IQBStringType AltPhone { get; }
		[DispId(26)]
		IQBStringType Fax { get; }
		[DispId(27)]
		IQBStringType Email { get; }
		[DispId(28)]
		IQBStringType Cc { get; }
		[DispId(29)]
		IQBStringType Contact { get; }
		[DispId(30)]
		IQBStringType AltContact { get; }
		/// <summary>
		/// Two properties, this one and PrefillAccountRefList at 56, return a list of references
		/// through IQBBaseRefList instead of a single IQBBaseRef.
		/// </summary>
		[DispId(31)]
		IQBBaseRefList AdditionalContactRefList { get; }
		[DispId(32)]
		IContactsRetList ContactsRetList { get; }
		[DispId(33)]
		IQBStringType NameOnCheck { get; }
		[DispId(34)]
		IQBStringType AccountNumber { get; }
		[DispId(35)]
		IQBStringType Notes { get; }
		[DispId(36)]
		IAdditionalNotesRetList AdditionalNotesRetList { get; }
		[DispId(37)]
		IQBBaseRef VendorTypeRef { get; }
		[DispId(38)]
		IQBBaseRef TermsRef { get; }
		[DispId(39)]
		IQBAmountType CreditLimit { get; }
		[DispId(40)]
		IQBStringType VendorTaxIdent { get; }
		[DispId(41)]
		IQBBoolType IsVendorEligibleFor1099 { get; }
		[DispId(42)]
		IQBAmountType Balance { get; }
		[DispId(43)]
		IQBBaseRef BillingRateRef { get; }
		[DispId(44)]
		IQBGUIDType ExternalGUID { get; }
		[DispId(45)]
		IQBBaseRef SalesTaxCodeRef { get; }
		[DispId(46)]
		IQBENSalesTaxCountryType SalesTaxCountry { get; }
		[DispId(47)]
		IQBBoolType IsSalesTaxAgency { get; }
		[DispId(48)]
		IQBBaseRef SalesTaxReturnRef { get; }
		[DispId(49)]
		IQBStringType TaxRegistrationNumber { get; }
		[DispId(50)]
		IQBENReportingPeriodType ReportingPeriod { get; }
		[DispId(51)]
		IQBBoolType IsTaxTrackedOnPurchases { get; }
		[DispId(52)]
		IQBBaseRef TaxOnPurchasesAccountRef { get; }
		[DispId(53)]
		IQBBoolType IsTaxTrackedOnSales { get; }
		[DispId(54)]
		IQBBaseRef TaxOnSalesAccountRef { get; }
		[DispId(55)]
		IQBBoolType IsTaxOnTax { get; }
		[DispId(56)]
		IQBBaseRefList PrefillAccountRefList { get; }
		[DispId(57)]
		IQBBaseRef CurrencyRef { get; }
		[DispId(58)]
		IDataExtRetList DataExtRetList { get; }
	}

	/// <summary>
	/// Vendor fields used when looking up a vendor.
	/// </summary>
	public interface IVendorRet_LookupProperties : IQBBase
	{
		/// <summary>
		/// Name keeps DispId 8 from the list interface. Renumbering it in only one interface would
		/// make the lookup getter reach a different dispatch member.
		/// </summary>
		[DispId(8)]
		IQBStringType Name { get; }
	}
}
