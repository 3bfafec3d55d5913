/*
 * Converts between the integration's own EpicorLicenseType enum and the Guid constants of the same
 * names in EpicorRestAPI.EpicorLicenseType, in both directions. GetId goes from enum to Guid and
 * GetEnumValueFromGuid goes back, so a license kept as a Guid can be read back as the local enum.
 * The two directions treat unknown input differently: GetId falls back to a default value, while
 * GetEnumValueFromGuid throws.
 */
using System;

namespace Dravobex.ContentCentral.BusinessObjects.Integration.Epicor.API
{
	public static class EpicorLicenseTypeExtensions
	{
		/// <summary>
		/// Maps each of the fourteen listed enum members to the REST API Guid of the same name; for
		/// example EpicorLicenseType.CRM returns EpicorRestAPI.EpicorLicenseType.CRM.
		/// </summary>
		public static Guid GetId(this EpicorLicenseType value)
		{
			switch(value)
			{
				case EpicorLicenseType.Default:
					return global::EpicorRestAPI.EpicorLicenseType.Default;
				case EpicorLicenseType.ECCWebForm:
					return global::EpicorRestAPI.EpicorLicenseType.ECCWebForm;
				case EpicorLicenseType.ECCWebService:
					return global::EpicorRestAPI.EpicorLicenseType.ECCWebService;
				case EpicorLicenseType.EnterpriseSearch:
					return global::EpicorRestAPI.EpicorLicenseType.EnterpriseSearch;
				case EpicorLicenseType.EnterpriseSocial:
					return global::EpicorRestAPI.EpicorLicenseType.EnterpriseSocial;
				case EpicorLicenseType.MobileFramework:
					return global::EpicorRestAPI.EpicorLicenseType.MobileFramework;
				case EpicorLicenseType.WebService:
					return global::EpicorRestAPI.EpicorLicenseType.WebService;
				case EpicorLicenseType.WebServiceShared:
					return global::EpicorRestAPI.EpicorLicenseType.WebServiceShared;
				case EpicorLicenseType.CRM:
					return global::EpicorRestAPI.EpicorLicenseType.CRM;
				case EpicorLicenseType.CustomerConnect:
					return global::EpicorRestAPI.EpicorLicenseType.CustomerConnect;
				case EpicorLicenseType.DataCollection:
					return global::EpicorRestAPI.EpicorLicenseType.DataCollection;
				case EpicorLicenseType.SalesConnect:
					return global::EpicorRestAPI.EpicorLicenseType.SalesConnect;
				case EpicorLicenseType.SupplierConnect:
					return global::EpicorRestAPI.EpicorLicenseType.SupplierConnect;
				case EpicorLicenseType.TimeExpense:
					return global::EpicorRestAPI.EpicorLicenseType.TimeExpense;
				// Any enum value not listed above, such as one cast from an unlisted integer,
				// yields Guid.Empty instead of an error.
				default:
					return Guid.Empty;
			}
		}

		/// <summary>
		/// Compares the Guid with the REST API constants one at a time in this order and returns
		/// the member for the first match. A Guid produced by GetId therefore comes back as the
		/// member it came from, as long as the constants differ from one another.
		/// </summary>
		public static EpicorLicenseType GetEnumValueFromGuid(this Guid value)
		{
			if(value == global::EpicorRestAPI.EpicorLicenseType.Default)
				return EpicorLicenseType.Default;
			if(value == global::EpicorRestAPI.EpicorLicenseType.ECCWebForm)
				return EpicorLicenseType.ECCWebForm;
			if(value == global::EpicorRestAPI.EpicorLicenseType.ECCWebService)
				return EpicorLicenseType.ECCWebService;
			if(value == global::EpicorRestAPI.EpicorLicenseType.EnterpriseSearch)
				return EpicorLicenseType.EnterpriseSearch;
			if(value == global::EpicorRestAPI.EpicorLicenseType.EnterpriseSocial)
				return EpicorLicenseType.EnterpriseSocial;
			if(value == global::EpicorRestAPI.EpicorLicenseType.MobileFramework)
				return EpicorLicenseType.MobileFramework;
			if(value == global::EpicorRestAPI.EpicorLicenseType.WebService)
				return EpicorLicenseType.WebService;
			if(value == global::EpicorRestAPI.EpicorLicenseType.WebServiceShared)
				return EpicorLicenseType.WebServiceShared;
			if(value == global::EpicorRestAPI.EpicorLicenseType.CRM)
				return EpicorLicenseType.CRM;
			if(value == global::EpicorRestAPI.EpicorLicenseType.CustomerConnect)
				return EpicorLicenseType.CustomerConnect;
			if(value == global::EpicorRestAPI.EpicorLicenseType.DataCollection)
				return EpicorLicenseType.DataCollection;
			if(value == global::EpicorRestAPI.EpicorLicenseType.SalesConnect)
				return EpicorLicenseType.SalesConnect;
			if(value == global::EpicorRestAPI.EpicorLicenseType.SupplierConnect)
				return EpicorLicenseType.SupplierConnect;
			if(value == global::EpicorRestAPI.EpicorLicenseType.TimeExpense)
				return EpicorLicenseType.TimeExpense;
			// A Guid that equals none of the fourteen constants ends here, so callers must be
			// ready for this exception.
			throw new Exception("Invalid EpicorLicenseType value.");
		}
	}
}
