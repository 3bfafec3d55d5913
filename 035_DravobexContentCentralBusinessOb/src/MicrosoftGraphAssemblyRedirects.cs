/*
 * Redirects every requested version of twelve listed runtime and Azure-related assemblies to the
 * version that loads by simple name. Initialize walks AssemblyNames once under a double-checked
 * lock; RedirectByName loads each assembly and registers a persistent AssemblyResolve handler that
 * rewrites requests for another version to the loaded version, public key token and neutral
 * culture.
 */
using System;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace Dravobex.ContentCentral.BusinessObjects
{
    public static class MicrosoftGraphAssemblyRedirects
    {
        static bool _initialized = false;
        static readonly object _initLock = new object();

        /// <summary>
        /// Each entry is loaded eagerly in this order and gets its own handler; adding a name here
        /// is all it takes to redirect another assembly.
        /// </summary>
        static readonly string[] AssemblyNames = new string[]
        {
            "System.Memory",
            "System.Buffers",
            "System.Numerics.Vectors",
            "System.Threading.Tasks.Extensions",
            "Azure.Core",
            "Microsoft.Identity.Client",
            "System.Diagnostics.DiagnosticSource",
            "System.Net.Http.WinHttpHandler",
            "System.Text.Json",
            "Microsoft.Bcl.AsyncInterfaces",
            "System.Runtime.CompilerServices.Unsafe",
            "System.Text.Encodings.Web"
        };

        public static void Initialize()
        {
            if (_initialized) return;
            lock (_initLock)
            {
                if (_initialized) return;
                // A name that fails to load is skipped by the catch in RedirectByName, so the loop
                // always finishes and _initialized becomes true.
                foreach (var name in AssemblyNames)
                {
                    RedirectByName(name);
                }
                _initialized = true;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void RedirectByName(string assemblySimpleName)
        {
            try
            {
                var asm = Assembly.Load(assemblySimpleName);
                if (asm != null)
                {
                    RedirectAssemblyToCurrentVersion(asm.GetName());
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// The handler is never removed, so every later mismatched request for this name is
        /// redirected.
        /// </summary>
        private static void RedirectAssemblyToCurrentVersion(AssemblyName currentAssyName)
        {
            string shortName = currentAssyName.Name;
            Version targetVersion = currentAssyName.Version;
            byte[] targetPKT = currentAssyName.GetPublicKeyToken();
            ResolveEventHandler handler = new ResolveEventHandler((object sender, ResolveEventArgs args) =>
            {
                var asmName = new AssemblyName(args.Name);
                if (asmName.Name != shortName)
                    return null;
                // Requests already at the target version return null; this also stops the handler
                // from recursing when the rewritten Load fails and raises the event again.
                if (asmName.Version == targetVersion)
                    return null;
                asmName.Version = targetVersion;
                asmName.SetPublicKeyToken(targetPKT);
                asmName.CultureInfo = System.Globalization.CultureInfo.InvariantCulture;
                return Assembly.Load(asmName);
            });
            AppDomain.CurrentDomain.AssemblyResolve += handler;
        }
    }
}
