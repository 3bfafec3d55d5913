/*
 * Builds hardware identity strings for the licensing fingerprint from WMI classes for the
 * processor, BIOS and baseboard. Every read goes through ReadWmiProperty, which returns the first
 * non-empty value among a class's instances, or an empty string when the query or read fails.
 * GetCpuId tries its properties in turn, while the BIOS and baseboard getters join several
 * properties together with no separator.
 */
using System.Management;

namespace Dravobex.ContentCentral.HealthService.Licensing
{
    /// <summary>
    /// WMI-based hardware fingerprint source for the licensing framework.
    /// </summary>
    internal sealed class WmiHardwareFingerprintSource : IHardwareFingerprintSource
    {
        /// <summary>
        /// Returns the first non-empty value in this order: UniqueId, ProcessorId, Name, and
        /// finally Manufacturer plus MaxClockSpeed.
        /// </summary>
        public string GetCpuId()
        {
            string s = ReadWmiProperty("Win32_Processor", "UniqueId");
            if (!string.IsNullOrEmpty(s)) return s;

            s = ReadWmiProperty("Win32_Processor", "ProcessorId");
            if (!string.IsNullOrEmpty(s)) return s;

            s = ReadWmiProperty("Win32_Processor", "Name");
            if (!string.IsNullOrEmpty(s)) return s;

            // When virtualized and no other option is available, use a combination of
            // manufacturer and the reported clock speed. It won't be unique, but is the
            // best we can do. On actual hardware these properties wouldn't match the
            // manufacturer and model values.
            string s1 = ReadWmiProperty("Win32_Processor", "Manufacturer");
            string s2 = ReadWmiProperty("Win32_Processor", "MaxClockSpeed");
            // If both reads fail, the result is an empty string.
            return s1 + s2;
        }

        /// <summary>
        /// With no separator, a missing property adds nothing, and different splits give the same
        /// result: "AB"+"C" and "A"+"BC" both yield "ABC".
        /// </summary>
        public string GetBiosFingerprint()
        {
            string s = ReadWmiProperty("Win32_BIOS", "Manufacturer");
            s += ReadWmiProperty("Win32_BIOS", "IdentificationCode");
            s += ReadWmiProperty("Win32_BIOS", "SerialNumber");
            return s;
        }

        public string GetBaseBoardFingerprint()
        {
            string baseboard = ReadWmiProperty("Win32_BaseBoard", "Model");
            baseboard += ReadWmiProperty("Win32_BaseBoard", "Manufacturer");
            baseboard += ReadWmiProperty("Win32_BaseBoard", "Name");
            baseboard += ReadWmiProperty("Win32_BaseBoard", "SerialNumber");
            return baseboard;
        }

        /// <summary>
        /// On a machine with more than one instance, such as several processors, only the first
        /// instance with a non-empty value counts.
        /// </summary>
        private static string ReadWmiProperty(string wmiClass, string wmiProperty)
        {
            try
            {
                using (ManagementClass mc = new ManagementClass(wmiClass))
                {
                    using (ManagementObjectCollection instances = mc.GetInstances())
                    {
                        foreach (ManagementObject instance in instances)
                        {
                            try
                            {
                                object propValue = instance[wmiProperty];
                                if (propValue == null) continue;

                                string s = propValue.ToString();
                                if (!string.IsNullOrEmpty(s)) return s;
                            }
                            catch { }
                            finally
                            {
                                // Runs on the early return too, so every instance reached is
                                // disposed.
                                instance.Dispose();
                            }
                        }
                    }
                }
            }
            catch { }
            return string.Empty;
        }
    }
}
