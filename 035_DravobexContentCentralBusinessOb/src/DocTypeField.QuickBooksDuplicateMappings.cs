using System.Collections.Generic;

namespace Dravobex.ContentCentral.BusinessObjects
{
	public partial class DocTypeField : esDocTypeField
	{
		/// <summary>
		/// True when each QuickBooks duplicate-check role (vendor, reference number, transaction
		/// date, amount) names a field.
		/// </summary>
		public bool HasAllQBDuplicateMappings()
		{
			return !string.IsNullOrEmpty(QBFieldMappingVendor) &&
				!string.IsNullOrEmpty(QBFieldMappingRefNumber) &&
				!string.IsNullOrEmpty(QBFieldMappingTxnDate) &&
				!string.IsNullOrEmpty(QBFieldMappingAmount);
		}

		/// <summary>
		/// The field name mapped to each role, keyed Vendor, RefNumber, TxnDate and Amount.
		/// </summary>
		public Dictionary<string, string> GetQBDuplicateMappings()
		{
			return new Dictionary<string, string>
			{
				{ "Vendor", QBFieldMappingVendor },
				{ "RefNumber", QBFieldMappingRefNumber },
				{ "TxnDate", QBFieldMappingTxnDate },
				{ "Amount", QBFieldMappingAmount }
			};
		}
	}
}
