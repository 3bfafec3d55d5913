using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Serialization;
using Dravobex.ContentCentral.BusinessObjects.Integration.Workday.API.Base;
using Dravobex.ContentCentral.BusinessObjects.Integration.Workday.API.CustomReports;

namespace Dravobex.ContentCentral.BusinessObjects.Integration.Workday.API
{
    /// <summary>
    /// Helpers shared by the Workday wrappers, custom reports and the field mapping screens.
    /// </summary>
    public static class Util
    {
        /// <summary>
        /// Converts a mapped value to the type of a web service property. Returns false when there
        /// is no value or it cannot be converted; strings are returned as they are, even empty.
        /// </summary>
        public static bool GetPropertyValueForWebService(Type propertyType, ServiceOperationFieldValue fieldValue, out object propertyValue)
        {
            propertyValue = null;
            if (fieldValue == null || fieldValue.RawValue == null)
                return false;

            var targetType = Nullable.GetUnderlyingType(propertyType) ?? propertyType;
            if (targetType == typeof(string))
            {
                propertyValue = fieldValue.FormattedValue_IfPropertyIsString;
                return true;
            }
            if (targetType.IsInstanceOfType(fieldValue.RawValue))
            {
                propertyValue = fieldValue.RawValue;
                return true;
            }

            var rawText = fieldValue.RawValue as string;
            if (rawText != null && rawText.Trim().Length == 0)
                return false;
            try
            {
                propertyValue = Convert.ChangeType(fieldValue.RawValue, targetType, CultureInfo.CurrentCulture);
                return true;
            }
            catch (Exception ex) when (ex is FormatException || ex is InvalidCastException || ex is OverflowException)
            {
                propertyValue = null;
                return false;
            }
        }

        /// <summary>
        /// Sets the named property from a mapped value when the object has it and the value
        /// converts; an empty string counts as no value. With setSpecifiedProperty the matching
        /// NameSpecified flag is set too, so the serializer sends the value.
        /// </summary>
        public static bool SetPropertyIfExistent(object target, string propertyName, ServiceOperationFieldValue fieldValue, bool setSpecifiedProperty)
        {
            var property = target.GetType().GetProperty(propertyName);
            object propertyValue;
            if (property == null || !property.CanWrite ||
                !GetPropertyValueForWebService(property.PropertyType, fieldValue, out propertyValue) ||
                (propertyValue is string && ((string)propertyValue).Length == 0))
                return false;

            property.SetValue(target, propertyValue);
            if (setSpecifiedProperty)
            {
                var specifiedProperty = target.GetType().GetProperty(propertyName + "Specified");
                if (specifiedProperty != null && specifiedProperty.PropertyType == typeof(bool))
                    specifiedProperty.SetValue(target, true);
            }
            return true;
        }

        /// <summary>
        /// Reads a property as text. Response data that holds several entries (an array) is read
        /// from its first entry.
        /// </summary>
        public static string GetObjectPropertyValueAsString(object targetObject, string propertyName)
        {
            var entries = targetObject as IEnumerable;
            if (entries != null && !(targetObject is string))
                targetObject = entries.Cast<object>().FirstOrDefault();
            if (targetObject == null)
                return "";
            return Integration.Util.GetObjectPropertyValueAsString(targetObject, propertyName, null);
        }

        /// <summary>
        /// Copies a generated Workday object into another generated type of the same XML shape
        /// (for example one reference type into another with the same ID elements).
        /// </summary>
        public static T CopySimpleObjectToDifferentType<T>(object source)
        {
            var root = new XmlRootAttribute("Copy") { Namespace = "urn:com.workday/bsvc" };
            using (var writer = new StringWriter())
            {
                new XmlSerializer(source.GetType(), root).Serialize(writer, source);
                using (var reader = new StringReader(writer.ToString()))
                {
                    return (T)new XmlSerializer(typeof(T), root).Deserialize(reader);
                }
            }
        }

        /// <summary>
        /// Finds the operation enum value named by service/serviceOperation and, for web services,
        /// creates the wrapper of the integration application's API version that runs it. Custom
        /// reports have no wrapper object (ReportRest is static), so serviceClient is null for them.
        /// </summary>
        public static void GetWorkdaysServiceFromAttributes(Guid integrationApplicationId,
            IntegrationApplication.Workday.ServiceType serviceType, string service, string serviceOperation,
            out Enum serviceOperationEnum, out ServiceClientBase serviceClient)
        {
            var operationEnumType = GetOperationEnumType(serviceType, service);
            serviceOperationEnum = (Enum)Enum.Parse(operationEnumType, serviceOperation);
            serviceClient = null;

            var apiVersion = new Workday(integrationApplicationId).ApiVersion;
            var clientType = operationEnumType
                .GetCustomAttributes(typeof(WorkdayServiceEnumAttribute), false)
                .Cast<WorkdayServiceEnumAttribute>()
                .Select(x => x.ServiceClientType)
                .FirstOrDefault(x => IsForApiVersion(x, apiVersion) || !typeof(ServiceClientBase).IsAssignableFrom(x));
            if (clientType != null && typeof(ServiceClientBase).IsAssignableFrom(clientType))
                serviceClient = (ServiceClientBase)Activator.CreateInstance(clientType, integrationApplicationId);
        }

