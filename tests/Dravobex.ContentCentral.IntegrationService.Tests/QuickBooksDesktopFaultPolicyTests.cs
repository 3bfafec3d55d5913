/*
 * Tests the fault policy that decides, from an exception and the session state, whether a failure
 * is a session fault and whether to discard the session, close it remotely, record an outage, pace
 * the next attempt, allow a retry or report the outcome as unknown. Also tested: when a session
 * whose close failed is kept, how faults are classified, and how a fault is turned into a short
 * plain description. A marker in Exception.Data tells the policy the fault happened while opening
 * a connection.
 */
using System;
using System.IO;
using System.Net.Sockets;
using System.Runtime.InteropServices;
using Dravobex.ContentCentral.IntegrationService;
using Xunit;

public class QuickBooksDesktopFaultPolicyTests
{
    /// <summary>
    /// Sets the marker in the exception's Data and returns the same instance, so a test can tag it
    /// inline.
    /// </summary>
    private static T WhileOpening<T>(T exception) where T : Exception
    {
        exception.Data["Dravobex.ContentCentral.QuickBooksDesktop.ConnectionOpeningFailure"] = true;
        return exception;
    }

    [Fact]
    public void ExportWhoseConnectionWasLostIsCompletedAsOutcomeUnknown()
    {
        var fault = new IOException("read failed", new SocketException((int)SocketError.TimedOut));

        // A timed-out socket read inside an IOException, during a Working session.
        QuickBooksDesktopFaultDecision decision = QuickBooksDesktopFaultPolicy.Decide(
            fault, false, true, QuickBooksDesktopSessionState.Working);

        Assert.True(decision.IsSessionFault);
        Assert.False(decision.DiscardSession);
        Assert.True(decision.RecordOutage);
        Assert.False(decision.AdvanceWait);
        Assert.False(decision.RetryAllowed);
        // The session is kept and not retried; the outage is recorded, and the work in flight is
        // reported with ConnectionLostMessage as outcome unknown.
        Assert.Equal(QuickBooksDesktopFaultPolicy.ConnectionLostMessage, decision.OutcomeUnknownMessage);
    }

    [Fact]
    public void RefusedOpenOfAFreshSessionIsDiscardedPacedAndRetried()
    {
        // A refused connection during opening, on a Fresh session.
        var fault = WhileOpening(new SocketException((int)SocketError.ConnectionRefused));

        QuickBooksDesktopFaultDecision decision = QuickBooksDesktopFaultPolicy.Decide(
            fault, false, true, QuickBooksDesktopSessionState.Fresh);

        Assert.True(decision.IsSessionFault);
        Assert.True(decision.DiscardSession);
        Assert.True(decision.CloseRemoteSession);
        Assert.True(decision.AdvanceWait);
        Assert.True(decision.RetryAllowed);
        Assert.Null(decision.OutcomeUnknownMessage);
    }

    [Fact]
    public void ComFaultsCountAsSessionFaultsOnlyWhileReconnectingAnOpen()
    {
        // Opening QuickBooks Desktop where it is not installed: not a session fault, the task is retried.
        Assert.False(QuickBooksDesktopFaultPolicy.Decide(
            new PlatformNotSupportedException(), false, true, QuickBooksDesktopSessionState.Fresh).IsSessionFault);
        // A COM fault during opening is not a session fault when Decide's third argument is false,
        // yet Classify with true labels the same fault ComWhileReconnecting.
        Assert.False(QuickBooksDesktopFaultPolicy.Decide(
            WhileOpening(new COMException("busy")), false, false, QuickBooksDesktopSessionState.Fresh).IsSessionFault);
        Assert.Equal(QuickBooksDesktopFaultKind.ComWhileReconnecting,
            QuickBooksDesktopSessionFault.Classify(WhileOpening(new COMException("busy")), true));

        // A dead COM object in a Working session means discarding the session without recording an
        // outage.
        QuickBooksDesktopFaultDecision dead = QuickBooksDesktopFaultPolicy.Decide(
            new InvalidComObjectException(), false, false, QuickBooksDesktopSessionState.Working);
        Assert.True(dead.DiscardSession);
        Assert.False(dead.RecordOutage);
    }

    [Fact]
    public void OnlyAnUnansweredTransportFaultKeepsASessionWhoseCloseFailed()
    {
        // Of these three, only the timed-out socket fault keeps the session.
        Assert.True(QuickBooksDesktopFaultPolicy.KeepAfterFailedClose(new SocketException((int)SocketError.TimedOut)));
        Assert.False(QuickBooksDesktopFaultPolicy.KeepAfterFailedClose(new InvalidComObjectException()));
        Assert.False(QuickBooksDesktopFaultPolicy.KeepAfterFailedClose(new InvalidOperationException()));
    }

    [Fact]
    public void DescriptionIsTheFirstLineOfTheInnermostComFaultMadePlain()
    {
        // Only the innermost COMException counts, and only its first line; '<', '>' and '&' each
        // become a space, so "a<b>&c" reads "a b  c" after the full type name.
        var fault = new Exception("outer", new COMException("a<b>&c\r\nsecond line"));

        Assert.Equal("System.Runtime.InteropServices.COMException: a b  c", QuickBooksDesktopSessionFault.Describe(fault));
        // A 1000-character message is cut to exactly MaxDescriptionLength.
        Assert.Equal(QuickBooksDesktopSessionFault.MaxDescriptionLength,
            QuickBooksDesktopSessionFault.Describe(new COMException(new string('x', 1000))).Length);
    }
}
