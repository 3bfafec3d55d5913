// Stand-in for QBFC16Lib (the QuickBooks Desktop SDK's COM interop library): the interfaces and members the callers use.
// Declared as COM interfaces, so a caller can embed them (EmbedInteropTypes) as it embeds the real interop assembly. Nothing
// here runs: QuickBooks Desktop registers the COM classes behind them, and without it the session manager cannot be created.
using System.Runtime.InteropServices;

namespace QBFC16Lib
{
	[ComImport, Guid("86871CB8-7EF2-4FC0-2343-F952FF1035B6")]
	public interface IAccountListFilter
	{
		IQBIntType MaxReturned { get; }
		IORNameFilter ORNameFilter { get; }
	}

	[ComImport, Guid("8157D515-F046-3D9B-FFF7-B7E32D69284D")]
	public interface IAccountQuery : IQBBase
	{
		IBSTRList IncludeRetElementList { get; }
		IORAccountListQuery ORAccountListQuery { get; }
	}

	/// <summary>
	/// GetAt returns the base interface here, where the library's account list returns the account
	/// record type itself, so a caller must cast each item; each ret list in this file that
	/// declares GetAt does the same.
	/// </summary>
	[ComImport, Guid("8CAB2DE3-1E6D-739F-FF35-412609AE222C")]
	public interface IAccountRetList
	{
		int Count { get; }
		IQBBase GetAt(int index);
	}

	[ComImport, Guid("1FA1FE02-D6A8-63DB-69A7-7E8BD5CA5DB8")]
	public interface IAdditionalNotesRetList
	{
	}

	/// <summary>
	/// Empty in this stub, so nothing can be read through it; the library's address interface
	/// carries Addr1 to Addr5, City, State, PostalCode and Country.
	/// </summary>
	[ComImport, Guid("54F94EB8-B7CF-D002-09D1-12C4395668D6")]
	public interface IAddress
	{
	}

	[ComImport, Guid("64EAD607-3B29-B0B6-262A-61AC9B6A394E")]
	public interface IAddressBlock
	{
	}

	[ComImport, Guid("AF7BE5D2-AF1F-16D9-D2E3-6325F0DFFB4D")]
	public interface IBSTRList
	{
		void Add(string val);
	}

	[ComImport, Guid("DB31C6C1-B2D3-ABCF-1B44-D4C7B760158E")]
	public interface IBillAdd : IQBBase
	{
		IQBBaseRef VendorRef { get; }
		IQBStringType Memo { get; }
		IQBDateType DueDate { get; }
		IQBDateType TxnDate { get; }
		IQBBaseRef TermsRef { get; }
		IQBStringType RefNumber { get; }
		IQBBaseRef SalesTaxCodeRef { get; }
		IExpenseLineAddList ExpenseLineAddList { get; }
		IORItemLineAddList ORItemLineAddList { get; }
	}

	[ComImport, Guid("5D150284-465A-1082-CEFF-6D9C43F38BCD")]
	public interface IBillFilter
	{
		IQBIntType MaxReturned { get; }
		IORRefNumberFilter ORRefNumberFilter { get; }
		IEntityFilter EntityFilter { get; }
	}

	[ComImport, Guid("5DA1B2BC-0EE0-A05F-2435-229FA4AC91D7")]
	public interface IBillQuery : IQBBase
	{
		IBSTRList IncludeRetElementList { get; }
		IORBillQuery ORBillQuery { get; }
	}

	[ComImport, Guid("0E7B4748-02D1-CEBF-4907-B358B01EA3E0")]
	public interface IBillRetList
	{
		int Count { get; }
		IQBBase GetAt(int index);
	}

	[ComImport, Guid("DA0F2257-A935-39FD-1B8D-39CAA7B78BDB")]
	public interface ICheckAdd : IQBBase
	{
		IQBBaseRef PayeeEntityRef { get; }
		IQBBaseRef AccountRef { get; }
		IQBStringType Memo { get; }
		IQBDateType TxnDate { get; }
		IQBStringType RefNumber { get; }
		IQBBaseRef SalesTaxCodeRef { get; }
		IExpenseLineAddList ExpenseLineAddList { get; }
		IORItemLineAddList ORItemLineAddList { get; }
	}

	[ComImport, Guid("AB374BD4-D12C-2AE5-75F2-4F0F7C94AD37")]
	public interface ICheckQuery : IQBBase
	{
		IBSTRList IncludeRetElementList { get; }
		IORTxnQuery ORTxnQuery { get; }
	}

