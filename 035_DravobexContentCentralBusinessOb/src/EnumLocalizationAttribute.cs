using System;

namespace Dravobex.ContentCentral.BusinessObjects {

    /// <summary>
    /// Custom attribute used to establish relationship between an enum and the localization key used by views (or other locations).
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)]
    public class EnumLocalizationAttribute : Attribute {

        /// <summary>
        /// Null or empty here means no separate plural key was given; the getter then falls back to
        /// the singular key.
        /// </summary>
        private string _pluralLocalizationKey;

        /// <param name="localizationKey">The localization key.</param>
        public EnumLocalizationAttribute(string localizationKey) {
            LocalizationKey = localizationKey;
        }

        /// <param name="localizationKey">The singular localization key.</param>
        /// <param name="pluralLocalizationKey">The plural localization key.</param>
        public EnumLocalizationAttribute(string localizationKey, string pluralLocalizationKey) {
            LocalizationKey = localizationKey;
            PluralLocalizationKey = pluralLocalizationKey;
        }

        /// <summary>
        /// The singular localization key.
        /// </summary>
        public string LocalizationKey { get; private set; }

        /// <summary>
        /// The plural localization key.
        /// </summary>
        public string PluralLocalizationKey {
            // Never returns null unless LocalizationKey is null, so callers can treat a plural
            // lookup as always having a key to resolve.
            get {
                if (!string.IsNullOrEmpty(_pluralLocalizationKey)) {
                    return _pluralLocalizationKey;
                }
                return LocalizationKey;
            }
            private set {
                _pluralLocalizationKey = value;
            }
        }
    }
}
