/*
 * Reads and writes public properties by name through reflection, returning a default value or
 * false when no property with that name exists.
 */
using System;

namespace Dravobex.ContentCentral.BusinessObjects.Integration
{
    class ReflectionHelper
    {
        public static string GetPropertyIfExistentAsString(object target, string propertyName)
        {
            // Convert.ToString turns a missing property or a null value into an empty string.
            return Convert.ToString(GetPropertyIfExistent<object>(target, propertyName));
        }

        public static T GetPropertyIfExistent<T>(object target, string propertyName)
        {
            // Looks up a public instance property by exact name on the runtime type, so target
            // must not be null.
            var property = target.GetType().GetProperty(propertyName);

            if (property != null)
            {
                // The cast throws InvalidCastException when the value is not a T.
                return (T)property.GetValue(target);
            }

            return default(T);
        }

        public static bool SetPropertyIfExistent(object target, string propertyName, object value)
        {
            var property = target.GetType().GetProperty(propertyName);
            if (property == null) { return false; }
            property.SetValue(target, value);
            return true;
        }
    }
}
