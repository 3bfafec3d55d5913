/*
 * Exposes a QBFC standard terms record as read-only COM properties, each pinned to a DispId for
 * late-bound dispatch.
 */
using System.Runtime.InteropServices;
using QBFC16Lib;

namespace Dravobex.ContentCentral.BusinessObjects.Integration.QuickBooksDesktop
{
	/// <summary>
	/// Standard terms fields used when listing payment terms.
	/// </summary>
	public interface IStandardTermsRet_ListProperties : IQBBase
	{
		/// <summary>
		/// As in the other list views here, DispIds 2 and 3 are unused and numbering resumes at 4.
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
		IQBIntType StdDueDays { get; }
		[DispId(11)]
		IQBIntType StdDiscountDays { get; }
		[DispId(12)]
		IQBPercentType DiscountPct { get; }
	}
}
