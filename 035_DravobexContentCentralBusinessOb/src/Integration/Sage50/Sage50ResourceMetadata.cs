/*
 * Answers which properties of a named Sage 50 resource fit a document-type field of a given data
 * type, using hard-coded tables of property names and CLR types. A request first checks the
 * resource name against the known-name list, then maps the field data type to a set of accepted
 * CLR types, then filters that resource's property table by exact type match and returns the
 * remaining names sorted. The list-data and lookup entry points share one helper, so they give the
 * same answer. The known-name list and the switch of property tables must name the same resources,
 * because only names in the list ever reach the switch.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Schema = Dravobex.ContentCentral.BusinessObjects;

namespace Dravobex.ContentCentral.BusinessObjects.Integration.Sage50
{
	/// <summary>
	///   Sage 50 resource property and type information.
	/// </summary>
	public static class Sage50ResourceMetadata
	{
		/// <summary>
		///   Gets the Sage 50 resource names for list and lookup type data.
		/// </summary>
		public static string[] GetKnownResourceNamesForListAndLookupData()
		{
			// Returns a shallow copy so a caller who edits the result cannot change the shared
			// static array that GetPropertyNames uses for its membership check. Copying the
			// references is enough because strings are immutable. The copy keeps the list's own
			// order, which is not alphabetical, and has one entry per resource, with no
			// duplicates.
			return (string[]) _knownResourceNames.Clone();
		}

		/// <summary>
		///   Gets the Sage resource property names for the specified resource type and field data
		///   type.
		/// </summary>
		/// <param name="fieldDataType">the <see cref="Schema.DocTypeFieldDataType" />.</param>
		public static string[] GetPropertyNamesForListDataResourceByDocTypeFieldDataType(string typeFullName, Schema.DocTypeFieldDataType fieldDataType)
		{
			// Passes straight to the shared helper, so for the same arguments this returns the
			// same names as the lookup variant. An unknown or null resource name gives an empty
			// array.
			return GetPropertyNames(typeFullName, fieldDataType);
		}

		/// <summary>
		///   Gets the Sage resource property names for the specified resource type and field data
		///   type.
		/// </summary>
		/// <param name="fieldDataType">the <see cref="Schema.DocTypeFieldDataType" />.</param>
		public static string[] GetPropertyNamesForLookupResourceByDocTypeFieldDataType(string typeFullName, Schema.DocTypeFieldDataType fieldDataType)
		{
			// Identical to the list-data variant. Both route through GetPropertyNames, so a change
			// there affects both entry points.
			return GetPropertyNames(typeFullName, fieldDataType);
		}

		/// <summary>
		/// The name check runs before the data-type mapping. An unknown name therefore returns an
		/// empty array even when the data type would make the mapping throw. Matching is exact and
		/// case-sensitive, so "customer" returns empty while "Customer" succeeds. A HashSet is used
		/// because each property's type is tested against it once. OrderBy sorts with the default
		/// string comparer, which is culture-sensitive. For example, Customer with Numeric gives
		/// AverageDaysToPayInvoices, Balance, LastInvoiceAmount, LastPaymentAmount, PriceLevel.
		/// </summary>
		private static string[] GetPropertyNames(string typeFullName, Schema.DocTypeFieldDataType fieldDataType)
		{
			// Resource name supported?
			if (typeFullName == null || !_knownResourceNames.Contains(typeFullName))
				return new string[0];

			// Get the supported property types
			var supportedPropertyTypes = new HashSet<Type>(
					GetSupportedResourcePropertyTypesForFieldDataByDocTypeFieldDataType(fieldDataType));

			// Find and return matching property names
			return GetPropertiesForType(typeFullName)
					.Where(x => supportedPropertyTypes.Contains(x.Value))
					.Select(x => x.Key)
					.OrderBy(x => x)
					.ToArray();
		}

		/// <summary>
		/// Maps a field data type to the CLR property types that may hold its value. Text accepts
		/// every type returned by the other two branches plus string. So any property that fits a
		/// Date or Numeric field also fits a Text field.
		/// </summary>
		private static Type[] GetSupportedResourcePropertyTypesForFieldDataByDocTypeFieldDataType(Schema.DocTypeFieldDataType fieldDataType)
		{
			// Only Date, Numeric and Text are handled. Any other value throws, but only after the
			// resource name has passed the known-name check.
			switch (fieldDataType)
			{
				// Date fields take only DateTime and DateTime? properties, so strings and numbers
				// are excluded.
				case Schema.DocTypeFieldDataType.Date:
					return GetSupportedDateTimeDataTypes();

				// Numeric fields take the integer, decimal and floating-point types from
				// GetSupportedNumericDataTypes.
				case Schema.DocTypeFieldDataType.Numeric:
					return GetSupportedNumericDataTypes();

				// Text is the widest case. Because every property type in the tables is string,
				// int, short, decimal, decimal?, DateTime or DateTime?, Text returns every
				// property of a known resource. For example, Account gives Description, ID.
				case Schema.DocTypeFieldDataType.Text:
					// Builds a new array on each call, so the result has no shared state. Its
					// order does not matter because the caller loads it into a HashSet.
					return new[] { typeof(string) }
							.Concat(GetSupportedDateTimeDataTypes())
							.Concat(GetSupportedNumericDataTypes())
							.ToArray();

				// Reached for any enum value other than Date, Numeric or Text.
				default:
					throw new NotImplementedException();
			}
		}

		/// <summary>
		/// Lists both the plain and the nullable form of each numeric type. The filter compares
		/// Type objects exactly, so typeof(decimal?) does not match typeof(decimal) on its own. A
		/// property typed decimal? is accepted only because decimal? is listed too. This matters
		/// for Customer.AverageDaysToPayInvoices.
		/// </summary>
		private static Type[] GetSupportedNumericDataTypes()
		{
			// A new array is created on each call, so callers can never change the shared set.
			return new[]
			{
				typeof(short),
				typeof(short?),
				typeof(ushort),
				typeof(ushort?),
				typeof(int),
				typeof(int?),
				typeof(uint),
				typeof(uint?),
				typeof(long),
				typeof(long?),
				typeof(ulong),
				typeof(ulong?),
				typeof(decimal),
				typeof(decimal?),
				typeof(float),
				typeof(float?),
				typeof(double),
				typeof(double?),
			};
		}

		/// <summary>
		/// As with the numeric set, both forms are needed. DateTime? covers properties such as
		/// DueDate-style fields, and DateTime covers Date and LastSavedAt.
		/// </summary>
		private static Type[] GetSupportedDateTimeDataTypes()
		{
			return new[]
			{
				typeof(DateTime),
				typeof(DateTime?),
			};
		}

		/// <summary>
		/// Returns the name-and-type table for one resource. Each call builds a fresh array.
		/// GetPropertyNames filters the table and sorts it, so the order of entries here has no
		/// effect on results. Every case here has a matching entry in the known-name list, and the
		/// list has no name without a case.
		/// </summary>
		private static KeyValuePair<string, Type>[] GetPropertiesForType(string typeName)
		{
			// The switch on a string compares ordinally and is case-sensitive, which is the same
			// equality the known-name check uses. So a name that passes the check finds its case
			// with the same spelling.
			switch (typeName)
			{
				// Has only string properties. Date and Numeric give empty arrays, and Text gives
				// Description, ID.
				case "Account":
					return new KeyValuePair<string, Type>[]
					{
						new KeyValuePair<string, Type>("Description", typeof(string)),
						new KeyValuePair<string, Type>("ID", typeof(string)), /* Lookup list definition */
					};

				// Date gives LastSavedAt only. Numeric gives SalesTaxType, which is typed int, so
				// it counts as numeric even though its name suggests a code.
				case "ActivityItem":
					return new KeyValuePair<string, Type>[]
					{
						new KeyValuePair<string, Type>("DescriptionForSales", typeof(string)),
						new KeyValuePair<string, Type>("Location", typeof(string)), /* Lookup list definition */
						new KeyValuePair<string, Type>("StockingUnitOfMeasure", typeof(string)), /* Lookup list definition */
						new KeyValuePair<string, Type>("UPC", typeof(string)),
						new KeyValuePair<string, Type>("ID", typeof(string)), /* Lookup list definition */
						new KeyValuePair<string, Type>("Description", typeof(string)),
						new KeyValuePair<string, Type>("Category", typeof(string)), /* Lookup list definition */
						new KeyValuePair<string, Type>("Note", typeof(string)),
						new KeyValuePair<string, Type>("PartNumber", typeof(string)),
						new KeyValuePair<string, Type>("SalesTaxType", typeof(int)),
						new KeyValuePair<string, Type>("LastSavedAt", typeof(DateTime)),
					};

				// Date gives Date, DateSent, LastSavedAt. DateSent is nullable and is matched
				// through DateTime?. Numeric gives Amount, AmountRemaining.
				case "AdvancePayment":
					return new KeyValuePair<string, Type>[]
					{
						new KeyValuePair<string, Type>("AmountRemaining", typeof(decimal)),
						new KeyValuePair<string, Type>("DateSent", typeof(DateTime?)),
						new KeyValuePair<string, Type>("ElectronicIdentifier", typeof(string)),
						new KeyValuePair<string, Type>("FundingAccount", typeof(string)), /* Lookup list definition */
						new KeyValuePair<string, Type>("Date", typeof(DateTime)),
						new KeyValuePair<string, Type>("Amount", typeof(decimal)),
						new KeyValuePair<string, Type>("ReferenceNumber", typeof(string)),
						new KeyValuePair<string, Type>("LastSavedAt", typeof(DateTime)),
					};

				// Date gives Date, LastSavedAt. Numeric gives Amount, AmountRemaining. Text gives
				// all 6 names.
				case "AdvanceReceipt":
					return new KeyValuePair<string, Type>[]
					{
						new KeyValuePair<string, Type>("AmountRemaining", typeof(decimal)),
						new KeyValuePair<string, Type>("PaymentMethod", typeof(string)), /* Lookup list definition */
						new KeyValuePair<string, Type>("Date", typeof(DateTime)),
						new KeyValuePair<string, Type>("Amount", typeof(decimal)),
						new KeyValuePair<string, Type>("ReferenceNumber", typeof(string)),
						new KeyValuePair<string, Type>("LastSavedAt", typeof(DateTime)),
					};

				// Date gives LastSavedAt. Numeric gives MinimumStock, ReorderQuantity,
				// SalesTaxType, Weight. SalesTaxType is int and the other three are decimal.
				case "AssemblyItem":
					return new KeyValuePair<string, Type>[]
					{
						new KeyValuePair<string, Type>("DescriptionForPurchases", typeof(string)),
						new KeyValuePair<string, Type>("DescriptionForSales", typeof(string)),
						new KeyValuePair<string, Type>("Location", typeof(string)), /* Lookup list definition */
						new KeyValuePair<string, Type>("MinimumStock", typeof(decimal)),
						new KeyValuePair<string, Type>("ReorderQuantity", typeof(decimal)),
						new KeyValuePair<string, Type>("StockingUnitOfMeasure", typeof(string)), /* Lookup list definition */
						new KeyValuePair<string, Type>("UPC", typeof(string)),
						new KeyValuePair<string, Type>("Weight", typeof(decimal)),
						new KeyValuePair<string, Type>("ID", typeof(string)), /* Lookup list definition */
						new KeyValuePair<string, Type>("Description", typeof(string)),
						new KeyValuePair<string, Type>("Category", typeof(string)), /* Lookup list definition */
						new KeyValuePair<string, Type>("Note", typeof(string)),
						new KeyValuePair<string, Type>("PartNumber", typeof(string)),
						new KeyValuePair<string, Type>("SalesTaxType", typeof(int)),
						new KeyValuePair<string, Type>("LastSavedAt", typeof(DateTime)),
					};

				// All 3 properties are strings, so only a Text field gets a non-empty result.
				case "Budget":
					return new KeyValuePair<string, Type>[]
					{
						new KeyValuePair<string, Type>("ID", typeof(string)), /* Lookup list definition */
						new KeyValuePair<string, Type>("Description", typeof(string)),
						new KeyValuePair<string, Type>("Note", typeof(string)),
					};

				// This table has the same 11 entries as ActivityItem. Date gives LastSavedAt and
				// Numeric gives SalesTaxType.
				case "ChargeItem":
					return new KeyValuePair<string, Type>[]
					{
						new KeyValuePair<string, Type>("DescriptionForSales", typeof(string)),
						new KeyValuePair<string, Type>("Location", typeof(string)), /* Lookup list definition */
						new KeyValuePair<string, Type>("StockingUnitOfMeasure", typeof(string)), /* Lookup list definition */
						new KeyValuePair<string, Type>("UPC", typeof(string)),
						new KeyValuePair<string, Type>("ID", typeof(string)), /* Lookup list definition */
						new KeyValuePair<string, Type>("Description", typeof(string)),
						new KeyValuePair<string, Type>("Category", typeof(string)), /* Lookup list definition */
						new KeyValuePair<string, Type>("Note", typeof(string)),
						new KeyValuePair<string, Type>("PartNumber", typeof(string)),
						new KeyValuePair<string, Type>("SalesTaxType", typeof(int)),
						new KeyValuePair<string, Type>("LastSavedAt", typeof(DateTime)),
					};

				// Date gives CustomerSince, LastInvoiceDate, LastPaymentDate, LastSavedAt,
				// LastStatementDate. This mixes nullable dates with the non-nullable LastSavedAt.
				// PriceLevel is short and AverageDaysToPayInvoices is decimal?, and both appear
				// under Numeric.
				case "Customer":
					return new KeyValuePair<string, Type>[]
					{
						new KeyValuePair<string, Type>("Balance", typeof(decimal)),
						new KeyValuePair<string, Type>("Category", typeof(string)), /* Lookup list definition */
						new KeyValuePair<string, Type>("CustomerSince", typeof(DateTime?)),
						new KeyValuePair<string, Type>("Name", typeof(string)),
						new KeyValuePair<string, Type>("Email", typeof(string)),
						new KeyValuePair<string, Type>("ID", typeof(string)), /* Lookup list definition */
						new KeyValuePair<string, Type>("LastInvoiceAmount", typeof(decimal)),
						new KeyValuePair<string, Type>("LastInvoiceDate", typeof(DateTime?)),
						new KeyValuePair<string, Type>("LastPaymentAmount", typeof(decimal)),
						new KeyValuePair<string, Type>("LastPaymentDate", typeof(DateTime?)),
						new KeyValuePair<string, Type>("LastStatementDate", typeof(DateTime?)),
						new KeyValuePair<string, Type>("OpenPurchaseOrderNumber", typeof(string)),
						new KeyValuePair<string, Type>("AccountNumber", typeof(string)),
						new KeyValuePair<string, Type>("PaymentMethod", typeof(string)), /* Lookup list definition */
						new KeyValuePair<string, Type>("PriceLevel", typeof(short)),
						new KeyValuePair<string, Type>("ResaleNumber", typeof(string)),
						new KeyValuePair<string, Type>("ShipVia", typeof(string)), /* Lookup list definition */
						new KeyValuePair<string, Type>("WebSiteURL", typeof(string)),
						new KeyValuePair<string, Type>("LastSavedAt", typeof(DateTime)),
						new KeyValuePair<string, Type>("AverageDaysToPayInvoices", typeof(decimal?)),
					};

				// Date gives Date, DateDue, DiscountDate, LastSavedAt. Numeric gives Amount,
				// AmountDue, DiscountAmount, FreightAmount, SalesTaxAmount. Text gives all 16.
				case "CustomerCreditMemo":
					return new KeyValuePair<string, Type>[]
					{
						new KeyValuePair<string, Type>("AmountDue", typeof(decimal)),
						new KeyValuePair<string, Type>("CustomerNote", typeof(string)),
						new KeyValuePair<string, Type>("CustomerPurchaseOrderNumber", typeof(string)),
						new KeyValuePair<string, Type>("DateDue", typeof(DateTime?)),
						new KeyValuePair<string, Type>("DiscountAmount", typeof(decimal)),
						new KeyValuePair<string, Type>("DiscountDate", typeof(DateTime?)),
						new KeyValuePair<string, Type>("FreightAmount", typeof(decimal)),
						new KeyValuePair<string, Type>("InternalNote", typeof(string)),
						new KeyValuePair<string, Type>("ReturnAuthorization", typeof(string)),
						new KeyValuePair<string, Type>("SalesTaxAmount", typeof(decimal)),
						new KeyValuePair<string, Type>("StatementNote", typeof(string)),
						new KeyValuePair<string, Type>("TermsDescription", typeof(string)), /* Lookup list definition */
						new KeyValuePair<string, Type>("Date", typeof(DateTime)),
						new KeyValuePair<string, Type>("Amount", typeof(decimal)),
						new KeyValuePair<string, Type>("ReferenceNumber", typeof(string)),
						new KeyValuePair<string, Type>("LastSavedAt", typeof(DateTime)),
					};

				// This table has 5 entries. Date gives Date, LastSavedAt, and Numeric gives
				// Amount, AmountRemaining. VendorReceipt has the same table.
				case "CustomerPayment":
					return new KeyValuePair<string, Type>[]
					{
						new KeyValuePair<string, Type>("AmountRemaining", typeof(decimal)),
						new KeyValuePair<string, Type>("Date", typeof(DateTime)),
						new KeyValuePair<string, Type>("Amount", typeof(decimal)),
						new KeyValuePair<string, Type>("ReferenceNumber", typeof(string)),
						new KeyValuePair<string, Type>("LastSavedAt", typeof(DateTime)),
					};

				// Date gives LastSavedAt and Numeric gives SalesTaxType. The rest of the 9
				// properties are strings.
				case "DescriptionOnlyItem":
					return new KeyValuePair<string, Type>[]
					{
						new KeyValuePair<string, Type>("DescriptionForPurchases", typeof(string)),
						new KeyValuePair<string, Type>("DescriptionForSales", typeof(string)),
						new KeyValuePair<string, Type>("ID", typeof(string)), /* Lookup list definition */
						new KeyValuePair<string, Type>("Description", typeof(string)),
						new KeyValuePair<string, Type>("Category", typeof(string)), /* Lookup list definition */
						new KeyValuePair<string, Type>("Note", typeof(string)),
						new KeyValuePair<string, Type>("PartNumber", typeof(string)),
						new KeyValuePair<string, Type>("SalesTaxType", typeof(int)),
						new KeyValuePair<string, Type>("LastSavedAt", typeof(DateTime)),
					};

				// Has only string properties, so Date and Numeric return empty arrays.
				case "Employee":
					return new KeyValuePair<string, Type>[]
					{
						new KeyValuePair<string, Type>("Email", typeof(string)),
						new KeyValuePair<string, Type>("Name", typeof(string)),
						new KeyValuePair<string, Type>("ID", typeof(string)), /* Lookup list definition */
					};

				// Text returns Amount, Date, LastSavedAt, ReferenceNumber in that sorted order.
				// Date drops Amount and ReferenceNumber.
				case "GeneralJournalEntry":
					return new KeyValuePair<string, Type>[]
					{
						new KeyValuePair<string, Type>("Date", typeof(DateTime)),
						new KeyValuePair<string, Type>("Amount", typeof(decimal)),
						new KeyValuePair<string, Type>("ReferenceNumber", typeof(string)),
						new KeyValuePair<string, Type>("LastSavedAt", typeof(DateTime)),
					};

				// Date gives LastSavedAt and Numeric gives SalesTaxType. Text gives all 7.
				case "InventoryItem":
					return new KeyValuePair<string, Type>[]
					{
						new KeyValuePair<string, Type>("ID", typeof(string)), /* Lookup list definition */
						new KeyValuePair<string, Type>("Description", typeof(string)),
						new KeyValuePair<string, Type>("Category", typeof(string)), /* Lookup list definition */
						new KeyValuePair<string, Type>("Note", typeof(string)),
						new KeyValuePair<string, Type>("PartNumber", typeof(string)),
						new KeyValuePair<string, Type>("SalesTaxType", typeof(int)),
						new KeyValuePair<string, Type>("LastSavedAt", typeof(DateTime)),
					};

				// Has two string properties. Text gives Description, ID, and the other types give
				// empty arrays.
				case "Job":
					return new KeyValuePair<string, Type>[]
					{
						new KeyValuePair<string, Type>("ID", typeof(string)), /* Lookup list definition */
						new KeyValuePair<string, Type>("Description", typeof(string)),
					};

				// Has the same 12 entries as ServiceItem. Numeric gives only SalesTaxType because
				// this table has no Weight or stock quantities.
				case "LaborItem":
					return new KeyValuePair<string, Type>[]
					{
						new KeyValuePair<string, Type>("DescriptionForPurchases", typeof(string)),
						new KeyValuePair<string, Type>("DescriptionForSales", typeof(string)),
						new KeyValuePair<string, Type>("Location", typeof(string)), /* Lookup list definition */
						new KeyValuePair<string, Type>("StockingUnitOfMeasure", typeof(string)), /* Lookup list definition */
						new KeyValuePair<string, Type>("UPC", typeof(string)),
						new KeyValuePair<string, Type>("ID", typeof(string)), /* Lookup list definition */
						new KeyValuePair<string, Type>("Description", typeof(string)),
						new KeyValuePair<string, Type>("Category", typeof(string)), /* Lookup list definition */
						new KeyValuePair<string, Type>("Note", typeof(string)),
						new KeyValuePair<string, Type>("PartNumber", typeof(string)),
						new KeyValuePair<string, Type>("SalesTaxType", typeof(int)),
						new KeyValuePair<string, Type>("LastSavedAt", typeof(DateTime)),
					};

				// Has Weight but no UPC. Numeric gives SalesTaxType, Weight, and Date gives
				// LastSavedAt.
				case "MasterStockItem":
					return new KeyValuePair<string, Type>[]
					{
						new KeyValuePair<string, Type>("DescriptionForPurchases", typeof(string)),
						new KeyValuePair<string, Type>("DescriptionForSales", typeof(string)),
						new KeyValuePair<string, Type>("Location", typeof(string)), /* Lookup list definition */
						new KeyValuePair<string, Type>("StockingUnitOfMeasure", typeof(string)), /* Lookup list definition */
						new KeyValuePair<string, Type>("Weight", typeof(decimal)),
						new KeyValuePair<string, Type>("ID", typeof(string)), /* Lookup list definition */
						new KeyValuePair<string, Type>("Description", typeof(string)),
						new KeyValuePair<string, Type>("Category", typeof(string)), /* Lookup list definition */
						new KeyValuePair<string, Type>("Note", typeof(string)),
						new KeyValuePair<string, Type>("PartNumber", typeof(string)),
						new KeyValuePair<string, Type>("SalesTaxType", typeof(int)),
						new KeyValuePair<string, Type>("LastSavedAt", typeof(DateTime)),
					};

				// Has both UPC and Weight, making 13 entries. Numeric gives SalesTaxType, Weight.
				case "NonStockItem":
					return new KeyValuePair<string, Type>[]
					{
						new KeyValuePair<string, Type>("DescriptionForPurchases", typeof(string)),
						new KeyValuePair<string, Type>("DescriptionForSales", typeof(string)),
						new KeyValuePair<string, Type>("Location", typeof(string)), /* Lookup list definition */
						new KeyValuePair<string, Type>("StockingUnitOfMeasure", typeof(string)), /* Lookup list definition */
						new KeyValuePair<string, Type>("UPC", typeof(string)),
						new KeyValuePair<string, Type>("Weight", typeof(decimal)),
						new KeyValuePair<string, Type>("ID", typeof(string)), /* Lookup list definition */
						new KeyValuePair<string, Type>("Description", typeof(string)),
						new KeyValuePair<string, Type>("Category", typeof(string)), /* Lookup list definition */
						new KeyValuePair<string, Type>("Note", typeof(string)),
						new KeyValuePair<string, Type>("PartNumber", typeof(string)),
						new KeyValuePair<string, Type>("SalesTaxType", typeof(int)),
						new KeyValuePair<string, Type>("LastSavedAt", typeof(DateTime)),
					};

				// Date gives Date, DateSent, LastSavedAt. Numeric gives only Amount, because Memo
				// and the identifiers are strings.
				case "Payment":
					return new KeyValuePair<string, Type>[]
					{
						new KeyValuePair<string, Type>("DateSent", typeof(DateTime?)),
						new KeyValuePair<string, Type>("ElectronicIdentifier", typeof(string)),
						new KeyValuePair<string, Type>("FundingAccount", typeof(string)), /* Lookup list definition */
						new KeyValuePair<string, Type>("Memo", typeof(string)),
						new KeyValuePair<string, Type>("PaymentMethod", typeof(string)), /* Lookup list definition */
						new KeyValuePair<string, Type>("Date", typeof(DateTime)),
						new KeyValuePair<string, Type>("Amount", typeof(decimal)),
						new KeyValuePair<string, Type>("ReferenceNumber", typeof(string)),
						new KeyValuePair<string, Type>("LastSavedAt", typeof(DateTime)),
					};

				// Has the same 16 entries as SalesOrder. Date gives Date, DiscountDate,
				// LastSavedAt, ShipByDate, ShipDate. Numeric gives Amount, DiscountAmount,
				// FreightAmount, SalesTaxAmount.
				case "Proposal":
					return new KeyValuePair<string, Type>[]
					{
						new KeyValuePair<string, Type>("CustomerNote", typeof(string)),
						new KeyValuePair<string, Type>("CustomerPurchaseOrderNumber", typeof(string)),
						new KeyValuePair<string, Type>("DiscountAmount", typeof(decimal)),
						new KeyValuePair<string, Type>("DiscountDate", typeof(DateTime?)),
						new KeyValuePair<string, Type>("FreightAmount", typeof(decimal)),
						new KeyValuePair<string, Type>("InternalNote", typeof(string)),
						new KeyValuePair<string, Type>("SalesTaxAmount", typeof(decimal)),
						new KeyValuePair<string, Type>("ShipByDate", typeof(DateTime?)),
						new KeyValuePair<string, Type>("ShipDate", typeof(DateTime?)),
						new KeyValuePair<string, Type>("ShipVia", typeof(string)), /* Lookup list definition */
						new KeyValuePair<string, Type>("StatementNote", typeof(string)),
						new KeyValuePair<string, Type>("TermsDescription", typeof(string)), /* Lookup list definition */
						new KeyValuePair<string, Type>("Date", typeof(DateTime)),
						new KeyValuePair<string, Type>("Amount", typeof(decimal)),
						new KeyValuePair<string, Type>("ReferenceNumber", typeof(string)),
						new KeyValuePair<string, Type>("LastSavedAt", typeof(DateTime)),
					};

				// WaitingForBill is typed int, so Numeric gives Amount, AmountDue, DiscountAmount,
				// WaitingForBill. Date gives Date, DateDue, DiscountDate, LastSavedAt.
				case "PurchaseInvoice":
					return new KeyValuePair<string, Type>[]
					{
						new KeyValuePair<string, Type>("CustomerSalesOrderNumber", typeof(string)),
						new KeyValuePair<string, Type>("DateDue", typeof(DateTime?)),
						new KeyValuePair<string, Type>("DiscountAmount", typeof(decimal)),
						new KeyValuePair<string, Type>("DiscountDate", typeof(DateTime?)),
						new KeyValuePair<string, Type>("InternalNote", typeof(string)),
						new KeyValuePair<string, Type>("ShipVia", typeof(string)), /* Lookup list definition */
						new KeyValuePair<string, Type>("TermsDescription", typeof(string)), /* Lookup list definition */
						new KeyValuePair<string, Type>("WaitingForBill", typeof(int)),
						new KeyValuePair<string, Type>("AmountDue", typeof(decimal)),
						new KeyValuePair<string, Type>("Date", typeof(DateTime)),
						new KeyValuePair<string, Type>("Amount", typeof(decimal)),
						new KeyValuePair<string, Type>("ReferenceNumber", typeof(string)),
						new KeyValuePair<string, Type>("LastSavedAt", typeof(DateTime)),
					};

				// Date gives Date, GoodThroughDate, LastSavedAt. Numeric gives Amount,
				// DiscountAmount.
				case "PurchaseOrder":
					return new KeyValuePair<string, Type>[]
					{
						new KeyValuePair<string, Type>("DiscountAmount", typeof(decimal)),
						new KeyValuePair<string, Type>("GoodThroughDate", typeof(DateTime?)),
						new KeyValuePair<string, Type>("InternalNote", typeof(string)),
						new KeyValuePair<string, Type>("ShipVia", typeof(string)), /* Lookup list definition */
						new KeyValuePair<string, Type>("TermsDescription", typeof(string)), /* Lookup list definition */
						new KeyValuePair<string, Type>("VendorNote", typeof(string)),
						new KeyValuePair<string, Type>("Date", typeof(DateTime)),
						new KeyValuePair<string, Type>("Amount", typeof(decimal)),
						new KeyValuePair<string, Type>("ReferenceNumber", typeof(string)),
						new KeyValuePair<string, Type>("LastSavedAt", typeof(DateTime)),
					};

				// Date gives Date, DiscountDate, GoodThroughDate, LastSavedAt. Numeric gives
				// Amount, DiscountAmount, FreightAmount, SalesTaxAmount.
				case "Quote":
					return new KeyValuePair<string, Type>[]
					{
						new KeyValuePair<string, Type>("CustomerNote", typeof(string)),
						new KeyValuePair<string, Type>("CustomerPurchaseOrderNumber", typeof(string)),
						new KeyValuePair<string, Type>("DiscountAmount", typeof(decimal)),
						new KeyValuePair<string, Type>("DiscountDate", typeof(DateTime?)),
						new KeyValuePair<string, Type>("FreightAmount", typeof(decimal)),
						new KeyValuePair<string, Type>("GoodThroughDate", typeof(DateTime?)),
						new KeyValuePair<string, Type>("InternalNote", typeof(string)),
						new KeyValuePair<string, Type>("SalesTaxAmount", typeof(decimal)),
						new KeyValuePair<string, Type>("ShipVia", typeof(string)), /* Lookup list definition */
						new KeyValuePair<string, Type>("StatementNote", typeof(string)),
						new KeyValuePair<string, Type>("TermsDescription", typeof(string)), /* Lookup list definition */
						new KeyValuePair<string, Type>("Date", typeof(DateTime)),
						new KeyValuePair<string, Type>("Amount", typeof(decimal)),
						new KeyValuePair<string, Type>("ReferenceNumber", typeof(string)),
						new KeyValuePair<string, Type>("LastSavedAt", typeof(DateTime)),
					};

				// ReceiptNumber and DepositTicketID are strings, so they appear only for Text.
				// Numeric gives Amount, SalesTaxAmount.
				case "Receipt":
					return new KeyValuePair<string, Type>[]
					{
						new KeyValuePair<string, Type>("PaymentMethod", typeof(string)), /* Lookup list definition */
						new KeyValuePair<string, Type>("DepositTicketID", typeof(string)),
						new KeyValuePair<string, Type>("SalesTaxAmount", typeof(decimal)),
						new KeyValuePair<string, Type>("ReceiptNumber", typeof(string)),
						new KeyValuePair<string, Type>("Date", typeof(DateTime)),
						new KeyValuePair<string, Type>("Amount", typeof(decimal)),
						new KeyValuePair<string, Type>("ReferenceNumber", typeof(string)),
						new KeyValuePair<string, Type>("LastSavedAt", typeof(DateTime)),
					};

				// This is the largest transaction table, with 17 entries. Date gives Date,
				// DateDue, DiscountDate, LastSavedAt, ShipDate. Numeric gives Amount, AmountDue,
				// DiscountAmount, FreightAmount, SalesTaxAmount.
				case "SalesInvoice":
					return new KeyValuePair<string, Type>[]
					{
						new KeyValuePair<string, Type>("AmountDue", typeof(decimal)),
						new KeyValuePair<string, Type>("CustomerNote", typeof(string)),
						new KeyValuePair<string, Type>("CustomerPurchaseOrderNumber", typeof(string)),
						new KeyValuePair<string, Type>("DateDue", typeof(DateTime?)),
						new KeyValuePair<string, Type>("DiscountAmount", typeof(decimal)),
						new KeyValuePair<string, Type>("DiscountDate", typeof(DateTime?)),
						new KeyValuePair<string, Type>("FreightAmount", typeof(decimal)),
						new KeyValuePair<string, Type>("InternalNote", typeof(string)),
						new KeyValuePair<string, Type>("SalesTaxAmount", typeof(decimal)),
						new KeyValuePair<string, Type>("ShipDate", typeof(DateTime?)),
						new KeyValuePair<string, Type>("ShipVia", typeof(string)), /* Lookup list definition */
						new KeyValuePair<string, Type>("StatementNote", typeof(string)),
						new KeyValuePair<string, Type>("TermsDescription", typeof(string)), /* Lookup list definition */
						new KeyValuePair<string, Type>("Date", typeof(DateTime)),
						new KeyValuePair<string, Type>("Amount", typeof(decimal)),
						new KeyValuePair<string, Type>("ReferenceNumber", typeof(string)),
						new KeyValuePair<string, Type>("LastSavedAt", typeof(DateTime)),
					};

				// Same entries as Proposal, so any filter gives the same names for both.
				case "SalesOrder":
					return new KeyValuePair<string, Type>[]
					{
						new KeyValuePair<string, Type>("CustomerNote", typeof(string)),
						new KeyValuePair<string, Type>("CustomerPurchaseOrderNumber", typeof(string)),
						new KeyValuePair<string, Type>("DiscountAmount", typeof(decimal)),
						new KeyValuePair<string, Type>("DiscountDate", typeof(DateTime?)),
						new KeyValuePair<string, Type>("FreightAmount", typeof(decimal)),
						new KeyValuePair<string, Type>("InternalNote", typeof(string)),
						new KeyValuePair<string, Type>("SalesTaxAmount", typeof(decimal)),
						new KeyValuePair<string, Type>("ShipByDate", typeof(DateTime?)),
						new KeyValuePair<string, Type>("ShipDate", typeof(DateTime?)),
						new KeyValuePair<string, Type>("ShipVia", typeof(string)), /* Lookup list definition */
						new KeyValuePair<string, Type>("StatementNote", typeof(string)),
						new KeyValuePair<string, Type>("TermsDescription", typeof(string)), /* Lookup list definition */
						new KeyValuePair<string, Type>("Date", typeof(DateTime)),
						new KeyValuePair<string, Type>("Amount", typeof(decimal)),
						new KeyValuePair<string, Type>("ReferenceNumber", typeof(string)),
						new KeyValuePair<string, Type>("LastSavedAt", typeof(DateTime)),
					};

				// Has two string properties, so only Text gives a non-empty result.
				case "SalesTaxAgency":
					return new KeyValuePair<string, Type>[]
					{
						new KeyValuePair<string, Type>("ID", typeof(string)), /* Lookup list definition */
						new KeyValuePair<string, Type>("Description", typeof(string)),
					};

				// Same names as SalesTaxAgency, listed in the other order. The final sort makes
				// that order irrelevant.
				case "SalesTaxCode":
					return new KeyValuePair<string, Type>[]
					{
						new KeyValuePair<string, Type>("Description", typeof(string)),
						new KeyValuePair<string, Type>("ID", typeof(string)), /* Lookup list definition */
					};

				// Same 15 entries as AssemblyItem, SerializedStockItem and StockItem. Numeric
				// gives MinimumStock, ReorderQuantity, SalesTaxType, Weight.
				case "SerializedAssemblyItem":
					return new KeyValuePair<string, Type>[]
					{
						new KeyValuePair<string, Type>("DescriptionForPurchases", typeof(string)),
						new KeyValuePair<string, Type>("DescriptionForSales", typeof(string)),
						new KeyValuePair<string, Type>("Location", typeof(string)), /* Lookup list definition */
						new KeyValuePair<string, Type>("MinimumStock", typeof(decimal)),
						new KeyValuePair<string, Type>("ReorderQuantity", typeof(decimal)),
						new KeyValuePair<string, Type>("StockingUnitOfMeasure", typeof(string)), /* Lookup list definition */
						new KeyValuePair<string, Type>("UPC", typeof(string)),
						new KeyValuePair<string, Type>("Weight", typeof(decimal)),
						new KeyValuePair<string, Type>("ID", typeof(string)), /* Lookup list definition */
						new KeyValuePair<string, Type>("Description", typeof(string)),
						new KeyValuePair<string, Type>("Category", typeof(string)), /* Lookup list definition */
						new KeyValuePair<string, Type>("Note", typeof(string)),
						new KeyValuePair<string, Type>("PartNumber", typeof(string)),
						new KeyValuePair<string, Type>("SalesTaxType", typeof(int)),
						new KeyValuePair<string, Type>("LastSavedAt", typeof(DateTime)),
					};

				// Same 15 entries as StockItem. Date gives LastSavedAt.
				case "SerializedStockItem":
					return new KeyValuePair<string, Type>[]
					{
						new KeyValuePair<string, Type>("DescriptionForPurchases", typeof(string)),
						new KeyValuePair<string, Type>("DescriptionForSales", typeof(string)),
						new KeyValuePair<string, Type>("Location", typeof(string)), /* Lookup list definition */
						new KeyValuePair<string, Type>("MinimumStock", typeof(decimal)),
						new KeyValuePair<string, Type>("ReorderQuantity", typeof(decimal)),
						new KeyValuePair<string, Type>("StockingUnitOfMeasure", typeof(string)), /* Lookup list definition */
						new KeyValuePair<string, Type>("UPC", typeof(string)),
						new KeyValuePair<string, Type>("Weight", typeof(decimal)),
						new KeyValuePair<string, Type>("ID", typeof(string)), /* Lookup list definition */
						new KeyValuePair<string, Type>("Description", typeof(string)),
						new KeyValuePair<string, Type>("Category", typeof(string)), /* Lookup list definition */
						new KeyValuePair<string, Type>("Note", typeof(string)),
						new KeyValuePair<string, Type>("PartNumber", typeof(string)),
						new KeyValuePair<string, Type>("SalesTaxType", typeof(int)),
						new KeyValuePair<string, Type>("LastSavedAt", typeof(DateTime)),
					};

				// Same 12 entries as LaborItem. Numeric gives SalesTaxType only.
				case "ServiceItem":
					return new KeyValuePair<string, Type>[]
					{
						new KeyValuePair<string, Type>("DescriptionForPurchases", typeof(string)),
						new KeyValuePair<string, Type>("DescriptionForSales", typeof(string)),
						new KeyValuePair<string, Type>("Location", typeof(string)), /* Lookup list definition */
						new KeyValuePair<string, Type>("StockingUnitOfMeasure", typeof(string)), /* Lookup list definition */
						new KeyValuePair<string, Type>("UPC", typeof(string)),
						new KeyValuePair<string, Type>("ID", typeof(string)), /* Lookup list definition */
						new KeyValuePair<string, Type>("Description", typeof(string)),
						new KeyValuePair<string, Type>("Category", typeof(string)), /* Lookup list definition */
						new KeyValuePair<string, Type>("Note", typeof(string)),
						new KeyValuePair<string, Type>("PartNumber", typeof(string)),
						new KeyValuePair<string, Type>("SalesTaxType", typeof(int)),
						new KeyValuePair<string, Type>("LastSavedAt", typeof(DateTime)),
					};

				// Same 15 entries as AssemblyItem. Text gives all of them in alphabetical order,
				// starting with Category, Description, DescriptionForPurchases.
				case "StockItem":
					return new KeyValuePair<string, Type>[]
					{
						new KeyValuePair<string, Type>("DescriptionForPurchases", typeof(string)),
						new KeyValuePair<string, Type>("DescriptionForSales", typeof(string)),
						new KeyValuePair<string, Type>("Location", typeof(string)), /* Lookup list definition */
						new KeyValuePair<string, Type>("MinimumStock", typeof(decimal)),
						new KeyValuePair<string, Type>("ReorderQuantity", typeof(decimal)),
						new KeyValuePair<string, Type>("StockingUnitOfMeasure", typeof(string)), /* Lookup list definition */
						new KeyValuePair<string, Type>("UPC", typeof(string)),
						new KeyValuePair<string, Type>("Weight", typeof(decimal)),
						new KeyValuePair<string, Type>("ID", typeof(string)), /* Lookup list definition */
						new KeyValuePair<string, Type>("Description", typeof(string)),
						new KeyValuePair<string, Type>("Category", typeof(string)), /* Lookup list definition */
						new KeyValuePair<string, Type>("Note", typeof(string)),
						new KeyValuePair<string, Type>("PartNumber", typeof(string)),
						new KeyValuePair<string, Type>("SalesTaxType", typeof(int)),
						new KeyValuePair<string, Type>("LastSavedAt", typeof(DateTime)),
					};

				// This is the StockItem table plus MasterItemID, which is a string and so appears
				// only for Text. That makes 16 entries. Numeric gives MinimumStock,
				// ReorderQuantity, SalesTaxType, Weight.
				case "SubStockItem":
					return new KeyValuePair<string, Type>[]
					{
						new KeyValuePair<string, Type>("DescriptionForPurchases", typeof(string)),
						new KeyValuePair<string, Type>("DescriptionForSales", typeof(string)),
						new KeyValuePair<string, Type>("Location", typeof(string)), /* Lookup list definition */
						new KeyValuePair<string, Type>("MasterItemID", typeof(string)), /* Lookup list definition */
						new KeyValuePair<string, Type>("MinimumStock", typeof(decimal)),
						new KeyValuePair<string, Type>("ReorderQuantity", typeof(decimal)),
						new KeyValuePair<string, Type>("StockingUnitOfMeasure", typeof(string)), /* Lookup list definition */
						new KeyValuePair<string, Type>("UPC", typeof(string)),
						new KeyValuePair<string, Type>("Weight", typeof(decimal)),
						new KeyValuePair<string, Type>("ID", typeof(string)), /* Lookup list definition */
						new KeyValuePair<string, Type>("Description", typeof(string)),
						new KeyValuePair<string, Type>("Category", typeof(string)), /* Lookup list definition */
						new KeyValuePair<string, Type>("Note", typeof(string)),
						new KeyValuePair<string, Type>("PartNumber", typeof(string)),
						new KeyValuePair<string, Type>("SalesTaxType", typeof(int)),
						new KeyValuePair<string, Type>("LastSavedAt", typeof(DateTime)),
					};

				// Date gives LastInvoiceDate, LastPaymentDate, LastSavedAt, VendorSince. Numeric
				// gives Balance, LastInvoiceAmount, LastPaymentAmount. Unlike Customer, this table
				// has no PriceLevel or AverageDaysToPayInvoices.
				case "Vendor":
					return new KeyValuePair<string, Type>[]
					{
						new KeyValuePair<string, Type>("AccountNumber", typeof(string)),
						new KeyValuePair<string, Type>("Balance", typeof(decimal)),
						new KeyValuePair<string, Type>("Category", typeof(string)), /* Lookup list definition */
						new KeyValuePair<string, Type>("Email", typeof(string)),
						new KeyValuePair<string, Type>("ID", typeof(string)), /* Lookup list definition */
						new KeyValuePair<string, Type>("LastInvoiceAmount", typeof(decimal)),
						new KeyValuePair<string, Type>("LastInvoiceDate", typeof(DateTime?)),
						new KeyValuePair<string, Type>("LastPaymentAmount", typeof(decimal)),
						new KeyValuePair<string, Type>("LastPaymentDate", typeof(DateTime?)),
						new KeyValuePair<string, Type>("Name", typeof(string)),
						new KeyValuePair<string, Type>("PaymentMethod", typeof(string)), /* Lookup list definition */
						new KeyValuePair<string, Type>("ShipVia", typeof(string)), /* Lookup list definition */
						new KeyValuePair<string, Type>("TaxIDNumber", typeof(string)),
						new KeyValuePair<string, Type>("VendorSince", typeof(DateTime?)),
						new KeyValuePair<string, Type>("WebSiteURL", typeof(string)),
						new KeyValuePair<string, Type>("LastSavedAt", typeof(DateTime)),
					};

				// Date gives Date, DateDue, DiscountDate, LastSavedAt. Numeric gives Amount,
				// AmountDue, DiscountAmount.
				case "VendorCreditMemo":
					return new KeyValuePair<string, Type>[]
					{
						new KeyValuePair<string, Type>("DateDue", typeof(DateTime?)),
						new KeyValuePair<string, Type>("DiscountAmount", typeof(decimal)),
						new KeyValuePair<string, Type>("DiscountDate", typeof(DateTime?)),
						new KeyValuePair<string, Type>("InternalNote", typeof(string)),
						new KeyValuePair<string, Type>("ReturnAuthorization", typeof(string)),
						new KeyValuePair<string, Type>("TermsDescription", typeof(string)), /* Lookup list definition */
						new KeyValuePair<string, Type>("AmountDue", typeof(decimal)),
						new KeyValuePair<string, Type>("Date", typeof(DateTime)),
						new KeyValuePair<string, Type>("Amount", typeof(decimal)),
						new KeyValuePair<string, Type>("ReferenceNumber", typeof(string)),
						new KeyValuePair<string, Type>("LastSavedAt", typeof(DateTime)),
					};

				// Same 5 entries as CustomerPayment. Numeric gives Amount, AmountRemaining.
				case "VendorReceipt":
					return new KeyValuePair<string, Type>[]
					{
						new KeyValuePair<string, Type>("AmountRemaining", typeof(decimal)),
						new KeyValuePair<string, Type>("Date", typeof(DateTime)),
						new KeyValuePair<string, Type>("Amount", typeof(decimal)),
						new KeyValuePair<string, Type>("ReferenceNumber", typeof(string)),
						new KeyValuePair<string, Type>("LastSavedAt", typeof(DateTime)),
					};
			}
			// Reached only for a name with no case above. GetPropertyNames rejects names outside
			// the known-name list first, so this is hit from there only if that list gains a name
			// with no matching case here.
			throw new NotImplementedException();
		}

		/// <summary>
		///   WARNING: This array must match the array returned by
		///            GetPropertiesForType().
		/// </summary>
		private static readonly string[] _knownResourceNames =
		{
				"Account",
				"AdvancePayment",
				"AdvanceReceipt",
				"Budget",
				"CustomerPayment",
				"CustomerCreditMemo",
				"InventoryItem",
				"DescriptionOnlyItem",
				"Employee",
				"GeneralJournalEntry",
				"ActivityItem",
				"AssemblyItem",
				"ChargeItem",
				"LaborItem",
				"MasterStockItem",
				"NonStockItem",
				"Payment",
				"Proposal",
				"PurchaseInvoice",
				"PurchaseOrder",
				"Receipt",
				"SalesInvoice",
				"Job",
				"Quote",
				"SalesOrder",
				"SalesTaxAgency",
				"SalesTaxCode",
				"SerializedAssemblyItem",
				"SerializedStockItem",
				"ServiceItem",
				"StockItem",
				"SubStockItem",
				"Customer",
				"Vendor",
				"VendorCreditMemo",
				"VendorReceipt",
		};
	}
}
