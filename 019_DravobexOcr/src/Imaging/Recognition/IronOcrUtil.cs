/*
 * Prepares IronOcr once per process and creates engines. The static constructor points IronOcr at
 * this assembly's folder and sets the license key through reflection, throwing if the license type
 * cannot be loaded. Init then triggers a nested class whose static constructor calls
 * Session.Initialize, so the setup above runs before that call. GetNewTesseractEngine builds a
 * single-threaded engine from the given configuration, or from a default one when null is passed.
 */
using IronOcr;
using System;
using System.IO;
using System.Reflection;

namespace Dravobex.Ocr.Imaging.Recognition
{
    internal static class IronOcrUtil
    {
        static IronOcrUtil()
        {
            IronOcr.Installation.InstallationPath = new FileInfo(Assembly.GetExecutingAssembly().Location).DirectoryName;
            var ironOCRLicenseType = Type.GetType("IronOcr.License, IronOcr");
            // An exception from a static constructor makes every later use of this class throw
            // TypeInitializationException.
            if (ironOCRLicenseType == null)
            {
                throw new TypeLoadException($"Could not load type 'IronOcr.License' from IronOcr.dll, so the OCR license cannot be applied. IronOcr.dll is expected beside this assembly in '{Installation.InstallationPath}'. Check that IronOcr.dll and the runtimes\\win-x64\\native folder were deployed there.");
            }
            var bindingFlagsAsInt = GetBindingFlagsAsInt();
            ironOCRLicenseType.InvokeMember("LicenseKey", (BindingFlags)bindingFlagsAsInt, null, null, new object[] { @"YOUR-IRONOCR-LICENSE-KEY" });
        }

        public static void Init()
        {
            RuntimeInitialization.EnsureInitialized();
        }

        internal static void InitResultLicense()
        {
        }

        static int GetBindingFlagsAsInt()
        {
            return (int)(
                BindingFlags.SetProperty |
                BindingFlags.Static |
                BindingFlags.Public);
        }

        public static IronTesseract GetNewTesseractEngine(TesseractConfiguration config)
        {
            return new IronTesseract(config == null ? new IronOcr.TesseractConfiguration() : (IronOcr.TesseractConfiguration)config) { MultiThreaded = false };
        }

        private static class RuntimeInitialization
        {
            static RuntimeInitialization()
            {
                Session.Initialize();
            }

            /// <summary>
            /// Has no body; calling it just forces the static constructor above to run, which the
            /// runtime does only once.
            /// </summary>
            internal static void EnsureInitialized()
            {
            }
        }
    }
}
