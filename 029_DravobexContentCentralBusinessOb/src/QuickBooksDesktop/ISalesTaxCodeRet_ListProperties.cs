/*
 * Exposes a QBFC sales tax code record as read-only COM properties. Their DispIds fix which
 * dispatch member each late-bound getter reaches.
 */
using System.Runtime.InteropServices;
using QBFC16Lib;

namespace Dravobex.ContentCentral.BusinessObjects.Integration.QuickBooksDesktop
{
	/// <summary>
	/// Sales tax code fields used when listing sales tax codes.
	/// </summary>
	public interface ISalesTaxCodeRet_ListProperties : IQBBase
	{
		/// <summary>
		/// DispIds skip 2 and 3. They identify dispatch members, so they are not renumbered to
		/// follow declaration order.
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
		IQBBoolType IsTaxable { get; }
		[DispId(11)]
		IQBStringType Desc { get; }
		[DispId(12)]
		IQBBaseRef ItemPurchaseTaxRef { get; }
		[DispId(13)]
		IQBBaseRef ItemSalesTaxRef { get; }
	}
}