        /// <summary>
        /// Lists the fields of an operation's data type for the given API version (from the
        /// I&lt;DataType&gt; interface in the version's Interfaces namespace when there is one), or
        /// the output fields of a custom report. An operation not meant for the usage lists none.
        /// </summary>
        public static ServiceOperationPropertyMetadata[] GetPropertiesForServiceObject(Guid integrationApplicationId,
            IntegrationApplication.Workday.ServiceType serviceType, string service, string serviceOperation,
            IntegrationApplication.Workday.OperationUsage operationUsage, string apiVersionEnumName, Guid? reportId)
        {
            if (serviceType == IntegrationApplication.Workday.ServiceType.Report)
            {
                var report = Workday.GetReportFromDatabaseById(integrationApplicationId, reportId.Value);
                return (report.OutputFields ?? new OutputReportField[0])
                    .Select(x => new ServiceOperationPropertyMetadata { Name = x.Name, DisplayName = x.Name })
                    .ToArray();
            }

            var operation = (Enum)Enum.Parse(GetOperationEnumType(serviceType, service), serviceOperation);
            var operationAttribute = operation.GetMemberCustomAttributes<WorkdayServiceOperationAttribute>(false)
                .FirstOrDefault(x => IsForApiVersion(x.DataType, apiVersionEnumName));
            if (operationAttribute == null || (operationAttribute.OperationUsage & operationUsage) == 0)
                return new ServiceOperationPropertyMetadata[0];

            var dataType = operationAttribute.DataType;
            var metadataType = dataType.Assembly.GetType(dataType.Namespace + ".Interfaces.I" + dataType.Name) ?? dataType;

            // Base interfaces first; a member declared again further down replaces the inherited one.
            var properties = new List<PropertyInfo>();
            foreach (var type in Enumerable.Reverse(metadataType.GetInterfaces()).Concat(new[] { metadataType }))
            {
                foreach (var property in type.GetProperties())
                {
                    var index = properties.FindIndex(x => x.Name == property.Name);
                    if (index >= 0)
                        properties[index] = property;
                    else
                        properties.Add(property);
                }
            }

            return properties
                .Where(x => x.GetCustomAttributes(typeof(BrowsableAttribute), true).Cast<BrowsableAttribute>().All(b => b.Browsable))
                .Select(x =>
                {
                    var displayName = x.GetCustomAttributes(typeof(DisplayNameAttribute), true).Cast<DisplayNameAttribute>().FirstOrDefault();
                    var metadata = x.GetCustomAttributes(typeof(ServiceOperationPropertyMetadataAttribute), true).Cast<ServiceOperationPropertyMetadataAttribute>().FirstOrDefault();
                    return new ServiceOperationPropertyMetadata
                           {
                               Name = x.Name,
                               DisplayName = displayName == null ? x.Name : displayName.DisplayName,
                               IsRequired = metadata != null && metadata.IsRequired,
                               IsLineItemField = metadata != null && metadata.IsLineItemField,
                               AllowMultipleMappings = metadata != null && metadata.AllowMultipleMappings,
                           };
                })
                .ToArray();
        }

        private static Type GetOperationEnumType(IntegrationApplication.Workday.ServiceType serviceType, string service)
        {
            // Reports are chosen by their ID; every report runs through the AllReports service.
            var serviceEnum = serviceType == IntegrationApplication.Workday.ServiceType.Report
                ? (Enum)IntegrationApplication.Workday.ServiceReport.AllReports
                : (Enum)Enum.Parse(typeof(IntegrationApplication.Workday.ServiceService), service);
            return serviceEnum.GetMemberCustomAttributes<WorkdayServiceAttribute>(false)[0].OperationEnumType;
        }

        private static bool IsForApiVersion(Type type, string apiVersionEnumName)
        {
            return !string.IsNullOrEmpty(apiVersionEnumName) && (type.Namespace + ".").Contains("." + apiVersionEnumName + ".");
        }
    }
}
