using System;
using System.Globalization;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text.Encodings.Web;

namespace Dravobex.ContentCentral.BusinessObjects
{
    /// <summary>
    /// Registers AssemblyResolve handlers so that requests for any version of these assemblies
    /// resolve to the copy this library was built with.
    /// </summary>
    internal static class RedirectAssembliesToCurrentVersions
    {
        private static void RedirectAssemblyToCurrentVersion(Assembly currentAssembly)
        {
            RedirectAssemblyToCurrentVersion(currentAssembly.GetName());
        }

        /// <summary>
        /// Adds one resolve handler per assembly. The handler only answers requests whose short
        /// name matches, and first returns any already loaded assembly with that name.
        /// </summary>
        private static void RedirectAssemblyToCurrentVersion(AssemblyName currentAssyName)
        {
            var currentAssyShortName = currentAssyName.Name;
            // Redirect current version assembly

            // Bind this here, so the closure
            // can access the value when executing.
            Boolean resolving = false;

            ResolveEventHandler ReRegisterAssemblyAssemblyResolve = (sender, args) =>
            {
                // Try to parse the full assembly name,
                // so we can compare short names later
                var dotnetCoreAssemblyName = new AssemblyName(args.Name);

                if (dotnetCoreAssemblyName.Name != currentAssyShortName)
                    return null;

                // Is our expected assembly loaded?
                var loadedAssembly = AppDomain.CurrentDomain.GetAssemblies()
                    .FirstOrDefault(a => a.GetName().Name == currentAssyShortName);

                if (loadedAssembly != null)
                    return loadedAssembly;

                if (resolving)
                    return null;

                // Nope? Then we need to redirect it => Clone the original
                // assembly name an update the version of it to the most
                // current one available, we shipped
                dotnetCoreAssemblyName.Version = currentAssyName.Version;
                dotnetCoreAssemblyName.SetPublicKeyToken(currentAssyName.GetPublicKeyToken());
                dotnetCoreAssemblyName.CultureInfo = CultureInfo.InvariantCulture;

                // Recursive call of our resolve event handler will be exited
                // by the resolving check above
                resolving = true;
                try
                {
                    return Assembly.Load(dotnetCoreAssemblyName);
                }
                finally
                {
                    // Cleared in finally so a failed load does not block later resolve attempts.
                    resolving = false;
                }
            };

            AppDomain.CurrentDomain.AssemblyResolve += ReRegisterAssemblyAssemblyResolve;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void RedirectSystemMemory()
        {
            // We need to reference the code inside the method inside an own method
            // so it won't get loaded before the handler was bound
            var currentSystemMemoryAssyRef = Assembly.ReflectionOnlyLoad("System.Memory");
            RedirectAssemblyToCurrentVersion(currentSystemMemoryAssyRef.GetName());
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void RedirectSystemTextEncodingsWeb()
        {
            var currentAssembly = typeof(HtmlEncoder).Assembly;

            RedirectAssemblyToCurrentVersion(currentAssembly);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void RedirectSystemThreadingTasksExtensions()
        {
            var currentAssembly = typeof(System.Threading.Tasks.ValueTask).Assembly;

            RedirectAssemblyToCurrentVersion(currentAssembly);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void RedirectSystemRuntimeCompilerServicesUnsafe()
        {
            var currentAssembly = typeof(System.Runtime.CompilerServices.Unsafe).Assembly;

            RedirectAssemblyToCurrentVersion(currentAssembly);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void RedirectMicrosoftBclAsyncInterfaces()
        {
            var currentAssembly = typeof(System.IAsyncDisposable).Assembly;

            RedirectAssemblyToCurrentVersion(currentAssembly);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void RedirectSystemNetHttpWinHttpHandler()
        {
            var currentAssembly = typeof(WinHttpHandler).Assembly;

            RedirectAssemblyToCurrentVersion(currentAssembly);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void RedirectSystemDiagnosticsDiagnosticsSource()
        {
            var currentAssembly = typeof(System.Diagnostics.Activity).Assembly;

            RedirectAssemblyToCurrentVersion(currentAssembly);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void RedirectMicrosoftIdentityClient()
        {
            var currentAssembly = typeof(Microsoft.Identity.Client.AccountId).Assembly;

            RedirectAssemblyToCurrentVersion(currentAssembly);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void RedirectSystemJsonText()
        {
            var currentAssembly = typeof(System.Text.Json.JsonDocument).Assembly;

            RedirectAssemblyToCurrentVersion(currentAssembly);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void RedirectAzureCore()
        {
            var currentAssembly = typeof(Azure.Core.TokenCredential).Assembly;

            RedirectAssemblyToCurrentVersion(currentAssembly);
        }
    }
}