	[ComImport, Guid("33880CDF-F530-00AF-F777-8FD5185EAC36")]
	public interface IClassQuery : IQBBase
	{
		IBSTRList IncludeRetElementList { get; }
		IORListQuery ORListQuery { get; }
	}

	[ComImport, Guid("B4F0FED6-51E0-50B4-5665-350035F58CB6")]
	public interface IClassRetList
	{
		int Count { get; }
		IQBBase GetAt(int index);
	}

	[ComImport, Guid("E083BC77-4B57-58EA-DC1C-5DEE357A2659")]
	public interface ICompanyQuery : IQBBase
	{
	}

	[ComImport, Guid("FBCFABCA-BC73-40AB-C73E-DB04977E44C7")]
	public interface ICompanyRet : IQBBase
	{
		IQBStringType CompanyName { get; }
	}

	[ComImport, Guid("94B1F7D2-82C6-6B95-EA94-C965DDAD4611")]
	public interface IContactsRetList
	{
	}

	[ComImport, Guid("00B89C29-1F6C-A5E7-EBA0-4F0C1D4CDF24")]
	public interface ICreditCardInfo
	{
	}

	[ComImport, Guid("86FDD1C2-2E4C-C3AB-1A48-A463360BB4A2")]
	public interface ICustomerListFilter
	{
		IQBIntType MaxReturned { get; }
		IORNameFilter ORNameFilter { get; }
	}

	[ComImport, Guid("D8DC0A04-AD71-92CD-D664-2979B3A05674")]
	public interface ICustomerQuery : IQBBase
	{
		IBSTRList IncludeRetElementList { get; }
		IORCustomerListQuery ORCustomerListQuery { get; }
	}

	[ComImport, Guid("EDB664CD-1742-F664-3DF2-9E4C956B6E3D")]
	public interface ICustomerRetList
	{
		int Count { get; }
		IQBBase GetAt(int index);
	}

	[ComImport, Guid("942358B1-EB40-2E85-8001-BAE201F52F81")]
	public interface IDataExtRetList
	{
	}

	[ComImport, Guid("DE12EDF5-9027-4ACD-9D34-69DAC556FF2A")]
	public interface IDateDrivenTermsQuery : IQBBase
	{
		IBSTRList IncludeRetElementList { get; }
		IORListQuery ORListQuery { get; }
	}

	[ComImport, Guid("E3691452-2688-E4B0-D6CC-3B8B1CE828E7")]
	public interface IDateDrivenTermsRetList
	{
		int Count { get; }
		IQBBase GetAt(int index);
	}

	[ComImport, Guid("782D0D51-F5E5-0409-3FA1-945DC8BC33D0")]
	public interface IEmergencyContacts
	{
	}

	[ComImport, Guid("B076FB1C-4940-9F87-B920-B0D845E68ADB")]
	public interface IEmployeeAddress
	{
	}

	[ComImport, Guid("926A7A34-02B2-7C43-E778-B16764265C43")]
	public interface IEmployeePayrollInfo
	{
	}

	[ComImport, Guid("FD23CF28-8565-8888-D8AB-C6CFCD05CE22")]
	public interface IEmployeeQuery : IQBBase
	{
		IBSTRList IncludeRetElementList { get; }
		IORListQuery ORListQuery { get; }
	}

	[ComImport, Guid("A356857A-503C-5EDA-366B-732318053509")]
	public interface IEmployeeRetList
	{
		int Count { get; }
		IQBBase GetAt(int index);
	}

	[ComImport, Guid("41769BF9-D32B-6F39-A998-512A1F2DAEDF")]
	public interface IEntityFilter
	{
		IOREntityFilter OREntityFilter { get; }
	}

	[ComImport, Guid("02042CB2-F793-26A6-8F3D-0E446ABE1FA4")]
	public interface IExpenseLineAdd
	{
		IQBBaseRef AccountRef { get; }
		IQBAmountType Amount { get; }
		IQBBaseRef ClassRef { get; }
		IQBStringType Memo { get; }
		IQBBaseRef CustomerRef { get; }
		IQBBaseRef SalesTaxCodeRef { get; }
	}

	[ComImport, Guid("170E40EC-2A5A-A335-E03A-022C410ED16F")]
	public interface IExpenseLineAddList
	{
		IExpenseLineAdd Append();
	}

