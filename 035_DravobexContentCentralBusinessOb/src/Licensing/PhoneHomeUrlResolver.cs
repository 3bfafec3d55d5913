/*
 * Chooses the base URL for licensing server calls. The PhoneHomeBaseUrl app setting is used first.
 * Next comes the CC_PHONEHOME_DEBUG_URL environment variable, looked up at process, then user,
 * then machine level. Otherwise ProductionUrl is used. A blank value is skipped, and any exception
 * while reading either source also falls back to ProductionUrl.
 */
using System;

namespace Dravobex.ContentCentral.BusinessObjects.Licensing
{
    public static class PhoneHomeUrlResolver
    {
        public const string ProductionUrl = "https://et.vendor.example";
        public const string DebugDefaultUrl = "http://localhost:1982";
        public const string EnvVarName = "CC_PHONEHOME_DEBUG_URL";
        public const string AppSettingKey = "PhoneHomeBaseUrl";

        public static string GetBaseUrl()
        {
            try
            {
                string overrideValue = ReadAppSetting();
                if (!string.IsNullOrWhiteSpace(overrideValue))
                {
                    return Normalize(overrideValue);
                }

                string envValue = ReadEnvVar();
                if (!string.IsNullOrWhiteSpace(envValue))
                {
                    return Normalize(envValue);
                }
            }
            catch
            {
            }

            return ProductionUrl;
        }

        /// <summary>
        /// Compares the resolved URL rather than checking whether an override exists. An override
        /// that normalizes to ProductionUrl, ignoring case, still counts as production.
        /// </summary>
        public static bool IsNonProductionUrl()
        {
            return !string.Equals(GetBaseUrl(), ProductionUrl, StringComparison.OrdinalIgnoreCase);
        }

        private static string ReadEnvVar()
        {
            return Environment.GetEnvironmentVariable(EnvVarName)
                ?? Environment.GetEnvironmentVariable(EnvVarName, EnvironmentVariableTarget.User)
                ?? Environment.GetEnvironmentVariable(EnvVarName, EnvironmentVariableTarget.Machine);
        }

        private static string ReadAppSetting()
        {
            return System.Configuration.ConfigurationManager.AppSettings[AppSettingKey];
        }

        private static string Normalize(string url)
        {
            return url.Trim().TrimEnd('/').TrimEnd('"');
        }
    }
}
