/*
 * Loads six Microsoft.IdentityModel assemblies and registers an AssemblyResolve handler for each
 * that maps a request for that name to the loaded version, public key token and neutral culture.
 * Initialize calls the six loaders once under a double-checked lock; each loader swallows its own
 * failure, so a missing assembly only means no handler for it. Unlike a persistent redirect, each
 * handler unsubscribes itself the first time it matches, so it serves one redirected request per
 * assembly name. Initialize must therefore run before that first failing request.
 */
using System;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace Dravobex.ContentCentral.BusinessObjects
{
    public static class SustainsysSaml2AssemblyRedirects
    {
        /// <summary>
        /// Becomes true only after all six loaders have run; checked before and inside the lock so
        /// concurrent callers add each handler only once.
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
                if (_initialized) return;

                // Each call loads its assembly right away, so all six that exist are loaded into
                // the AppDomain when Initialize returns.
                RedirectMicrosoftIdentityModelLogging();
                RedirectMicrosoftIdentityModelProtocols();
                RedirectMicrosoftIdentityModelProtocolsOpenIdConnect();
                RedirectMicrosoftIdentityModelTokens();
                RedirectMicrosoftIdentityModelTokensSaml();
                RedirectMicrosoftIdentityModelXml();

                _initialized = true;
            }
        }

        /// <summary>
        /// Once the assembly load has been triggered, Sustainsys tries to load it directly
        /// by the assy-name, not using an AssemblyResolve event, so as a result we need to
        /// do the assy name replacement before it tries to get the assembly.
        /// </summary>
        /// <param name="currentAssyName"></param>
        private static void RedirectAssemblyToCurrentVersion(AssemblyName currentAssyName)
        {
            // Only the short name is copied out; the version and key token are read from the
            // captured currentAssyName each time the handler runs.
            string currentAssyShortName = currentAssyName.Name;

            // Declared as null first so the lambda can refer to its own delegate when it
            // unsubscribes.
            ResolveEventHandler handler = null;
            handler = new ResolveEventHandler((object sender, ResolveEventArgs args) =>
            {
                AssemblyName assyName = new AssemblyName(args.Name);
                if (assyName.Name != currentAssyShortName)
                {
                    return null;
                }
                // There is no check for a request already at the loaded version, so even a
                // matching request is rewritten and uses up the one-shot handler.
                assyName.Version = currentAssyName.Version;
                assyName.SetPublicKeyToken(currentAssyName.GetPublicKeyToken());
                assyName.CultureInfo = System.Globalization.CultureInfo.InvariantCulture;
                // Unsubscribing before Load means a failed load that raises AssemblyResolve again
                // won't re-enter this handler; after this, later requests for the name get no
                // redirect from here.
                AppDomain.CurrentDomain.AssemblyResolve -= handler;
                System.Reflection.Assembly assy = System.Reflection.Assembly.Load(assyName);
                return assy;
            });
            AppDomain.CurrentDomain.AssemblyResolve += handler;
        }

        /// <summary>
        /// Each loader repeats the same load-then-register pattern with only the assembly name
        /// changed; a name added to Initialize needs a matching method.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        static private void RedirectMicrosoftIdentityModelLogging()
        {
            try
            {
                // If this throws because the assembly can't be found, the empty catch leaves this
                // name without a handler.
                System.Reflection.Assembly assyNew = System.Reflection.Assembly.Load("Microsoft.IdentityModel.Logging");
                if (assyNew != null)
                {
                    RedirectAssemblyToCurrentVersion(assyNew.GetName());
                }
            }
            catch (Exception ex)
            {
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        static private void RedirectMicrosoftIdentityModelProtocols()
        {
            try
            {
                System.Reflection.Assembly assyNew = System.Reflection.Assembly.Load("Microsoft.IdentityModel.Protocols");
                if (assyNew != null)
                {
                    RedirectAssemblyToCurrentVersion(assyNew.GetName());
                }
            }
            catch (Exception ex)
            {
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        static private void RedirectMicrosoftIdentityModelProtocolsOpenIdConnect()
        {
            try
            {
                System.Reflection.Assembly assyNew = System.Reflection.Assembly.Load("Microsoft.IdentityModel.Protocols.OpenIdConnect");
                if (assyNew != null)
                {
                    RedirectAssemblyToCurrentVersion(assyNew.GetName());
                }
            }
            catch (Exception ex)
            {
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        static private void RedirectMicrosoftIdentityModelTokens()
        {
            try
            {
                System.Reflection.Assembly assyNew = System.Reflection.Assembly.Load("Microsoft.IdentityModel.Tokens");
                if (assyNew != null)
                {
                    RedirectAssemblyToCurrentVersion(assyNew.GetName());
                }
            }
            catch (Exception ex)
            {
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        static private void RedirectMicrosoftIdentityModelTokensSaml()
        {
            try
            {
                System.Reflection.Assembly assyNew = System.Reflection.Assembly.Load("Microsoft.IdentityModel.Tokens.Saml");
                if (assyNew != null)
                {
                    RedirectAssemblyToCurrentVersion(assyNew.GetName());
                }
            }
            catch (Exception ex)
            {
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        static private void RedirectMicrosoftIdentityModelXml()
        {
            try
            {
                System.Reflection.Assembly assyNew = System.Reflection.Assembly.Load("Microsoft.IdentityModel.Xml");
                if (assyNew != null)
                {
                    RedirectAssemblyToCurrentVersion(assyNew.GetName());
                }
            }
            catch (Exception ex)
            {
            }
        }

    }
}
