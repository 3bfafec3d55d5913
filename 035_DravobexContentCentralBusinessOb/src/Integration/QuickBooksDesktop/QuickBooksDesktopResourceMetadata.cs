/*
 * Serves as a fixed catalog of resource names and, for each one, which property names fit a
 * document-type field of Date, Numeric or Text kind, kept in two parallel sets: one for list data
 * and one for lookups. Each set is a name array plus a two-level table keyed first by resource
 * name, then by field data type. The public methods either copy a name array or pass one of the
 * tables to a shared helper that checks the data type, looks up both keys and returns a copy or an
 * empty array. All state is static, read-only and built once, so calls need no order.
 */
using System;
using System.Collections.Generic;

namespace Dravobex.ContentCentral.BusinessObjects.Integration.QuickBooksDesktop {
	/// <summary>
	/// Public getters return copies of the shared arrays, so callers may sort or edit results
	/// without changing what later callers see.
	/// </summary>
	public static class QuickBooksDesktopResourceMetadata {
		/// <summary>
		/// Resource names offered for list data; these eleven are exactly the keys of
		/// _listDataProperties, so every name returned here resolves to a property table.
		/// </summary>
		private static readonly string[] _listDataResourceNames = {
			"IAccountQuery",
			"IBillQuery",
			"IClassQuery",
			"ICustomerQuery",
			"IDateDrivenTermsQuery",
			"IEmployeeQuery",
			"IPaymentMethodQuery",
			"IPurchaseOrderQuery",
			"ISalesTaxCodeQuery",
			"IStandardTermsQuery",
			"IVendorQuery"
		};
		/// <summary>
		/// Resource names offered for lookups; these six match the keys of _lookupProperties.
		/// ICheckQuery appears only here, and IClassQuery only in the list-data set.
		/// </summary>
		private static readonly string[] _lookupResourceNames = {
			"IAccountQuery",
			"IBillQuery",
			"ICheckQuery",
			"IEmployeeQuery",
			"IPurchaseOrderQuery",
			"IVendorQuery"
		};
		/// <summary>
		/// Outer keys are compared ordinally, so the match is case-sensitive and "iaccountquery"
		/// finds nothing. Every entry defines all three data types, with an empty array where a
		/// resource has none, such as Numeric for IPaymentMethodQuery. Date and Numeric names are
		/// also listed under Text, so Balance is offered both for a Numeric field and for a Text
		/// field.
		/// </summary>
		private static readonly Dictionary<string, Dictionary<DocTypeFieldDataType, string[]>>
			_listDataProperties = new Dictionary<string, Dictionary<DocTypeFieldDataType, string[]>>(StringComparer.Ordinal) {
				{"IAccountQuery", new Dictionary<DocTypeFieldDataType, string[]> {
					{DocTypeFieldDataType.Date, new[] {"TimeCreated","TimeModified"}},
					{DocTypeFieldDataType.Numeric, new[] {"Balance","Sublevel","TotalBalance"}},
					{DocTypeFieldDataType.Text, new[] {"AccountNumber","Balance","BankNumber","Desc","EditSequence","FullName","IsActive","IsTaxAccount","LastCheckNumber","Name","Sublevel","TimeCreated","TimeModified","TotalBalance"}},
				}},
				{"IBillQuery", new Dictionary<DocTypeFieldDataType, string[]> {
					{DocTypeFieldDataType.Date, new[] {"DueDate","TimeCreated","TimeModified","TxnDate"}},
					{DocTypeFieldDataType.Numeric, new[] {"AmountDue","AmountDueInHomeCurrency","OpenAmount","TxnNumber"}},
					{DocTypeFieldDataType.Text, new[] {"AmountDue","AmountDueInHomeCurrency","DueDate","EditSequence","IsPaid","IsTaxIncluded","Memo","OpenAmount","RefNumber","TimeCreated","TimeModified","TxnDate","TxnNumber"}},
				}},
				{"IClassQuery", new Dictionary<DocTypeFieldDataType, string[]> {
					{DocTypeFieldDataType.Date, new[] {"TimeCreated","TimeModified"}},
					{DocTypeFieldDataType.Numeric, new[] {"Sublevel"}},
					{DocTypeFieldDataType.Text, new[] {"EditSequence","FullName","IsActive","Name","Sublevel","TimeCreated","TimeModified"}},
				}},
				{"ICustomerQuery", new Dictionary<DocTypeFieldDataType, string[]> {
					{DocTypeFieldDataType.Date, new[] {"JobEndDate","JobProjectedEndDate","JobStartDate","TimeCreated","TimeModified"}},
					{DocTypeFieldDataType.Numeric, new[] {"Balance","CreditLimit","Sublevel","TotalBalance"}},
					{DocTypeFieldDataType.Text, new[] {"AccountNumber","AltContact","AltPhone","Balance","Cc","CompanyName","Contact","CreditLimit","EditSequence","Email","Fax","FirstName","FullName","IsActive","IsStatementWithParent","JobDesc","JobEndDate","JobProjectedEndDate","JobStartDate","JobTitle","LastName","MiddleName","Mobile","Name","Notes","Pager","Phone","PrintAs","ResaleNumber","Salutation","Sublevel","Suffix","TaxRegistrationNumber","TimeCreated","TimeModified","TotalBalance"}},
				}},
				{"IDateDrivenTermsQuery", new Dictionary<DocTypeFieldDataType, string[]> {
					{DocTypeFieldDataType.Date, new[] {"TimeCreated","TimeModified"}},
					{DocTypeFieldDataType.Numeric, new[] {"DayOfMonthDue","DiscountDayOfMonth","DueNextMonthDays"}},
					{DocTypeFieldDataType.Text, new[] {"DayOfMonthDue","DiscountDayOfMonth","DueNextMonthDays","EditSequence","IsActive","Name","TimeCreated","TimeModified"}},
				}},
				{"IEmployeeQuery", new Dictionary<DocTypeFieldDataType, string[]> {
					{DocTypeFieldDataType.Date, new[] {"AdjustedServiceDate","BirthDate","HiredDate","OriginalHireDate","ReleasedDate","TimeCreated","TimeModified","WorkAuthExpireDate"}},
					{DocTypeFieldDataType.Numeric, new[] {"TargetBonus"}},
					{DocTypeFieldDataType.Text, new[] {"AccountNumber","AdjustedServiceDate","AltPhone","BirthDate","Department","Description","DisabilityDesc","EditSequence","Email","Fax","FirstName","HiredDate","IsActive","JobTitle","LastName","MiddleName","Mobile","Name","Notes","OriginalHireDate","Pager","PagerPIN","Phone","PrintAs","ReleasedDate","SSN","Salutation","Suffix","TargetBonus","TimeCreated","TimeModified","WorkAuthExpireDate"}},
				}},
				{"IPaymentMethodQuery", new Dictionary<DocTypeFieldDataType, string[]> {
					{DocTypeFieldDataType.Date, new[] {"TimeCreated","TimeModified"}},
					{DocTypeFieldDataType.Numeric, Array.Empty<string>()},
					{DocTypeFieldDataType.Text, new[] {"EditSequence","IsActive","Name","TimeCreated","TimeModified"}},
				}},
				{"IPurchaseOrderQuery", new Dictionary<DocTypeFieldDataType, string[]> {
					{DocTypeFieldDataType.Date, new[] {"DueDate","ExpectedDate","TimeCreated","TimeModified","TxnDate"}},
					{DocTypeFieldDataType.Numeric, new[] {"TotalAmount","TotalAmountInHomeCurrency","TxnNumber"}},
					{DocTypeFieldDataType.Text, new[] {"DueDate","EditSequence","ExpectedDate","FOB","IsFullyReceived","IsManuallyClosed","IsTaxIncluded","IsToBeEmailed","IsToBePrinted","Memo","Other1","Other2","RefNumber","TimeCreated","TimeModified","TotalAmount","TotalAmountInHomeCurrency","TxnDate","TxnNumber","VendorMsg"}},
				}},
				{"ISalesTaxCodeQuery", new Dictionary<DocTypeFieldDataType, string[]> {
					{DocTypeFieldDataType.Date, new[] {"TimeCreated","TimeModified"}},
					{DocTypeFieldDataType.Numeric, Array.Empty<string>()},
					{DocTypeFieldDataType.Text, new[] {"Desc","EditSequence","IsActive","IsTaxable","Name","TimeCreated","TimeModified"}},
				}},
				{"IStandardTermsQuery", new Dictionary<DocTypeFieldDataType, string[]> {
					{DocTypeFieldDataType.Date, new[] {"TimeCreated","TimeModified"}},
					{DocTypeFieldDataType.Numeric, new[] {"StdDiscountDays","StdDueDays"}},
					{DocTypeFieldDataType.Text, new[] {"EditSequence","IsActive","Name","StdDiscountDays","StdDueDays","TimeCreated","TimeModified"}},
				}},
				{"IVendorQuery", new Dictionary<DocTypeFieldDataType, string[]> {
					{DocTypeFieldDataType.Date, new[] {"TimeCreated","TimeModified"}},
					{DocTypeFieldDataType.Numeric, new[] {"Balance","CreditLimit"}},
					{DocTypeFieldDataType.Text, new[] {"AccountNumber","AltContact","AltPhone","Balance","Cc","CompanyName","Contact","CreditLimit","EditSequence","Email","Fax","FirstName","IsActive","IsSalesTaxAgency","IsTaxAgency","IsTaxOnTax","IsTaxTrackedOnPurchases","IsTaxTrackedOnSales","IsVendorEligibleFor1099","JobTitle","LastName","MiddleName","Mobile","Name","NameOnCheck","Notes","Pager","Phone","Salutation","Suffix","TaxRegistrationNumber","TimeCreated","TimeModified","VendorTaxIdent"}},
				}},
			};
		/// <summary>
		/// A smaller set than the list-data table. Date is empty for every resource, and
		/// IBillQuery, ICheckQuery and IEmployeeQuery are empty for all three types. Those names
		/// are still returned as known lookup resources but yield no properties for any field type.
		/// </summary>
		private static readonly Dictionary<string, Dictionary<DocTypeFieldDataType, string[]>>
			_lookupProperties = new Dictionary<string, Dictionary<DocTypeFieldDataType, string[]>>(StringComparer.Ordinal) {
				{"IAccountQuery", new Dictionary<DocTypeFieldDataType, string[]> {
					{DocTypeFieldDataType.Date, Array.Empty<string>()},
					{DocTypeFieldDataType.Numeric, new[] {"Balance","TotalBalance"}},
					{DocTypeFieldDataType.Text, new[] {"AccountNumber","Balance","Desc","FullName","Name","TotalBalance"}},
				}},
				{"IBillQuery", new Dictionary<DocTypeFieldDataType, string[]> {
					{DocTypeFieldDataType.Date, Array.Empty<string>()},
					{DocTypeFieldDataType.Numeric, Array.Empty<string>()},
					{DocTypeFieldDataType.Text, Array.Empty<string>()},
				}},
				{"ICheckQuery", new Dictionary<DocTypeFieldDataType, string[]> {
					{DocTypeFieldDataType.Date, Array.Empty<string>()},
					{DocTypeFieldDataType.Numeric, Array.Empty<string>()},
					{DocTypeFieldDataType.Text, Array.Empty<string>()},
				}},
				{"IEmployeeQuery", new Dictionary<DocTypeFieldDataType, string[]> {
					{DocTypeFieldDataType.Date, Array.Empty<string>()},
					{DocTypeFieldDataType.Numeric, Array.Empty<string>()},
					{DocTypeFieldDataType.Text, Array.Empty<string>()},
				}},
				{"IPurchaseOrderQuery", new Dictionary<DocTypeFieldDataType, string[]> {
					{DocTypeFieldDataType.Date, Array.Empty<string>()},
					{DocTypeFieldDataType.Numeric, new[] {"TotalAmount"}},
					{DocTypeFieldDataType.Text, new[] {"RefNumber","TotalAmount","VendorRef"}},
				}},
				{"IVendorQuery", new Dictionary<DocTypeFieldDataType, string[]> {
					{DocTypeFieldDataType.Date, Array.Empty<string>()},
					{DocTypeFieldDataType.Numeric, Array.Empty<string>()},
					{DocTypeFieldDataType.Text, new[] {"Name"}},
				}},
			};

