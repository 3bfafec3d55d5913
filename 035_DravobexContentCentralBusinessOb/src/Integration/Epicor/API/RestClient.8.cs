/*
 * Declares part of RestClient: two private delegate signatures and a tree of string constants
 * naming Epicor services and, for each service, names grouped under Custom and OData. A request
 * target is spelled by taking a service name from Services and a name from the matching
 * per-service class, so each string is written in one place. The Services values contain dots,
 * while the identifiers use underscores because C# names cannot contain dots.
 */
using System;
using System.Collections.Generic;
using System.Dynamic;
using System.Runtime.CompilerServices;
using System.Net.Http;

namespace Dravobex.ContentCentral.BusinessObjects.Integration.Epicor.API
{
	public partial class RestClient : IDisposable
	{
		#region delegates

		/// <summary>
		/// Signature for a call that takes service and method names, a payload, a request logger, a
		/// call context header and an HttpStatusCode passed as successStatus, and returns an
		/// untyped object.
		/// </summary>
		private delegate object CallServiceBoMethodDelegate(
			string service,
			string method,
			object iData,
			EpicorRequestLogger eventLogger,
			EpicorRestAPI.CallContextHeader callContext,
			System.Net.HttpStatusCode successStatus);

		/// <summary>
		/// Narrower signature than the one above: no logger and no success status, and its result
		/// is typed as EpicorResponseObject instead of object.
		/// </summary>
		private delegate EpicorRestAPI.EpicorResponseObject EpicorBoMethodDelegate(
			string iBO,
			string iMethod,
			object iData,
			EpicorRestAPI.CallContextHeader iCallContext);

		#endregion delegates

		#region constants / fields

		/// <summary>
		/// The nested static classes serve only as naming scopes for constants. In the per-service
		/// classes each constant's value equals its own identifier, e.g. UnlockGroup holds
		/// "UnlockGroup".
		/// </summary>
		public static class EpicorServices
		{
			public static class Erp_BO_APInvGrpSvcMethods
			{
				public static class Custom
				{
					public const string PrePostGroupInvoices = "PrePostGroupInvoices";
					public const string UnlockGroup = "UnlockGroup";
				}

				public static class OData
				{
					public const string APInvGrps = "APInvGrps";
				}
			}

			public static class Erp_BO_APInvoiceSvcMethods
			{
				public static class Custom
				{
					public const string ChangeInvoiceDateWithDateCheck = "ChangeInvoiceDateWithDateCheck";
					public const string ChangeInvoiceVendorAmt = "ChangeInvoiceVendorAmt";
					public const string ChangeRefPONum = "ChangeRefPONum";
					public const string GetNewAPInvHedInvoice = "GetNewAPInvHedInvoice";
					public const string GetAPUninvoicedReceipts = "GetAPUninvoicedReceipts";
					public const string InvoiceSelectedLines = "InvoiceSelectedLines";
					public const string PreUpdate = "PreUpdate";
					public const string SelectUninvoicedRcptLines = "SelectUninvoicedRcptLines";
					public const string UpdateMaster = "UpdateMaster";
					public const string ValidateAllDeferredLinesAreScheduled = "ValidateAllDeferredLinesAreScheduled";
					public const string ValidateAllDeferredLinesHaveGLAccount = "ValidateAllDeferredLinesHaveGLAccount";
					public const string ValidateBankRefs = "ValidateBankRefs";
					public const string ValidateInvoiceID = "ValidateInvoiceID";
				}

				public static class OData
				{
					public const string APInvoices = "APInvoices";
					public const string APInvDtls = "APInvDtls";
					public const string APInvExps = "APInvExps";
					public const string APInvExpTGLCs = "APInvExpTGLCs";
				}
			}

			/// <summary>
			/// This class and Erp_BO_VendorSvc both define OData.List as "List", so only the
			/// enclosing class tells the two apart.
			/// </summary>
			public static class Erp_BO_InvoiceReceiptMatchSvc
			{
				public static class OData
				{
					public const string List = "List";
				}
			}

			public static class Erp_BO_POSvcMethods
			{
				public static class OData
				{
					public const string POes = "POes";
				}
			}

			public static class Erp_BO_RcvDtlSearchSvc
			{
				public static class OData
				{
					public const string RcvDtlSearches = "RcvDtlSearches";
				}
			}

			/// <summary>
			/// This per-service class ends in SvcMethods, while the matching service name is
			/// Services.Erp_BO_ReceiptSvc, so the class names do not share one suffix.
			/// </summary>
			public static class Erp_BO_ReceiptSvcMethods
			{
				public static class OData
				{
					public const string RcvDtls = "RcvDtls";
				}
			}

			public static class Erp_BO_TermsSvcMethods
			{
				public static class OData
				{
					public const string Terms = "Terms";
				}
			}

			public static class Erp_BO_VendorSvc
			{
				public static class OData
				{
					public const string List = "List";
				}
			}

			/// <summary>
			/// Full service identifiers, e.g. the constant Erp_BO_POSvc holds "Erp.BO.POSvc".
			/// </summary>
			public static class Services
			{
				public const string Erp_BO_APInvGrpSvc = "Erp.BO.APInvGrpSvc";
				public const string Erp_BO_APInvoiceSvc = "Erp.BO.APInvoiceSvc";
				public const string Erp_BO_InvoiceReceiptMatchSvc = "Erp.BO.InvoiceReceiptMatchSvc";
				public const string Erp_BO_POSvc = "Erp.BO.POSvc";
				public const string Erp_BO_TermsSvc = "Erp.BO.TermsSvc";
				public const string Erp_BO_VendorSvc = "Erp.BO.VendorSvc";
				public const string Erp_BO_ReceiptSvc = "Erp.BO.ReceiptSvc";
				public const string Erp_BO_RcvDtlSearchSvc = "Erp.BO.RcvDtlSearchSvc";
			}
		}

		#endregion constants / fields
	}
}
