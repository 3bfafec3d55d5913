/*
 * Runs two .NET Framework configuration steps, each gated by the OS version, and reports each as a
 * bool. Each method returns true without doing anything unless the OS version matches its target.
 * Otherwise it launches one command-line tool through the bounded process runner, with no window
 * and no error dialog, and returns the runner's success flag. Any exception while locating or
 * running the tool becomes false, so callers only see pass or fail.
 */
using System;
using System.Diagnostics;
using System.IO;
using Microsoft.Win32;

namespace SetupHelper
{
    class ConfigureNetFx
    {
        /// <summary>
        /// Only OS version 6.0 or 6.1 runs ServiceModelReg.exe with -ia from the v4 framework
        /// directory under the Windows folder. For example, version 6.2 or 10.0 skips straight to
        /// the final return true.
        /// </summary>
        public static bool ServiceModelRegI()
        {
            int serviceMajorVersion = Environment.OSVersion.Version.Major;
            int serviceMinorVersion = Environment.OSVersion.Version.Minor;
            if(serviceMajorVersion == 6)
            {
                if (serviceMinorVersion == 0 || serviceMinorVersion == 1)
                {
                    try
                    {
                        string windows = Program.GetWindowsFolder();
                        string exe = Path.Combine(windows, "Microsoft.Net\\Framework\\v4.0.30319\\ServiceModelReg.exe");
                        
                        string parameters = @"-ia";

                        Dravobex.ContentCentral.Installation.BoundedProcessRunner.Result result =
                            Dravobex.ContentCentral.Installation.BoundedProcessRunner.Run(
                                new ProcessStartInfo(exe, parameters)
                                {
                                    CreateNoWindow = true,
                                    ErrorDialog = false,
                                    UseShellExecute = false
                                },
                                TimeSpan.FromMinutes(10),
                                TimeSpan.FromSeconds(10));
                        return result.Succeeded;
                    }
                    catch
                    {
                        return false;
                    }
                }
            }
            return true;
        }

        public static bool EnableNetFx45()
        {
            // Non-NT platforms need no change here and count as success, as do major versions
            // below 6 just after.
            if (Environment.OSVersion.Platform != PlatformID.Win32NT)
            {
                return true;
            }
            int serviceMajorVersion = Environment.OSVersion.Version.Major;
            int serviceMinorVersion = Environment.OSVersion.Version.Minor;
            if (serviceMajorVersion < 6)
            {
                return true;
            }
            // Version 6.0, versions 6.2 and later within major 6, and any major version above 6
            // are all treated as needing nothing, so only 6.1 reaches the DISM call below.
            if ((serviceMajorVersion > 6) || ((serviceMajorVersion == 6) && (serviceMinorVersion == 0 || serviceMinorVersion >= 2)))
            {
                return true;
            }
            if ((serviceMajorVersion == 6) && (serviceMinorVersion == 1))
            {
                try
                {
                    string fileName = Program.GetTrustedSystemExecutable("dism.exe");
                    string parameters = "/Online /Enable-Feature /FeatureName:NetFx4";

                    // DISM gets a 30-minute limit, three times the one given to ServiceModelReg,
                    // and the same windowless, dialog-free start options.
                    Dravobex.ContentCentral.Installation.BoundedProcessRunner.Result result =
                        Dravobex.ContentCentral.Installation.BoundedProcessRunner.Run(
                            new ProcessStartInfo(fileName, parameters)
                            {
                                CreateNoWindow = true,
                                ErrorDialog = false,
                                UseShellExecute = false
                            },
                            TimeSpan.FromMinutes(30),
                            TimeSpan.FromSeconds(15));
                    return result.Succeeded;
                }
                catch
                {
                    return false;
                }
            }
            return true;
        }
    }
}