		/// <summary>
		/// Clone makes a new array holding the same strings, so a caller changing an element leaves
		/// _listDataResourceNames intact.
		/// </summary>
		public static string[] GetKnownResourceNamesForListData() {
			return (string[]) _listDataResourceNames.Clone();
		}
		/// <summary>
		/// Same copy-on-return rule as the list-data names, applied to the lookup set.
		/// </summary>
		public static string[] GetKnownResourceNamesForLookups() {
			return (string[]) _lookupResourceNames.Clone();
		}
		/// <summary>
		/// Example: ("IClassQuery", Numeric) returns {"Sublevel"}, while ("ICheckQuery", Text)
		/// returns an empty array because that name has no list-data entry.
		/// </summary>
		public static string[] GetPropertyNamesForListDataResourceByDocTypeFieldDataType(string typeFullName,
				DocTypeFieldDataType fieldDataType) {
			return LookupProperties(_listDataProperties, typeFullName, fieldDataType);
		}
		/// <summary>
		/// Example: ("IVendorQuery", Text) returns {"Name"}; ("IVendorQuery", Numeric) returns an
		/// empty array.
		/// </summary>
		public static string[] GetPropertyNamesForLookupResourceByDocTypeFieldDataType(string typeFullName,
				DocTypeFieldDataType fieldDataType) {
			return LookupProperties(_lookupProperties, typeFullName, fieldDataType);
		}

		/// <summary>
		/// Shared by both public property getters; the table argument is the only thing that
		/// differs between them.
		/// </summary>
		private static string[] LookupProperties(
				Dictionary<string, Dictionary<DocTypeFieldDataType, string[]>> table,
				string typeFullName, DocTypeFieldDataType fieldDataType) {
			// The data type is checked before the name, so an enum value other than these three,
			// including an integer cast to the enum, throws even when typeFullName is null or
			// unknown.
			switch (fieldDataType) {
				case DocTypeFieldDataType.Date:
				case DocTypeFieldDataType.Numeric:
				case DocTypeFieldDataType.Text:
					break;
				default:
					throw new NotImplementedException();
			}
			// The null check must come first because Dictionary.TryGetValue throws on a null key.
			// A missing resource or missing type gives an empty array instead of null, so callers
			// can loop over the result directly. A found array is cloned so callers cannot alter
			// the shared table.
			if (typeFullName != null
					&& table.TryGetValue(typeFullName, out var fieldDataTypeMapping)
					&& fieldDataTypeMapping.TryGetValue(fieldDataType, out var propertyNames))
				return (string[]) propertyNames.Clone();
			else
				return Array.Empty<string>();
		}
	}
}