	[ComImport, Guid("BDC24254-9A65-D103-43F9-F3C83C057881")]
	public interface IExpenseLineRetList
	{
	}

	[ComImport, Guid("2BDB901F-8B5E-AD4F-E0ED-99022338B1D3")]
	public interface IItemLineAdd
	{
		IQBBaseRef ItemRef { get; }
		IQBBaseRef InventorySiteRef { get; }
		IQBBaseRef InventorySiteLocationRef { get; }
		IQBStringType UnitOfMeasure { get; }
		IQBFloatType Quantity { get; }
		IQBAmountType Cost { get; }
		IQBAmountType Amount { get; }
		IQBStringType Desc { get; }
		IQBBaseRef ClassRef { get; }
		IQBBaseRef CustomerRef { get; }
		IQBBaseRef OverrideItemAccountRef { get; }
		IQBBaseRef SalesTaxCodeRef { get; }
	}

	[ComImport, Guid("55F7C1BE-9583-3045-72E8-C1D4750110A0")]
	public interface ILinkedTxnList
	{
	}

	[ComImport, Guid("4A629351-B3B7-CF8E-7F0A-932BD5D01E29")]
	public interface IListFilter
	{
		IQBIntType MaxReturned { get; }
		IORNameFilter ORNameFilter { get; }
	}

	/// <summary>
	/// Declares only Attributes and the fifteen Append calls listed below; the library's request
	/// set has an Append method for each qbXML request type.
	/// </summary>
	[ComImport, Guid("B4ED6D1D-98A4-DECC-500B-DE7004C46751")]
	public interface IMsgSetRequest
	{
		IRqAttributes Attributes { get; }
		IAccountQuery AppendAccountQueryRq();
		IBillQuery AppendBillQueryRq();
		ICheckQuery AppendCheckQueryRq();
		IClassQuery AppendClassQueryRq();
		ICompanyQuery AppendCompanyQueryRq();
		ICustomerQuery AppendCustomerQueryRq();
		IDateDrivenTermsQuery AppendDateDrivenTermsQueryRq();
		IEmployeeQuery AppendEmployeeQueryRq();
		IPaymentMethodQuery AppendPaymentMethodQueryRq();
		IPurchaseOrderQuery AppendPurchaseOrderQueryRq();
		ISalesTaxCodeQuery AppendSalesTaxCodeQueryRq();
		IStandardTermsQuery AppendStandardTermsQueryRq();
		IVendorQuery AppendVendorQueryRq();
		IBillAdd AppendBillAddRq();
		ICheckAdd AppendCheckAddRq();
	}

	[ComImport, Guid("985FCEBF-A7C5-82C6-238D-33DBBD9C85A7")]
	public interface IMsgSetResponse
	{
		IResponseList ResponseList { get; }
	}

	[ComImport, Guid("51484C2B-BA97-AE11-F761-19A17E9960B6")]
	public interface INameFilter
	{
		IQBStringType Name { get; }
		IQBENMatchCriterionType MatchCriterion { get; }
	}

	[ComImport, Guid("0C2D783F-8A98-21D4-1CA7-A1FC8CE3B2AE")]
	public interface IORAccountListQuery
	{
		IAccountListFilter AccountListFilter { get; }
	}

	[ComImport, Guid("B0BC769F-A567-2C78-48E6-D0418FDD2C26")]
	public interface IORBillQuery
	{
		IBillFilter BillFilter { get; }
	}

	[ComImport, Guid("15D985C2-81F9-5F39-4C17-067B9D73CD2F")]
	public interface IORCustomerListQuery
	{
		ICustomerListFilter CustomerListFilter { get; }
	}

	[ComImport, Guid("F43C42DB-7208-33EF-E6FF-73C9D887AD94")]
	public interface IOREntityFilter
	{
		IBSTRList FullNameList { get; }
	}

	[ComImport, Guid("63620DE3-EAAB-B260-0BED-C589CD21A5AB")]
	public interface IORItemLineAdd
	{
		IItemLineAdd ItemLineAdd { get; }
	}

	[ComImport, Guid("A339C9FB-CC90-EB60-1606-A826237DB17C")]
	public interface IORItemLineAddList
	{
		IORItemLineAdd Append();
	}

	[ComImport, Guid("81F92CEE-628E-90FD-0380-A3DFD212EDE1")]
	public interface IORItemLineRetList
	{
	}

	[ComImport, Guid("907E6A9D-A029-6B88-8D23-70FA8EE8B487")]
	public interface IORListQuery
	{
		IListFilter ListFilter { get; }
	}

