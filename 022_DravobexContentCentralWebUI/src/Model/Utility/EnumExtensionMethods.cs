/*
 * Turns enum values into localized display text read from the executing assembly's
 * Properties.Resources. GetAllValuesAndNames lists each value of an enum type, minus any excluded
 * ones, paired with the text GetLocalizedDescription finds for it. That lookup builds a resource
 * key from the enclosing type names, the enum name and the value name.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Resources;

namespace Dravobex.ContentCentral.WebUI.Model.Utility
{

    public static class EnumExtensionMethods
    {

        public static List<KeyValuePair<Enum, string>> GetAllValuesAndNames<T>(bool plural = false, T[] valuesToExclude = null) where T : struct
        {
            Type enumType = typeof(T);

            // T is only constrained to struct, so non-enum structs are rejected here at runtime.
            if (!enumType.IsEnum)
            {
                throw new ArgumentException(enumType.Name + "is not an enum.");
            }

            // The HashSet collapses names that share one underlying value into a single entry.
            HashSet<Enum> values = new HashSet<Enum>(GetNonExcludedValues(enumType, valuesToExclude));
            List<KeyValuePair<Enum, string>> valuesAndNames = new List<KeyValuePair<Enum, string>>(values.Count);

            foreach (Enum value in values)
            {
                valuesAndNames.Add(new KeyValuePair<Enum, string>(value, value.GetLocalizedDescription(plural)));
            }

            return valuesAndNames;
        }

        static IEnumerable<Enum> GetNonExcludedValues<T>(Type enumType, T[] valuesToExclude) where T: struct
        {
            Func<Enum, bool> shouldInclude;

            if (valuesToExclude == null)
            {
                shouldInclude = (x) => true;
            }
            else
            {
                // A value is dropped when it equals any element of valuesToExclude; a null array
                // keeps every value.
                shouldInclude = (x) => !valuesToExclude.Any((y) => x.Equals(y));
            }

            foreach (Enum value in Enum.GetValues(enumType))
            {
                if (shouldInclude(value))
                {
                    yield return value;
                }
            }
        }

        public static string GetLocalizedDescription(this Enum value, bool plural = false)
        {
            Type type = value.GetType();
            string name = Enum.GetName(type, value);

            // Enum.GetName returns null for a value with no defined name, such as a combination of
            // flags, and null is then returned.
            if (name != null)
            {
                Assembly resourceAssembly = Assembly.GetExecutingAssembly();
                ResourceManager resourceManager = new ResourceManager(resourceAssembly.GetName().Name + ".Properties.Resources", resourceAssembly);
                // For example, value Foo of enum Kind nested in class Outer gives key
                // Outer_Kind_Foo, or Outer_Kind_Foo_Plural when plural is set.
                string key = GetFullNestedTypeName(type) + "_" + name;

                if (plural)
                {
                    key += "_Plural";
                }

                string description = resourceManager.GetString(key);

                // A missing or empty resource string also yields null rather than the plain value
                // name.
                if (!String.IsNullOrEmpty(description))
                {
                    return description;
                }
            }

            return null;
        }

        static string GetFullNestedTypeName(Type type)
        {
            string typeName = type.Name;

            while (type.IsNested)
            {
                type = type.DeclaringType;
                typeName = type.Name + "_" + typeName;
            }

            return typeName;
        }
    }
}
