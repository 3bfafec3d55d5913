/*
 * Reads a named value from either an ExpandoObject or an ordinary object, returning null when the
 * value is absent, and also offers the result as a string.
 */
using System;
using System.Collections.Generic;
using System.Dynamic;

namespace Dravobex.ContentCentral.BusinessObjects.Integration
{
    public static class Util
    {
        public static object GetObjectPropertyValue<T>(T targetObject, string propertyName, int? isForLineItemRowIndex)
        {
            // ExpandoObject members are dynamic and reflection cannot find them as properties, so
            // they are read through the object's dictionary view.
            if (targetObject is ExpandoObject)
            {
                var o = (IDictionary<string, object>)targetObject;

                object value;
                try
                {
                    // A missing key throws KeyNotFoundException, which is logged as a warning and
                    // turned into a null result.
                    value = o[propertyName];

                }
                catch (Exception ex)
                {
                    LogHelper.Log(ex, System.Diagnostics.TraceEventType.Warning);
                    value = null;
                }
                return value;
            }

            // Any other object goes through reflection, which yields null when no public property
            // has this name.
            return ReflectionHelper.GetPropertyIfExistent<object>(targetObject, propertyName);
        }

        public static string GetObjectPropertyValueAsString(object targetObject, string propertyNameOrJsonPath, int? isForLineItemRowIndex)
        {
            // A null value comes back from Convert.ToString as an empty string.
            return Convert.ToString(GetObjectPropertyValue(targetObject, propertyNameOrJsonPath, isForLineItemRowIndex));
        }
    }
}
