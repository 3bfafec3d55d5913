/*
 * Ties one stored Epicor IntegrationApplication record to a set of reflection helpers that
 * describe the Epicor row classes available as list and lookup resources. Resources are named by a
 * two-part key, the last namespace segment plus the class name.
 * GetKnownResourceNamesForListAndLookupData produces these keys, and GetKnownResourceTypeByName
 * turns a key back into a Type. Property lists are read either directly by reflection or through
 * ModelMetadata and a MetadataType buddy class. The buddy class carries ServiceOperation
 * attributes that mark properties as required or hidden and classes as line items.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.ModelBinding;
using System.Reflection;
using System.ComponentModel.DataAnnotations;

using Dravobex.ContentCentral.BusinessObjects.Integration.Epicor.API;
using resources = Dravobex.ContentCentral.BusinessObjects.ResourceFiles.LocalizedResources;

using Dravobex.ContentCentral.BusinessObjects.Integration.Epicor.API.Classes;
using Erp_BO_APInvoiceSvc = Dravobex.ContentCentral.BusinessObjects.Integration.Epicor.API.Classes.Erp_BO_APInvoiceSvc;
using Erp_BO_APInvGrpSvc = Dravobex.ContentCentral.BusinessObjects.Integration.Epicor.API.Classes.Erp_BO_APInvGrpSvc;
using Erp_BO_TermsSvc = Dravobex.ContentCentral.BusinessObjects.Integration.Epicor.API.Classes.Erp_BO_TermsSvc;
using Erp_BO_POSvc = Dravobex.ContentCentral.BusinessObjects.Integration.Epicor.API.Classes.Erp_BO_POSvc;
using Erp_BO_VendorSvc = Dravobex.ContentCentral.BusinessObjects.Integration.Epicor.API.Classes.Erp_BO_VendorSvc;
using Erp_BO_InvoiceReceiptMatchSvc = Dravobex.ContentCentral.BusinessObjects.Integration.Epicor.API.Classes.Erp_BO_InvoiceReceiptMatchSvc;
using Erp_BO_RcvDtlSearchSvc = Dravobex.ContentCentral.BusinessObjects.Integration.Epicor.API.Classes.Erp_BO_RcvDtlSearchSvc;
using Erp_BO_ReceiptSvc = Dravobex.ContentCentral.BusinessObjects.Integration.Epicor.API.Classes.Erp_BO_ReceiptSvc;

namespace Dravobex.ContentCentral.BusinessObjects.Integration.Epicor
{
	public class Epicor
	{
		////////////////////////
		// Private Properties //
		////////////////////////
		private IntegrationApplication _app { get; set; }
		private int? _processId { get; set; }
		private IntegrationApplication.Epicor.Settings _settings { get; set; }

		//////////
		// Init //
		//////////
		public Epicor(Guid integrationApplicationId)
		{
			// The record must already exist; an unknown id throws before the object can be used.
			_app = new IntegrationApplication();
			if(!_app.LoadByPrimaryKey(integrationApplicationId))
				throw new Exception(resources.exception_integrations_CannotFindIntegrationApplication);
		}

		/// <summary>
		/// Creates and saves a new Epicor application, and only then writes its default settings:
		/// the default connection name, REST API version V1, and the Default license Guid stored as
		/// a string. Returns the new record's id.
		/// </summary>
		public static Guid AddNewAndReturnId()
		{
			var rv = new IntegrationApplication();
			rv.AddNew();
			rv.ApplicationEnum = IntegrationApplication.ApplicationType.Epicor;
			rv.Save();

			rv.UpdateSettingByKey(IntegrationApplication.Epicor.Key.ConnectionName, resources.SR_Default);
			rv.UpdateSettingByKey(IntegrationApplication.Epicor.Key.ApiVersion, EpicorRestAPI.EpicorRestVersion.V1.ToString());
			rv.UpdateSettingByKey(IntegrationApplication.Epicor.Key.License, EpicorRestAPI.EpicorLicenseType.Default.ToString());
			return rv.Id.Value;
		}

		////////////////////
		// Public Methods //
		////////////////////

		// Misc
		public bool ConfigurationDataIsPresent
		{
			get
			{
				// Every one of the five settings must be non-null and non-empty; a single blank
				// value makes this false.
				return !string.IsNullOrEmpty(_settings.AppPoolHost)
					&& !string.IsNullOrEmpty(_settings.AppPoolInstance)
					&& !string.IsNullOrEmpty(_settings.UserName)
					&& !string.IsNullOrEmpty(_settings.Password)
					&& !string.IsNullOrEmpty(_settings.ApiKey);
			}
		}

		public static Type GetKnownResourceTypeByName(string qualifiedTypeName)
		{
			// For example, "Erp_BO_POSvc.POHeaderRow" splits into two parts. It is accepted
			// because "POHeaderRow" is listed, and it resolves under the Classes namespace. A key
			// with more or fewer dots returns null. Only the class name is checked, so "RcvDtlRow"
			// passes under either service segment.
			var names = qualifiedTypeName.Split('.');
			if(names.Length != 2)
				return null;
			switch(names[1])
			{
				case "APInvHedRow":
				case "APInvGrpRow":
				case "POHeaderRow":
				case "APInvoiceMatchListRow":
				case "RcvDtlRow":
                case "VendorRow":
                case "TermsRow":
					return Type.GetType("Dravobex.ContentCentral.BusinessObjects.Integration.Epicor.API.Classes." + qualifiedTypeName);
				default:
					return null;
			}
		}

		/// <summary>
		/// Returns pairs of [resource key, display name], sorted by display name. The three receipt
		/// and match row types are added only when includeLineItemTypes is true.
		/// </summary>
		public static string[][] GetKnownResourceNamesForListAndLookupData(bool includeLineItemTypes)
		{
			var typeList = new List<Type>
			{
				typeof(Erp_BO_APInvoiceSvc.APInvHedRow),
				typeof(Erp_BO_APInvGrpSvc.APInvGrpRow),
				typeof(Erp_BO_TermsSvc.TermsRow),
				typeof(Erp_BO_POSvc.POHeaderRow),
				typeof(Erp_BO_VendorSvc.VendorRow),
			};
			if(includeLineItemTypes)
			{
				typeList.Add(typeof(Erp_BO_InvoiceReceiptMatchSvc.APInvoiceMatchListRow));
				typeList.Add(typeof(Erp_BO_RcvDtlSearchSvc.RcvDtlRow));
				typeList.Add(typeof(Erp_BO_ReceiptSvc.RcvDtlRow));
			}
			return typeList
				.Select(x =>
				{
					// The display name comes from ModelMetadata, so it can be supplied by a
					// display attribute rather than the raw class name.
					var meta = ModelMetadataProviders.Current.GetMetadataForType(null, x);
					var name = meta.DisplayName;
					if(includeLineItemTypes)
					{
						var classMetadata = GetEpicorClassMetadata<ServiceOperationMetadataAttribute>(x);
						var isLineItem = classMetadata == null ? false : classMetadata.IsLineItem;
						// Line-item classes are marked by IsLineItem on the buddy class; a class
						// without that attribute counts as not a line item.
						if(isLineItem)
							name = resources.SR_LineItemsColon + @" " + name;
					}
					// This key format is the one GetKnownResourceTypeByName expects, so the two
					// methods must stay in step.
					return new[] { x.Namespace.Split('.').Last() + "." + x.Name, name };
				})
				.OrderBy(x => x[1])
				.ToArray();
		}

		/// <summary>
		/// Returns the buddy class named by the first MetadataTypeAttribute on the type, or null
		/// when there is none. Inherited attributes are not considered.
		/// </summary>
		public static Type GetEpicorClassMetadataType(MemberInfo classType)
		{
			var metadataTypeAttributes = from x in classType.GetCustomAttributes(typeof(MetadataTypeAttribute), false)
										 where typeof(MetadataTypeAttribute).IsAssignableFrom(x.GetType())
										 select x as MetadataTypeAttribute;
			var metadataClassType = metadataTypeAttributes.FirstOrDefault();
			return metadataClassType == null ? null : metadataClassType.MetadataClassType;
		}

		/// <summary>
		/// Looks for T on the buddy class, not on the class itself. Returns null when there is no
		/// buddy class or it lacks T.
		/// </summary>
		public static T GetEpicorClassMetadata<T>(MemberInfo classType)
			where T : Attribute
		{
			var metadataClassType = GetEpicorClassMetadataType(classType);
			var rv = (T[])(metadataClassType == null ? null : metadataClassType.GetCustomAttributes(typeof(T), false));
			return rv == null || rv.Length == 0 ? null : rv[0];
		}

		/// <summary>
		/// Lists each ModelMetadata property of the type. Its flags are taken from a property of
		/// the same name on the buddy class, and both stay false when that property or its
		/// ServiceOperationPropertyMetadataAttribute is missing.
		/// </summary>
		public static ServiceOperationPropertyMetadata[] GetPropertiesForType(Type type)
		{
			var metadataType = GetEpicorClassMetadataType(type);
			var meta = ModelMetadataProviders.Current.GetMetadataForType(null, type);
			return meta.Properties.Select(x => {
				var required = false;
				var hidden = false;
				var metadataProperty = metadataType.GetProperty(x.PropertyName);
				if(metadataProperty != null)
				{
					var fieldMetadata = (ServiceOperationPropertyMetadataAttribute)metadataProperty.GetCustomAttributes(typeof(ServiceOperationPropertyMetadataAttribute), false).FirstOrDefault();
					required = fieldMetadata != null && fieldMetadata.IsRequired;
					hidden = fieldMetadata != null && fieldMetadata.IsHidden;
				}
				return new ServiceOperationPropertyMetadata { Name = x.PropertyName, Type = x.ModelType, IsRequired = required, IsHidden = hidden };
			}).ToArray();
		}

		/// <summary>
		/// Nullable forms are listed separately because callers match property types exactly with a
		/// HashSet.
		/// </summary>
		private static Type[] GetSupportedNumericDataTypes()
		{
			return new Type[]
			{
				typeof(short),
				typeof(short?),
				typeof(ushort),
				typeof(ushort?),
				typeof(int),
				typeof(int?),
				typeof(uint),
				typeof(uint?),
				typeof(Int64),
				typeof(Int64?),
				typeof(UInt64),
				typeof(UInt64?),
				typeof(Decimal),
				typeof(Decimal?),
				typeof(float),
				typeof(float?),
				typeof(double),
				typeof(double?),
			};
		}

		private static Type[] GetSupportedDateTimeDataTypes()
		{
			return new Type[]
			{
				typeof(DateTime),
				typeof(DateTime?),
			};
		}

		private static Type[] GetSupportedResourcePropertyTypesForFieldDataByDocTypeFieldDataType(DocTypeFieldDataType fieldDataType)
		{
			switch(fieldDataType)
			{
				case DocTypeFieldDataType.Date:
					return GetSupportedDateTimeDataTypes();
				case DocTypeFieldDataType.Numeric:
					return GetSupportedNumericDataTypes();
				case DocTypeFieldDataType.Text:
					// Text fields accept strings and Guids, and also every date and numeric type,
					// since any of those can be shown as text.
					return new Type[] { typeof(string), typeof(Guid), typeof(Guid?) }
						.Concat(GetSupportedDateTimeDataTypes())
						.Concat(GetSupportedNumericDataTypes())
						.ToArray();
				default:
					throw new ArgumentOutOfRangeException("fieldDataType");
			}//switch
		}

		/// <summary>
		/// Matches raw reflection property types and keeps declaration order. An unknown resource
		/// key yields an empty array rather than null.
		/// </summary>
		public static string[] GetPropertyNamesForListDataResourceByDocTypeFieldDataType(string typeFullName, DocTypeFieldDataType fieldDataType)
		{
			var type = GetKnownResourceTypeByName(typeFullName);
			if(type == null)
				return new string[0];
			var supportedPropertyTypes = new HashSet<Type>(GetSupportedResourcePropertyTypesForFieldDataByDocTypeFieldDataType(fieldDataType));
			return type
				.GetProperties()
				.Where(x => supportedPropertyTypes.Contains(x.PropertyType))
				.Select(x => x.Name)
				.ToArray();
		}

		/// <summary>
		/// Unlike the list variant, this reads properties through GetPropertiesForType and sorts
		/// the names alphabetically.
		/// </summary>
		public static string[] GetPropertyNamesForLookupResourceByDocTypeFieldDataType(string typeFullName, DocTypeFieldDataType fieldDataType)
		{
			var type = GetKnownResourceTypeByName(typeFullName);
			if(type != null)
			{
				var supportedPropertyTypes = new HashSet<Type>(GetSupportedResourcePropertyTypesForFieldDataByDocTypeFieldDataType(fieldDataType));
				return GetPropertiesForType(type)
					.Where(x => supportedPropertyTypes.Contains(x.Type))
					.Select(x => x.Name)
					.OrderBy(x => x)
					.ToArray();
			}
			else
			{
				return new string[0];
			}
		}

		public static string GetFieldTypeName(Type fieldType)
		{
			// Unwraps Nullable first, so for example int? becomes Int32, whose lowercased name
			// "int32" returns "System.Int32".
			var underlyingType = Nullable.GetUnderlyingType(fieldType);
			var typeName = underlyingType == null ? fieldType.Name : underlyingType.Name;
			switch(typeName.ToLower())
			{
				case "short":
				case "int16":
					return "System.Int16";
				case "int32":
				// Int64 is also reported as System.Int32.
				case "int64":
				case "int":
					return "System.Int32";
				case "datetimeoffset":
					return "System.DateTimeOffset";
				case "long":
					return "System.Decimal";
				case "string":
					return "System.String";
				case "bool":
				case "boolean":
					return "System.Boolean";
				case "double":
					return "System.Double";
				case "guid":
					return "System.Guid";
				// Types not listed, for example DateTime ("datetime") or Decimal, return null.
				default:
					return null;
				
			}
		}
	}//class Epicor

	/// <summary>
	/// One property of an Epicor row type as reported by GetPropertiesForType. It holds the
	/// property name and CLR type together with the required and hidden flags read from the buddy
	/// class.
	/// </summary>
	public class ServiceOperationPropertyMetadata
	{
		public string Name { get; set; }
		public Type Type { get; set; }
		public bool IsRequired { get; set; }
		public bool IsHidden { get; set; }
	}
}
