/*
 * Installs AppDomain AssemblyResolve handlers so that a request for any version of three
 * Enterprise Library assemblies is answered with the version that loads by simple name. Initialize
 * adds the handlers at most once behind a double-checked lock. Each Redirect method loads one
 * assembly, reads its name, version and public key token, and registers a handler that rewrites
 * mismatched requests to those values. AssemblyResolve is raised only after normal binding fails,
 * so Initialize has to run before any such failed bind.
 */
using System;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace Dravobex.ContentCentral.BusinessObjects
{
    public static class EnterpriseLibraryAssemblyRedirects
    {
        /// <summary>
        /// Set only after all three redirect methods have run; it is read outside the lock as a
        /// fast path and again inside it so two concurrent callers can't both add handlers.
        /// </summary>
        static bool _initialized = false;
        static readonly object _initLock = new object();

        public static void Initialize()
        {
            if (_initialized)
            {
                return;
            }
            lock (_initLock)
            {
                if (_initialized)
                {
                    return;
                }

                // Each method swallows its own failure, so a missing assembly doesn't stop the
                // next one; _initialized still becomes true and the missing one is not retried on
                // a later call.
                RedirectEnterpriseLibraryCommon();
                RedirectEnterpriseLibraryLogging();
                RedirectEnterpriseLibraryData();

                _initialized = true;
            }
        }



        /// <summary>
        /// The lambda captures the values read here, so the handler keeps mapping to this loaded
        /// version for the life of the AppDomain; it is never unsubscribed.
        /// </summary>
        private static void RedirectAssemblyToCurrentVersion(System.Reflection.AssemblyName currentAssyName)
        {
            string shortName = currentAssyName.Name;

            Version targetVersion = currentAssyName.Version;

            byte[] targetPKT = currentAssyName.GetPublicKeyToken();

            ResolveEventHandler handler = new ResolveEventHandler((object sender, ResolveEventArgs args) =>
            {
                AssemblyName assyName = new AssemblyName(args.Name);
                // Returning null for other names lets other handlers, or the default bind failure,
                // deal with them.
                if (assyName.Name != shortName)
                {
                    return null;
                }
                // A request already at the loaded version is left alone; this also ends recursion,
                // because a failed Load below raises the event again with the target version.
                if (assyName.Version == targetVersion)
                {
                    return null;
                }
                assyName.Version = targetVersion;
                assyName.SetPublicKeyToken(targetPKT);
                assyName.CultureInfo = System.Globalization.CultureInfo.InvariantCulture;
                return System.Reflection.Assembly.Load(assyName);
            });

            AppDomain.CurrentDomain.AssemblyResolve += handler;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        static private void RedirectEnterpriseLibraryCommon()
        {
            try
            {
                // Whatever version this simple-name load returns becomes the target every other
                // requested version is mapped to; if the load throws, no handler is added for this
                // assembly.
                System.Reflection.Assembly assyCommon = System.Reflection.Assembly.Load("Microsoft.Practices.EnterpriseLibrary.Common");
                if (assyCommon != null)
                {
                    RedirectAssemblyToCurrentVersion(assyCommon.GetName());
                }
            }
            catch (Exception ex)
            {
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        static private void RedirectEnterpriseLibraryLogging()
        {
            try
            {
                System.Reflection.Assembly assyLogging = System.Reflection.Assembly.Load("Microsoft.Practices.EnterpriseLibrary.Logging");
                if (assyLogging != null)
                {
                    RedirectAssemblyToCurrentVersion(assyLogging.GetName());
                }
            }
            catch (Exception ex)
            {
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        static private void RedirectEnterpriseLibraryData()
        {
            try
            {
                System.Reflection.Assembly assyData = System.Reflection.Assembly.Load("Microsoft.Practices.EnterpriseLibrary.Data");
                if (assyData != null)
                {
                    RedirectAssemblyToCurrentVersion(assyData.GetName());
                }
            }
            catch (Exception ex)
            {
            }
        }

    }
}
