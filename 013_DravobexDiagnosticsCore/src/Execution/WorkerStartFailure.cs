/*
 * Converts any exception thrown during a worker start stage into a WorkerStartFailure that carries
 * a fixed client-safe code instead of the raw message. At runs the stage action, lets an existing
 * WorkerStartFailure pass through unchanged, and wraps everything else. The constructor matches
 * known exception types and messages first and falls back to Win32 native error codes.
 */
using System.ComponentModel;
using Dravobex.Diagnostics.Core.Protocol;

namespace Dravobex.Diagnostics.Core.Execution;

/// <summary>Process-start failure with a client-safe diagnostic.</summary>
public sealed class WorkerStartFailure : InvalidOperationException
{
    public ExecutionFailure Details { get; }
    public bool TerminationConfirmed { get; }

    WorkerStartFailure(string stage, Exception error) : base("worker_start_failed", error)
    {
        // The native code is kept only for a Win32Exception whose code lies between 0 and 65535;
        // otherwise it is null.
        int? native = error is Win32Exception w && w.NativeErrorCode is >= 0 and <= ushort.MaxValue
            ? w.NativeErrorCode : null;
        // Type and message matches take precedence. A Win32Exception falls through to the native
        // switch, so native code 1326 gives "worker-logon-failed".
        string safe = error switch
        {
            OperationCanceledException => "cancelled-before-start",
            InvalidOperationException { Message: "worker_start_cleanup_unconfirmed" } => "worker-cleanup-unconfirmed",
            InvalidOperationException { Message: "execution_identity_privilege_mismatch" } =>
                "identity-privilege-mismatch",
            InvalidOperationException { Message: "requested_powershell_engine_unavailable" or
                "powershell_unavailable" } => "powershell-unavailable",
            UnauthorizedAccessException => "access-denied",
            _ => native switch
            {
                2 => "powershell-unavailable",
                3 or 267 => "working-directory-unavailable",
                5 => "access-denied",
                1314 => "worker-privilege-unavailable",
                1326 => "worker-logon-failed",
                1385 => "worker-logon-not-granted",
                _ => "worker-start-failed"
            }
        };
        // Only unconfirmed cleanup clears this flag, and in that case the reported stage becomes
        // "cleanup".
        TerminationConfirmed = safe != "worker-cleanup-unconfirmed";
        Details = new(TerminationConfirmed ? stage : "cleanup", safe, native, false);
    }

    public static T At<T>(string stage, Func<T> action)
    {
        // Rethrowing keeps the inner stage and code rather than wrapping the failure a second
        // time.
        try { return action(); } catch (WorkerStartFailure) { throw; }
        catch (Exception error) { throw new WorkerStartFailure(stage, error); }
    }
}