	[ComImport, Guid("826E0427-93D6-7897-D2A0-FA0364C1A4D9")]
	public interface IORNameFilter
	{
		INameFilter NameFilter { get; }
	}

	[ComImport, Guid("36379756-C7F9-251F-0841-D8901A8B529A")]
	public interface IORPaymentMethodListQuery
	{
		IPaymentMethodListFilter PaymentMethodListFilter { get; }
	}

	[ComImport, Guid("8609F67C-4445-72C8-5B4F-06AC76381E1A")]
	public interface IORPurchaseOrderLineRetList
	{
	}

	[ComImport, Guid("D42E479E-E624-58F9-FB95-80B9D65C466E")]
	public interface IORRefNumberFilter
	{
		IRefNumberFilter RefNumberFilter { get; }
	}

	[ComImport, Guid("B763B0B1-064E-28FA-1B51-225E70242CAC")]
	public interface IORTxnQuery
	{
		ITxnFilter TxnFilter { get; }
	}

	[ComImport, Guid("3191E7F4-D2B1-90D3-7DDB-44E91048E00C")]
	public interface IORVendorListQuery
	{
		IVendorListFilter VendorListFilter { get; }
	}

	[ComImport, Guid("EB3B1307-2F17-CEFF-0485-24DF835191B1")]
	public interface IObjectType
	{
	}

	[ComImport, Guid("4B7C7DBD-7DD5-606A-0774-C38C1FB1CEB4")]
	public interface IPaymentMethodListFilter
	{
		IQBIntType MaxReturned { get; }
		IORNameFilter ORNameFilter { get; }
	}

	[ComImport, Guid("42FB3AE3-D816-C22F-C6BE-1CE72208C2ED")]
	public interface IPaymentMethodQuery : IQBBase
	{
		IBSTRList IncludeRetElementList { get; }
		IORPaymentMethodListQuery ORPaymentMethodListQuery { get; }
	}

	[ComImport, Guid("16194E3A-C1C2-A1A6-540A-C79602AE3A6F")]
	public interface IPaymentMethodRetList
	{
		int Count { get; }
		IQBBase GetAt(int index);
	}

	[ComImport, Guid("E2CDF91D-C199-482B-C334-EB068BF73083")]
	public interface IPurchaseOrderQuery : IQBBase
	{
		IBSTRList IncludeRetElementList { get; }
		IORTxnQuery ORTxnQuery { get; }
	}

	[ComImport, Guid("4967D150-4398-3BFC-5A03-3E8557C9831C")]
	public interface IPurchaseOrderRetList
	{
		int Count { get; }
		IQBBase GetAt(int index);
	}

	[ComImport, Guid("CC3379C9-9266-9AE6-E131-AFFE3CA046B7")]
	public interface IQBAmountType
	{
		double GetValue();
		void SetValue(double val);
	}

	[ComImport, Guid("E7456D06-AA40-E665-09DB-B41CE6098037")]
	public interface IQBBase
	{
	}

	[ComImport, Guid("A6726D2E-E816-EDF5-E9A6-552C9591C4E1")]
	public interface IQBBaseRef
	{
		/// <summary>
		/// Only FullName here; the library's reference also has ListID, so a reference cannot be
		/// set by list id through this stub.
		/// </summary>
		IQBStringType FullName { get; }
	}

	[ComImport, Guid("F8778B9A-F5D1-2091-2CC3-87D6FCD58C9C")]
	public interface IQBBaseRefList
	{
	}

	[ComImport, Guid("03B3A0D7-F52C-6CF3-49EA-961AE4F2496C")]
	public interface IQBBoolType
	{
		/// <summary>
		/// Only GetValue here; the library's bool type can also be set.
		/// </summary>
		bool GetValue();
	}

	[ComImport, Guid("E3491023-44F7-50CD-068F-3B18E2B66389")]
	public interface IQBDateTimeType
	{
		/// <summary>
		/// Only GetValue here; the library's date-time type can also be set.
		/// </summary>
		System.DateTime GetValue();
	}

	[ComImport, Guid("795A7552-D09B-E40B-E641-24D7A75B624E")]
	public interface IQBDateType
	{
		System.DateTime GetValue();
		void SetValue(System.DateTime val);
	}

	[ComImport, Guid("E50D03EB-FE68-A5F0-A8E3-6AD7296BD0EE")]
	public interface IQBENAccountTypeType
	{
	}

