/*
 * Holds evaluation-period state: first-use and last-check times, a machine identifier, a checksum
 * and a tamper flag. The constructor stamps both dates with the current UTC time and gives
 * non-null empty defaults.
 */
using System;

namespace Dravobex.ContentCentral.BusinessObjects.Licensing
{
    internal class EvaluationData
    {
        public DateTime FirstUseDate { get; set; }

        public DateTime LastCheckDate { get; set; }

        public string MachineId { get; set; }

        public byte[] Checksum { get; set; }

        public bool TamperDetected { get; set; }

        public EvaluationData()
        {
            FirstUseDate = DateTime.UtcNow;
            LastCheckDate = DateTime.UtcNow;
            MachineId = string.Empty;
            Checksum = new byte[0];
            TamperDetected = false;
        }
    }
}
