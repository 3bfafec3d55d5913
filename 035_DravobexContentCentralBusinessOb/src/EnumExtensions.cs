/*
 * Extension helpers that turn Language values into culture names and display names, parse strings
 * into enum values, read attributes off enum members, and look up localized text for a member
 * through its EnumLocalization attribute and the EnumStrings resources. The Try variants call the
 * throwing versions and report failure through a bool instead of an exception. The overloads
 * without a plural argument pass false.
 */
namespace Dravobex.ContentCentral.BusinessObjects
{
    using Dravobex.ContentCentral.BusinessObjects.ResourceFiles;
    using System;
    using System.Reflection;

    public static class EnumExtensions
    {
        /// <summary>
        /// Returns the .NET culture name for each listed language. Any other value falls through to
        /// its member name, or to its number if it names no member.
        /// </summary>
        public static string ToCultureString(this Language value)
        {
            switch (value)
            {
                case Language.EN_US:
                    return "en-US";
                case Language.ES:
                    return "es";
                case Language.FR_CA:
                    return "fr-CA";
                case Language.AR_SA:
                    return "ar-SA";
                case Language.PT_BR:
                    return "pt-BR";
                case Language.NL:
                    return "nl";
            }

            return value.ToString();
        }

        /// <summary>
        /// Returns each language's name as written in that language. Unlisted values fall back the
        /// same way as in ToCultureString.
        /// </summary>
        public static string ToLanguageString(this Language value)
        {
            switch (value)
            {
                case Language.EN_US:
                    return "English (US)";
                case Language.ES:
                    return "Español";
                case Language.FR_CA:
                    return "Français Canadien";
                case Language.AR_SA:
                    return "العربية";
                case Language.PT_BR:
                    return "Portugués";
                case Language.NL:
                    return "Nederlands";
            }

            return value.ToString();
        }
        /// <summary>
        /// The parse is case-sensitive. T has no constraint, so a non-enum T, an unknown name, an
        /// empty string or null makes Enum.Parse throw.
        /// </summary>
        public static T Parse<T>(this string value)
        {
            return (T)Enum.Parse(typeof(T), value);
        }

        public static Enum Parse(Type enumType, string value)
        {
            return (Enum)Enum.Parse(enumType, value);
        }

        /// <summary>
        /// GetMember looks the member up by its ToString text. A value that names no single member,
        /// such as an undefined number or a combination of flags, gets an empty array, and the [0]
        /// index then throws IndexOutOfRangeException.
        /// </summary>
        public static T[] GetMemberCustomAttributes<T>(this Enum @enum, bool inherit) where T : class
        {
            MemberInfo[] memInfo = @enum.GetType().GetMember(@enum.ToString());
            T[] results = (T[])memInfo[0].GetCustomAttributes(typeof(T), inherit);
            return results;
        }

        /// <summary>
        /// The struct constraint cannot require an enum, so the check happens at run time. TEnum
        /// plays no other part in the lookup.
        /// </summary>
        public static string ToLocalizedString<TEnum>(this Enum value, bool plural) where TEnum : struct
        {
            if (!typeof(TEnum).IsEnum)
                throw new ArgumentException("Type TEnum must be a System.Enum");

            return value.ToLocalizedString(plural);
        }

        /// <summary>
        /// The display text named by the member's EnumLocalization attribute (its plural key when
        /// plural is set), or the member name when there is none.
        /// </summary>
        public static string ToLocalizedString(this Enum value, bool plural)
        {
            Type type = value.GetType();

            //try to get field info
            FieldInfo memInfo = type.GetField(value.ToString());

            // GetField finds nothing for combined flags or undefined numbers, so those values go
            // straight to ToString.
            if (memInfo != null)
            {
                //try to get attr from infos
                EnumLocalizationAttribute[] attributes = (EnumLocalizationAttribute[])memInfo
                   .GetCustomAttributes(typeof(EnumLocalizationAttribute), false);

                //check for attribute existence on enum infos
                if (attributes != null && attributes.Length > 0)
                {
                    // If the chosen key is null, ResourceManager.GetString throws
                    // ArgumentNullException. A key with no resource returns null and falls through
                    // to the member name. The lookup uses the current UI culture.
                    string key = (plural) ? attributes[0].PluralLocalizationKey :
                        attributes[0].LocalizationKey;
                    string result = EnumStrings.ResourceManager.GetString(key);
                    if (result != null)
                        return result;
                }
            }

            return value.ToString();
        }

        public static string ToLocalizedString<TEnum>(this Enum value) where TEnum : struct
        {
            return value.ToLocalizedString<TEnum>(false);
        }

        public static string ToLocalizedString(this Enum value)
        {
            return value.ToLocalizedString(false);
        }

        /// <summary>
        /// Catches every exception from the lookup, including the run-time enum check, and returns
        /// false with result set to null.
        /// </summary>
        public static bool TryToLocalizedString<TEnum>(this Enum value, bool plural, out string result)
            where TEnum : struct
        {
            try
            {
                result = value.ToLocalizedString<TEnum>(plural);
            }
            catch
            {
                result = null;
                return false;
            }
            return true;
        }

        public static bool TryToLocalizedString(this Enum value, bool plural, out string result)
        {
            try
            {
                result = value.ToLocalizedString(plural);
            }
            catch
            {
                result = null;
                return false;
            }
            return true;
        }

        public static bool TryToLocalizedString<TEnum>(this Enum value, out string result)
            where TEnum : struct
        {
            return value.TryToLocalizedString<TEnum>(false, out result);
        }

        public static T ToEnum<T>(this string value) where T : struct
        {
            return value.ToEnum<T>(false);
        }

        /// <summary>
        /// Enum.Parse accepts numeric strings, so a defined check follows. Take a flags enum with
        /// A=1 and B=2: "3" formats as "A, B", and the comma lets it through. "8" formats as "8",
        /// is not defined, and throws ArgumentException.
        /// </summary>
        public static T ToEnum<T>(this string value, bool ignoreCase)
            where T : struct
        {
            T result = (T)Enum.Parse(typeof(T), value, ignoreCase);
            if (!Enum.IsDefined(typeof(T), result) && !result.ToString().Contains(","))
                throw new ArgumentException();

            return result;
        }

        /// <summary>
        /// Any parse failure, null input included, returns false with result set to default(T), the
        /// enum's zero value.
        /// </summary>
        public static bool TryToEnum<T>(this string value, bool ignoreCase, out T result)
            where T : struct
        {
            try
            {
                result = value.ToEnum<T>(ignoreCase);

            }
            catch
            {
                result = new T();
                return false;
            }
            return true;
        }
    }
}
