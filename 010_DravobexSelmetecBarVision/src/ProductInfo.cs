/*
 * Supplies the product name and a version string read once from this assembly's attributes, which
 * FullName joins with a space.
 */
using System;
using System.Reflection;

namespace Dravobex.Selmetec.BarVision
{
    public static class ProductInfo
    {
        public const string Name = "Selmetec BarVision";
        public static string FullName => Name + " " + Version;

        /// <summary>
        /// Prefers the informational version, then the assembly version. It returns "unknown" when
        /// neither exists or when reading them throws.
        /// </summary>
        private static string ResolveVersion()
        {
            try
            {
                Assembly assembly = typeof(ProductInfo).GetTypeInfo().Assembly;
                var informational = assembly.GetCustomAttribute<AssemblyInformationalVersionAttribute>();
                if (informational != null && !string.IsNullOrEmpty(informational.InformationalVersion))
                    return informational.InformationalVersion;
                return assembly.GetName().Version?.ToString() ?? "unknown";
            }
            catch (Exception)
            {
                return "unknown";
            }
        }

        public static string Version { get; } = ResolveVersion();
    }
}