	[ComImport, Guid("F8F9A304-CF33-EA2F-BF0B-1DCA57B7A964")]
	public interface IQBENCashFlowClassificationType
	{
	}

	[ComImport, Guid("2442B41C-E6C1-0751-FA73-DF92B1A4535C")]
	public interface IQBENDeliveryMethodType
	{
	}

	[ComImport, Guid("D567E416-947B-E904-CAA1-9D90F197C054")]
	public interface IQBENDetailAccountTypeType
	{
	}

	[ComImport, Guid("3661A384-AD00-5F00-44B7-8F42C1C68F0F")]
	public interface IQBENDisabledType
	{
	}

	[ComImport, Guid("18F33495-9018-D74E-F488-0862A31F31E3")]
	public interface IQBENEmployeeTypeType
	{
	}

	[ComImport, Guid("E3C4E2DB-BBA9-419B-80EA-CB8B59503531")]
	public interface IQBENEthnicityType
	{
	}

	[ComImport, Guid("F4340A28-C189-FAA7-36A6-3AE32BA83BF1")]
	public interface IQBENExemptType
	{
	}

	[ComImport, Guid("AD7841E0-199C-DBC8-A455-F5237A1474D8")]
	public interface IQBENGenderType
	{
	}

	[ComImport, Guid("EFE5AB61-630C-8EED-56F2-AC151C1A6583")]
	public interface IQBENJobStatusType
	{
	}

	[ComImport, Guid("4B738E01-43F1-3ED3-7531-8563D29522CC")]
	public interface IQBENKeyEmployeeType
	{
	}

	[ComImport, Guid("CD85212F-5F14-91D9-2EA1-470DAFFB7347")]
	public interface IQBENMatchCriterionType
	{
		/// <summary>
		/// Only SetValue here; the library's match-criterion type can also be read.
		/// </summary>
		void SetValue(ENMatchCriterion val);
	}

	[ComImport, Guid("32B4D22C-FB0B-3258-4A06-ADB133FCECED")]
	public interface IQBENMilitaryStatusType
	{
	}

	[ComImport, Guid("B19DC356-D1F6-0C9B-83E4-DB237F6C1284")]
	public interface IQBENOnFileType
	{
	}

	[ComImport, Guid("D27AF1C0-7D9E-EF80-A528-1B05295AA3ED")]
	public interface IQBENPartOrFullTimeType
	{
	}

	[ComImport, Guid("DE91BF6E-C31E-AFB6-B277-EAFB804845C5")]
	public interface IQBENPaymentMethodTypeType
	{
	}

	[ComImport, Guid("382BC9E9-5B5E-CE80-538A-27A7BED7F7D1")]
	public interface IQBENPreferredDeliveryMethodType
	{
	}

	[ComImport, Guid("E8BD40CC-B81D-2F14-CE5C-09533E003356")]
	public interface IQBENReportingPeriodType
	{
	}

	[ComImport, Guid("B8F29CDC-3683-AFA5-901F-AF13FAA07957")]
	public interface IQBENSalesTaxCountryType
	{
	}

	[ComImport, Guid("9B26E767-5134-1641-5442-4BB9345E96DA")]
	public interface IQBENSpecialAccountTypeType
	{
	}

	[ComImport, Guid("FAC1E971-BCE0-6F5A-1D61-CF36948108CB")]
	public interface IQBENUSCitizenType
	{
	}

	[ComImport, Guid("8C5AD8B6-35B9-A325-444D-DA09487FD0E9")]
	public interface IQBENUSVeteranType
	{
	}

	[ComImport, Guid("CA2A4D81-7199-C976-018E-F09E5F908B77")]
	public interface IQBFloatType
	{
		/// <summary>
		/// Only SetValue here; the library's float type can also be read.
		/// </summary>
		void SetValue(double val);
	}

	[ComImport, Guid("53FE2B35-2195-00FF-8C44-60893C52E17A")]
	public interface IQBGUIDType
	{
	}

	[ComImport, Guid("AE1626B4-4246-39CB-7072-6551D1440224")]
	public interface IQBIDType
	{
	}

	[ComImport, Guid("558FF488-FC2F-571D-CFBD-84201F97C62E")]
	public interface IQBIntType
	{
		int GetValue();
		void SetValue(int val);
	}

	[ComImport, Guid("98C68AA9-1A77-A616-94EE-C0BAB2B34261")]
	public interface IQBPercentType
	{
	}

