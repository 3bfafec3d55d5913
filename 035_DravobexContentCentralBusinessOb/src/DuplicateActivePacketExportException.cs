/*
 * Reports, with a fixed message, that an export for the same action and complete packet value is
 * already active.
 */
using System;

namespace Dravobex.ContentCentral.BusinessObjects
{
    internal sealed class DuplicateActivePacketExportException : InvalidOperationException
    {
        internal DuplicateActivePacketExportException()
            : base("An export for this action and complete packet value is already active.")
        {
        }
    }
}
