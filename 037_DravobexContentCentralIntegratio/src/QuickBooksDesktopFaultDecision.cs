using System;

namespace Dravobex.ContentCentral.IntegrationService
{
    /// <summary>
    /// What kind of QuickBooks Desktop session fault an exception chain shows, as
    /// QuickBooksDesktopSessionFault.Classify reads it.
    /// </summary>
    internal enum QuickBooksDesktopFaultKind
    {
        /// <summary>Not a session fault.</summary>
        None,

        /// <summary>A socket, remoting or Remote Data Sharing fault somewhere in the chain.</summary>
        Transport,

        /// <summary>The COM object behind the session has been released or its server is gone.</summary>
        DeadComObject,

        /// <summary>A COM fault while a session was being opened during an outage.</summary>
        ComWhileReconnecting
    }

    /// <summary>
    /// The state of the session a fault belongs to, as QuickBooksDesktopFaultPolicy.SessionState gives it.
    /// </summary>
    internal enum QuickBooksDesktopSessionState
    {
        /// <summary>The session has answered a task.</summary>
        Working,

        /// <summary>An older session that has not answered and fails again on its next use.</summary>
        Failing,

        /// <summary>A session created by the very attempt that failed.</summary>
        Fresh
    }

    /// <summary>
    /// How a QuickBooks Desktop fault is handled. A struct, so the default value is "not a session fault".
    /// </summary>
    internal struct QuickBooksDesktopFaultDecision
    {
        /// <summary>Whether the fault belongs to the session rather than to the task.</summary>
        internal bool IsSessionFault { get; set; }

        /// <summary>Whether the session must be dropped and a new one opened for the next task.</summary>
        internal bool DiscardSession { get; set; }

        /// <summary>Whether the half-opened session is to be closed on the server when it is dropped.</summary>
        internal bool CloseRemoteSession { get; set; }

        /// <summary>Whether the fault is recorded as part of an outage with the reconnect pacer.</summary>
        internal bool RecordOutage { get; set; }

        /// <summary>Whether the pacer moves the wait before the next attempt up a rung.</summary>
        internal bool AdvanceWait { get; set; }

        /// <summary>Whether the task may be run again.</summary>
        internal bool RetryAllowed { get; set; }

        /// <summary>The message an export that may or may not have been recorded is completed with.</summary>
        internal string OutcomeUnknownMessage { get; set; }
    }

    /// <summary>
    /// What the reconnect pacer made of one more fault of an outage.
    /// </summary>
    internal sealed class QuickBooksDesktopFaultOutcome
    {
        /// <summary>The fault starts a new outage.</summary>
        internal bool FirstLoss { get; set; }

        /// <summary>A summary of the ongoing outage is due.</summary>
        internal bool SummaryDue { get; set; }

        /// <summary>Faults of this outage that moved the wait up.</summary>
        internal int PacedFailures { get; set; }

        /// <summary>All faults of this outage.</summary>
        internal int Failures { get; set; }

        /// <summary>Time since the outage started.</summary>
        internal TimeSpan Downtime { get; set; }
    }

    /// <summary>
    /// What the reconnect pacer made of a success.
    /// </summary>
    internal sealed class QuickBooksDesktopRecovery
    {
        /// <summary>The success ends an outage.</summary>
        internal bool Recovered { get; set; }

        /// <summary>The outage's last fault was recent enough for its length and count to be known.</summary>
        internal bool EndKnown { get; set; }

        /// <summary>Time since the last fault.</summary>
        internal TimeSpan TimeSinceLastFailure { get; set; }

        /// <summary>All faults of the outage.</summary>
        internal int Failures { get; set; }

        /// <summary>Time from the outage's start to the success.</summary>
        internal TimeSpan Downtime { get; set; }
    }
}
