// Stand-in for EpicorRestAPI.EpicorLicenseType: one licence id per licence kind the callers map.
using System;
using System.Security.Cryptography;
using System.Text;

namespace EpicorRestAPI
{
	/// <summary>
	/// The ids are this stand-in's own, made from each kind's name so they stay distinct and stable; the
	/// server decides which licence ids it accepts.
	/// </summary>
	public static class EpicorLicenseType
	{
		public static readonly Guid Default = IdOf(nameof(Default));
		public static readonly Guid ECCWebForm = IdOf(nameof(ECCWebForm));
		public static readonly Guid ECCWebService = IdOf(nameof(ECCWebService));
		public static readonly Guid EnterpriseSearch = IdOf(nameof(EnterpriseSearch));
		public static readonly Guid EnterpriseSocial = IdOf(nameof(EnterpriseSocial));
		public static readonly Guid MobileFramework = IdOf(nameof(MobileFramework));
		public static readonly Guid WebService = IdOf(nameof(WebService));
		public static readonly Guid WebServiceShared = IdOf(nameof(WebServiceShared));
		public static readonly Guid CRM = IdOf(nameof(CRM));
		public static readonly Guid CustomerConnect = IdOf(nameof(CustomerConnect));
		public static readonly Guid DataCollection = IdOf(nameof(DataCollection));
		public static readonly Guid SalesConnect = IdOf(nameof(SalesConnect));
		public static readonly Guid SupplierConnect = IdOf(nameof(SupplierConnect));
		public static readonly Guid TimeExpense = IdOf(nameof(TimeExpense));

		private static Guid IdOf(string name)
		{
			using (var md5 = MD5.Create())
				return new Guid(md5.ComputeHash(Encoding.UTF8.GetBytes("EpicorLicenseType." + name)));
		}
	}
}
