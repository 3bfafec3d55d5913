// Stand-in for the QuickBooks Online SDK's Intuit.Ipp.Data: the entities the callers query, list by reflection and create.
using System;
using Newtonsoft.Json;

namespace Intuit.Ipp.Data
{
	/// <summary>
	/// Only value and name are kept: the SDK's ReferenceType also carries a type member, which this
	/// stub lacks, so a reply's type is dropped when read in and never written back.
	/// </summary>
	public class ReferenceType
	{
		[JsonProperty("value")]
		public string Value { get; set; }

		[JsonProperty("name")]
		public string name { get; set; }

		public override string ToString() => Value;
	}

	public class EmailAddress
	{
		public string Address { get; set; }

		public override string ToString() => Address;
	}

	public class ModificationMetaData
	{
		public DateTime CreateTime { get; set; }

		public DateTime LastUpdatedTime { get; set; }
	}

	/// <summary>What every entity carries: its id and when it was made and changed.</summary>
	public abstract class IntuitEntity
	{
		public string Id { get; set; }

		public string SyncToken { get; set; }

		public ModificationMetaData MetaData { get; set; }
	}

	public class Company : IntuitEntity
	{
		public string CompanyName { get; set; }

		public string LegalName { get; set; }
	}

	/// <summary>
	/// Like the other entities here, Account declares only some of the SDK class's members, and
	/// fields a reply has beyond them are dropped on reading. It also lacks the SDK's Specified
	/// flags for Active, SubAccount and the balances, so EntityJson writes all of these on every
	/// Add, false or 0 included.
	/// </summary>
	public class Account : IntuitEntity
	{
		public string Name { get; set; }

		public string AcctNum { get; set; }

		public bool SubAccount { get; set; }

		public ReferenceType ParentRef { get; set; }

		public string Description { get; set; }

		public string FullyQualifiedName { get; set; }

		public bool Active { get; set; }

		public string Classification { get; set; }

		public string AccountType { get; set; }

		public string AccountSubType { get; set; }

		public decimal CurrentBalance { get; set; }

		public decimal CurrentBalanceWithSubAccounts { get; set; }
	}

	public class Budget : IntuitEntity
	{
		public string Name { get; set; }

		public string BudgetType { get; set; }

		public bool Active { get; set; }
	}

	public class Class : IntuitEntity
	{
		public string Name { get; set; }

		public bool SubClass { get; set; }

		public string FullyQualifiedName { get; set; }

		public bool Active { get; set; }
	}

	public class CompanyCurrency : IntuitEntity
	{
		public string Name { get; set; }

		public string Code { get; set; }

		public bool Active { get; set; }
	}

	public class Customer : IntuitEntity
	{
		public string GivenName { get; set; }

		public string MiddleName { get; set; }

		public string FamilyName { get; set; }

		public string Suffix { get; set; }

		public string FullyQualifiedName { get; set; }

		public string CompanyName { get; set; }

		public string DisplayName { get; set; }

		public string PrintOnCheckName { get; set; }

		public bool Active { get; set; }

		public EmailAddress PrimaryEmailAddr { get; set; }
	}

	public class Department : IntuitEntity
	{
		public string Name { get; set; }

		public string FullyQualifiedName { get; set; }

		public bool Active { get; set; }
	}

	public class Employee : IntuitEntity
	{
		public string GivenName { get; set; }

		public string MiddleName { get; set; }

		public string FamilyName { get; set; }

		public string Suffix { get; set; }

		public string DisplayName { get; set; }

		public string PrintOnCheckName { get; set; }

		public bool Active { get; set; }
	}

	public class Item : IntuitEntity
	{
		public string Name { get; set; }

		public string Sku { get; set; }

		public string FullyQualifiedName { get; set; }

		public bool Active { get; set; }

		public string Type { get; set; }
	}

	public class JournalCode : IntuitEntity
	{
		public string Name { get; set; }
	}

	public class PaymentMethod : IntuitEntity
	{
		public string Name { get; set; }

		public bool Active { get; set; }
	}

	public class TaxAgency : IntuitEntity
	{
		public string DisplayName { get; set; }
	}

	public class TaxCode : IntuitEntity
	{
		public string Name { get; set; }

		public string Description { get; set; }

		public bool Active { get; set; }
	}

	public class TaxRate : IntuitEntity
	{
		public string Name { get; set; }

		public string Description { get; set; }

		public bool Active { get; set; }

		public ReferenceType AgencyRef { get; set; }

		public ReferenceType TaxReturnLineRef { get; set; }
	}

	public class TaxService : IntuitEntity
	{
		public string TaxCode { get; set; }
	}

	public class Term : IntuitEntity
	{
		public string Name { get; set; }

		public bool Active { get; set; }
	}

	public class Vendor : IntuitEntity
	{
		public string GivenName { get; set; }

		public string MiddleName { get; set; }

		public string FamilyName { get; set; }

		public string Suffix { get; set; }

		public string CompanyName { get; set; }

		public string DisplayName { get; set; }

		public string PrintOnCheckName { get; set; }

		public bool Active { get; set; }

		public decimal Balance { get; set; }
	}

	public abstract class Transaction : IntuitEntity
	{
		public string DocNumber { get; set; }

		public DateTime TxnDate { get; set; }

		public bool TxnDateSpecified { get; set; }

		public string PrivateNote { get; set; }

		public Line[] Line { get; set; }
	}

	public class Bill : Transaction
	{
		public ReferenceType VendorRef { get; set; }

		public ReferenceType SalesTermRef { get; set; }

		public DateTime DueDate { get; set; }

		public bool DueDateSpecified { get; set; }
	}

	public enum LineDetailTypeEnum
	{
		AccountBasedExpenseLineDetail,
		ItemBasedExpenseLineDetail
	}

	/// <summary>Which member a bare value in an AnyIntuitObject stands for.</summary>
	public enum ItemChoiceType
	{
		UnitPrice
	}

	public class Line
	{
		public string Id { get; set; }

		public string Description { get; set; }

		public decimal Amount { get; set; }

		public bool AmountSpecified { get; set; }

		public LineDetailTypeEnum DetailType { get; set; }

		public bool DetailTypeSpecified { get; set; }

		/// <summary>The line's detail; written under the detail's own type name.</summary>
		public object AnyIntuitObject { get; set; }
	}

	public class AccountBasedExpenseLineDetail
	{
		public ReferenceType AccountRef { get; set; }
	}

	public class MarkupInfo
	{
		public bool PercentBased { get; set; }

		public decimal Percent { get; set; }

		public bool PercentSpecified { get; set; }
	}

	public class ItemBasedExpenseLineDetail
	{
		public ReferenceType ItemRef { get; set; }

		public ReferenceType CustomerRef { get; set; }

		public decimal Qty { get; set; }

		public bool QtySpecified { get; set; }

		public MarkupInfo MarkupInfo { get; set; }

		/// <summary>A bare value written under the name ItemElementName gives.</summary>
		public object AnyIntuitObject { get; set; }

		public ItemChoiceType ItemElementName { get; set; }
	}
}
