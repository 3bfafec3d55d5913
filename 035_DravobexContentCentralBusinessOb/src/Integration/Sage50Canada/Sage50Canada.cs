/*
 * Wraps a stored IntegrationApplication record that holds Sage 50 Canada company connection
 * settings, and describes which resource fields can feed document-type fields. Each instance
 * property reads or writes one setting through the loaded record, and the constructor throws
 * unless that record exists. AddNewAndReturnId creates such a record and returns an Id for the
 * constructor. On the static side, a resource name resolves to an interface type, the interface's
 * short name picks a proxy class, and the proxy's public fields are reflected into name/type
 * pairs. Those pairs are then filtered against the types allowed for a DocTypeFieldDataType.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Dravobex.NetExt;
using Dravobex.ContentCentral.BusinessObjects.ResourceFiles;
using EntitySpaces.Interfaces;

namespace Dravobex.ContentCentral.BusinessObjects.Integration.Sage50Canada
{
    public class Sage50Canada
    {
        /// <summary>
        /// GetKnownResourceNamesForListAndLookupData produces its strings from these member names
        /// with ToString(). Renaming a member changes the published name, which must still match a
        /// case in GetKnownResourceTypeByName.
        /// </summary>
        public enum ResourceType
        {
            JournalEntry = 1,
            JournalEntryAccount = 2,
            InvoiceTrackingLookup = 3,
            InvoiceTrackingLookupLine = 4,
            InventoryTracking = 5,
            InventoryTrackingLine = 6,
            Vendor = 7,
            VendorTransaction = 8,
            VendorTransactionDate = 9,
            InventoryLot = 10,
            InventoryLotDetailRelationship = 11,
            TaxDetail = 12,
            TaxCode = 13,
            TaxCodeDetail = 14,
            InvoiceTrackingLookupLineTaxDetail = 15,
            InvoiceTrackingLookupTaxTotal = 16,
            FileVersion = 17
        }

        /// <summary>
        /// Set once in the constructor. Every settings property goes through this record instead of
        /// caching values locally.
        /// </summary>
        private IntegrationApplication _app { get; set; }
        private int? _processId { get; set; }

        public string Company
        {
            // Each get asks the record for the setting again, and each set hands the value to
            // UpdateSettingByKey under the same key.
            get { return _app.GetSetting(IntegrationApplication.Sage50Canada.Key.CompanyName).ValueString; }
            set { _app.UpdateSettingByKey(IntegrationApplication.Sage50Canada.Key.CompanyName, value); }
        }

        public string CompanySaiFilePath
        {
            get { return _app.GetSetting(IntegrationApplication.Sage50Canada.Key.CompanySaiFilePath).ValueString; }
            set { _app.UpdateSettingByKey(IntegrationApplication.Sage50Canada.Key.CompanySaiFilePath, value); }
        }

        public string CompanyUserName
        {
            get { return _app.GetSetting(IntegrationApplication.Sage50Canada.Key.CompanyUserName).ValueString; }
            set { _app.UpdateSettingByKey(IntegrationApplication.Sage50Canada.Key.CompanyUserName, value); }
        }

        public string CompanyPassword
        {
            get { return _app.GetSetting(IntegrationApplication.Sage50Canada.Key.CompanyPassword).ValueString; }
            set { _app.UpdateSettingByKey(IntegrationApplication.Sage50Canada.Key.CompanyPassword, value); }
        }

        /// <summary>
        /// Only the .sai file path and the user name are checked. An empty company name or password
        /// still counts as configured.
        /// </summary>
        public bool ConfigurationDataIsPresent
        {
            get
            {
                return
                    !(string.IsNullOrEmpty(CompanySaiFilePath))
                    && !(string.IsNullOrEmpty(CompanyUserName));
            }
        }

        /// <summary>
        /// Initialize Sage50Canada class - load the IntegrationApplication record with the given ID (throws if it cannot be found)
        /// </summary>
        /// <param name="integrationApplicationId"></param>
        public Sage50Canada(Guid integrationApplicationId)
        {
            _app = new IntegrationApplication();
            // When LoadByPrimaryKey returns false, construction fails with a localized exception,
            // so a constructed instance always has a loaded record.
            if (!(_app.LoadByPrimaryKey(integrationApplicationId)))
            {
                throw (new Exception(LocalizedResources.exception_integrations_CannotFindIntegrationApplication));
            }
        }

        /// <summary>
        /// Creates and saves a new record typed as Sage50Canada, then stores the localized default
        /// company name as its CompanyName setting. Callers pass the returned Id to the
        /// constructor.
        /// </summary>
        public static Guid AddNewAndReturnId()
        {
            IntegrationApplication integrationApp = new IntegrationApplication();
            integrationApp.AddNew();
            integrationApp.ApplicationEnum = IntegrationApplication.ApplicationType.Sage50Canada;
            integrationApp.Save();
            integrationApp.UpdateSettingByKey(IntegrationApplication.Sage50Canada.Key.CompanyName, ResourceFiles.LocalizedResources.SR_DefaultCompany);
            return ((Guid)(integrationApp.Id));
        }

        /// <summary>
        /// Matching is exact and case-sensitive, so "vendor" returns null while "Vendor" returns
        /// the IVendor type. The names carry a namespace but no assembly, so Type.GetType searches
        /// only the calling assembly and the core library; a type found in neither also yields
        /// null.
        /// </summary>
        public static Type GetKnownResourceTypeByName(string name)
        {
            switch (name)
            {
                case "JournalEntryAccount":
                    return Type.GetType("Dravobex.ContentCentral.BusinessObjects.Integration.Sage50Canada.Interfaces.IJournalEntryAccount");
                case "JournalEntry":
                    return Type.GetType("Dravobex.ContentCentral.BusinessObjects.Integration.Sage50Canada.Interfaces.IJournalEntry");
                case "InvoiceTrackingLookup":
                    return Type.GetType("Dravobex.ContentCentral.BusinessObjects.Integration.Sage50Canada.Interfaces.IInvoiceTrackingLookup");
                case "InvoiceTrackingLookupLine":
                    return Type.GetType("Dravobex.ContentCentral.BusinessObjects.Integration.Sage50Canada.Interfaces.IInvoiceTrackingLookupLine");
                case "InventoryTracking":
                    return Type.GetType("Dravobex.ContentCentral.BusinessObjects.Integration.Sage50Canada.Interfaces.IInventoryTracking");
                case "InventoryTrackingLine":
                    return Type.GetType("Dravobex.ContentCentral.BusinessObjects.Integration.Sage50Canada.Interfaces.IInventoryTrackingLine");
                case "Vendor":
                    return Type.GetType("Dravobex.ContentCentral.BusinessObjects.Integration.Sage50Canada.Interfaces.IVendor");
                case "VendorTransaction":
                    return Type.GetType("Dravobex.ContentCentral.BusinessObjects.Integration.Sage50Canada.Interfaces.IVendorTransaction");
                case "VendorTransactionDate":
                    return Type.GetType("Dravobex.ContentCentral.BusinessObjects.Integration.Sage50Canada.Interfaces.IVendorTransactionDate");
                case "InventoryLot":
                    return Type.GetType("Dravobex.ContentCentral.BusinessObjects.Integration.Sage50Canada.Interfaces.IInventoryLot");
                case "InventoryLotDetailRelationship":
                    return Type.GetType("Dravobex.ContentCentral.BusinessObjects.Integration.Sage50Canada.Interfaces.IInventoryLotDetailRelationship");
                case "TaxDetail":
                    return Type.GetType("Dravobex.ContentCentral.BusinessObjects.Integration.Sage50Canada.Interfaces.ITaxDetail");
                case "TaxCode":
                    return Type.GetType("Dravobex.ContentCentral.BusinessObjects.Integration.Sage50Canada.Interfaces.ITaxCode");
                case "TaxCodeDetail":
                    return Type.GetType("Dravobex.ContentCentral.BusinessObjects.Integration.Sage50Canada.Interfaces.ITaxCodeDetail");
                case "InvoiceTrackingLookupLineTaxDetail":
                    return Type.GetType("Dravobex.ContentCentral.BusinessObjects.Integration.Sage50Canada.Interfaces.IInvoiceTrackingLookupLineTaxDetail");
                case "InvoiceTrackingLookupTaxTotal":
                    return Type.GetType("Dravobex.ContentCentral.BusinessObjects.Integration.Sage50Canada.Interfaces.IInvoiceTrackingLookupTaxTotal");
                case "FileVersion":
                    return Type.GetType("Dravobex.ContentCentral.BusinessObjects.Integration.Sage50Canada.Interfaces.IFileVersion");
            }

            // Unknown names return null instead of throwing.
            // GetPropertyNamesForListDataResourceByDocTypeFieldDataType relies on this to return
            // an empty array.
            return null;
        }

        /// <summary>
        /// Get resources that are updated via Sage SyncList/LookupData (get/retrieve)
        /// </summary>
        public static string[] GetKnownResourceNamesForListAndLookupData()
        {
            // Lists all 17 ResourceType members in declaration order.
            return new string[] {
                ResourceType.JournalEntry.ToString(),
                ResourceType.JournalEntryAccount.ToString(),
                ResourceType.InvoiceTrackingLookup.ToString(),
                ResourceType.InvoiceTrackingLookupLine.ToString(),
                ResourceType.InventoryTracking.ToString(),
                ResourceType.InventoryTrackingLine.ToString(),
                ResourceType.Vendor.ToString(),
                ResourceType.VendorTransaction.ToString(),
                ResourceType.VendorTransactionDate.ToString(),
                ResourceType.InventoryLot.ToString(),
                ResourceType.InventoryLotDetailRelationship.ToString(),
                ResourceType.TaxDetail.ToString(),
                ResourceType.TaxCode.ToString(),
                ResourceType.TaxCodeDetail.ToString(),
                ResourceType.InvoiceTrackingLookupLineTaxDetail.ToString(),
                ResourceType.InvoiceTrackingLookupTaxTotal.ToString(),
                ResourceType.FileVersion.ToString()
            };
        }

        /// <summary>
        /// Includes each type's nullable form so a nullable property type also passes the HashSet
        /// filter.
        /// </summary>
        private static Type[] GetSupportedNumericDataTypes()
        {
            return new Type[] {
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
                typeof(double?)
            };
        }

        private static Type[] GetSupportedDateTimeDataTypes()
        {
            return new Type[] { typeof(DateTime), typeof(DateTime?) };
        }

        /// <summary>
        /// A Text field accepts strings plus every date and numeric type, so it can map to almost
        /// any resource field. Any other DocTypeFieldDataType value throws NotImplementedException.
        /// </summary>
        private static Type[] GetSupportedResourcePropertyTypesForFieldDataByDocTypeFieldDataType(DocTypeFieldDataType fieldDataType)
        {
            switch (fieldDataType)
            {
                case DocTypeFieldDataType.Date:
                    return Sage50Canada.GetSupportedDateTimeDataTypes();

                case DocTypeFieldDataType.Numeric:
                    return Sage50Canada.GetSupportedNumericDataTypes();

                case DocTypeFieldDataType.Text:
                    return new Type[] { typeof(string) }
                        .Concat(Sage50Canada.GetSupportedDateTimeDataTypes())
                        .Concat(Sage50Canada.GetSupportedNumericDataTypes())
                        .ToArray();
            }

            throw new NotImplementedException();
        }

        /// <summary>
        /// Takes a short resource name such as "Vendor", not an interface name. Example: ("Vendor",
        /// Numeric) resolves to IVendor and reflects the fields of Sage50CanadaProxy.Vendor. It
        /// keeps fields mapped to Int32, Decimal or Double and returns their names sorted. A name
        /// that does not resolve gives an empty array.
        /// </summary>
        public static string[] GetPropertyNamesForListDataResourceByDocTypeFieldDataType(string typeFullName, DocTypeFieldDataType fieldDataType)
        {
            var type = Sage50Canada.GetKnownResourceTypeByName(typeFullName);
            if (type != null)
            {
                // The fields are reduced by GetPropertiesForType to six types: Int32, DateTime,
                // Decimal, String, Boolean and Double. Boolean is in none of the supported lists,
                // so boolean fields match no field data type.
                var supportedPropertyTypes = new HashSet<Type>(Sage50Canada.GetSupportedResourcePropertyTypesForFieldDataByDocTypeFieldDataType(fieldDataType));

                // type.Name is the short name without namespace, such as "IJournalEntry", which is
                // the form GetPropertiesForType compares against.
                return Sage50Canada.GetPropertiesForType(type.Name)
                    .Where(x => supportedPropertyTypes.Contains(x.Value))
                    .Select(x => x.Key)
                    .OrderBy(x => x)
                    .ToArray();
            }
            return new string[] { };
        }

        /// <summary>
        /// Receives a CLR type's short Name, such as "Int16" or "String", and lowercases it before
        /// matching. Example: an Int16 field gives "int16", which maps to "System.Int32". A long
        /// field's Name is "Int64", so it also becomes System.Int32; the "long" case matches only a
        /// type literally named long. Any unlisted name, such as "Decimal" or "Single", throws
        /// NotImplementedException.
        /// </summary>
        private static string GetSQLEquivalentFieldType(string fieldType)
        {
            switch (fieldType.ToLower())
            {
                case "int":
                case "int16":
                case "int32":
                case "int64":
                case "short":
                    return "System.Int32";

                case "ft_date":
                case "ft_time":
                    return "System.DateTime";

                case "long":
                    return "System.Decimal";

                case "string":
                    return "System.String";

                case "boolean":
                    return "System.Boolean";

                case "double":
                    return "System.Double";
            }

            throw new NotImplementedException();
        }

        /// <summary>
        /// Expects the interface short name, such as "IVendor", and reflects the matching proxy
        /// class. GetFields() returns public fields only; properties are not included.
        /// </summary>
        public static KeyValuePair<string, Type>[] GetPropertiesForType(string typeName)
        {
            var fields = (typeName == "IJournalEntry") ? (typeof(Sage50CanadaProxy.JournalEntry).GetFields()) :
                         (typeName == "IJournalEntryAccount") ? (typeof(Sage50CanadaProxy.JournalEntryAccount).GetFields()) :
                         (typeName == "IInvoiceTrackingLookup") ? (typeof(Sage50CanadaProxy.InvoiceTrackingLookup).GetFields()) :
                         (typeName == "IInvoiceTrackingLookupLine") ? (typeof(Sage50CanadaProxy.InvoiceTrackingLookupLine).GetFields()) :
                         (typeName == "IInventoryTracking") ? (typeof(Sage50CanadaProxy.InventoryTracking).GetFields()) :
                         (typeName == "IInventoryTrackingLine") ? (typeof(Sage50CanadaProxy.InventoryTrackingLine).GetFields()) :
                         (typeName == "IVendor") ? (typeof(Sage50CanadaProxy.Vendor).GetFields()) :
                         (typeName == "IVendorTransaction") ? (typeof(Sage50CanadaProxy.VendorTransaction).GetFields()) :
                         (typeName == "IVendorTransactionDate") ? (typeof(Sage50CanadaProxy.VendorTransactionDate).GetFields()) :
                         (typeName == "IInventoryLot") ? (typeof(Sage50CanadaProxy.InventoryLot).GetFields()) :
                         (typeName == "IInventoryLotDetailRelationship") ? (typeof(Sage50CanadaProxy.InventoryLotDetailRelationship).GetFields()) :
                         (typeName == "ITaxDetail") ? (typeof(Sage50CanadaProxy.TaxDetail).GetFields()) :
                         (typeName == "ITaxCode") ? (typeof(Sage50CanadaProxy.TaxCode).GetFields()) :
                         (typeName == "ITaxCodeDetail") ? (typeof(Sage50CanadaProxy.TaxCodeDetail).GetFields()) :
                         (typeName == "IInvoiceTrackingLookupLineTaxDetail") ? (typeof(Sage50CanadaProxy.InvoiceTrackingLookupLineTaxDetail).GetFields()) :
                         (typeName == "IInvoiceTrackingLookupTaxTotal") ? (typeof(Sage50CanadaProxy.InvoiceTrackingLookupTaxTotal).GetFields()) :
                         (typeName == "IFileVersion") ? (typeof(Sage50CanadaProxy.FileVersion).GetFields()) :
                         null;

            // Unlike GetKnownResourceTypeByName, an unknown name here throws instead of returning
            // null or an empty result.
            if (fields == null)
            {
                throw new NotImplementedException();
            }

            var properties = new List<KeyValuePair<string, Type>>(fields.Length);
            // A single proxy field whose type GetSQLEquivalentFieldType does not list makes this
            // loop throw, so the whole call fails for that resource. Reflection does not guarantee
            // field order, which is why callers sort by name.
            foreach (var field in fields)
            {
                string dataType = GetSQLEquivalentFieldType(field.FieldType.Name);
                // Each of the six mapped names is a core library type, so Type.GetType resolves it
                // without an assembly name.
                properties.Add(new KeyValuePair<string, Type>(field.Name, Type.GetType(dataType)));
            }
            return properties.ToArray();
        }
    }
}