	[ComImport, Guid("BEA6D813-1874-9F48-9BC6-EA4BF5AA1DD7")]
	public interface IQBStringType
	{
		string GetValue();
		void SetValue(string val);
	}

	[ComImport, Guid("A1F87046-904E-BAB5-4462-9CE579B8DB8A")]
	public interface IRefNumberFilter
	{
		IQBStringType RefNumber { get; }
		IQBENMatchCriterionType MatchCriterion { get; }
	}

	/// <summary>
	/// The library's response also gives StatusSeverity, Type and the request id, and these are
	/// absent here.
	/// </summary>
	[ComImport, Guid("AE034DF6-6996-0FCD-22B0-2DACB34D8DCB")]
	public interface IResponse
	{
		IQBBase Detail { get; }
		int StatusCode { get; }
		string StatusMessage { get; }
	}

	[ComImport, Guid("6AC47FD9-4054-0DF7-752B-05DE495411C3")]
	public interface IResponseList
	{
		int Count { get; }
		IResponse GetAt(int index);
	}

	[ComImport, Guid("49C58C93-EC58-75F0-C979-2DF364904E39")]
	public interface IRqAttributes
	{
		ENRqOnError OnError { get; set; }
	}

	[ComImport, Guid("0B19D3D9-17DE-96AB-9BAD-29CE5F79F63E")]
	public interface ISalesTaxCodeQuery : IQBBase
	{
		IBSTRList IncludeRetElementList { get; }
		IORListQuery ORListQuery { get; }
	}

	[ComImport, Guid("DDA83292-63F3-CFF8-D77A-E00A35B46BBA")]
	public interface ISalesTaxCodeRetList
	{
		int Count { get; }
		IQBBase GetAt(int index);
	}

	[ComImport, Guid("EA41A109-B205-6F5B-9D67-AAF207F6584C")]
	public interface IShipToAddressList
	{
	}

	[ComImport, Guid("1E8195C1-F698-FE5C-B791-CF26CD7D41C7")]
	public interface IStandardTermsQuery : IQBBase
	{
		IBSTRList IncludeRetElementList { get; }
		IORListQuery ORListQuery { get; }
	}

	[ComImport, Guid("5B06D677-CA3A-4860-65A2-DB4D730908CA")]
	public interface IStandardTermsRetList
	{
		int Count { get; }
		IQBBase GetAt(int index);
	}

	[ComImport, Guid("A9AAD858-F23B-39D1-0BE9-2DF1BA499B66")]
	public interface ITaxLineInfoRet
	{
	}

	[ComImport, Guid("FC07772B-B4A6-A4CA-37F8-BE2EA283816F")]
	public interface ITxnFilter
	{
		IQBIntType MaxReturned { get; }
		IORRefNumberFilter ORRefNumberFilter { get; }
		IEntityFilter EntityFilter { get; }
	}

	[ComImport, Guid("0511A5A3-72DD-D056-100F-7A08E332B4C7")]
	public interface IVendorListFilter
	{
		IQBIntType MaxReturned { get; }
		IORNameFilter ORNameFilter { get; }
	}

	[ComImport, Guid("97AF3EC3-E0A9-7F3F-345F-F622512E9110")]
	public interface IVendorQuery : IQBBase
	{
		IBSTRList IncludeRetElementList { get; }
		IORVendorListQuery ORVendorListQuery { get; }
	}

	[ComImport, Guid("36881E78-FF79-C2F7-4F2C-531A430EF41C")]
	public interface IVendorRetList
	{
		int Count { get; }
		IQBBase GetAt(int index);
	}

	/// <summary>
	/// Declared as a plain interface without a CoClass attribute, so new QBSessionManager() does
	/// not compile against this stub, while the library's QBSessionManager maps to its registered
	/// class. The library's session manager also has more methods, such as OpenConnection2 and
	/// DoRequestsFromXMLString.
	/// </summary>
	[ComImport, Guid("59CABA49-8A09-C878-B3CD-D05283D72431")]
	public interface QBSessionManager
	{
		void OpenConnection(string appID, string appName);
		void BeginSession(string qbFile, ENOpenMode openMode);
		void EndSession();
		void CloseConnection();
		IMsgSetRequest CreateMsgSetRequest(string country, short qbXMLMajorVersion, short qbXMLMinorVersion);
		IMsgSetResponse DoRequests(IMsgSetRequest request);
	}
}
