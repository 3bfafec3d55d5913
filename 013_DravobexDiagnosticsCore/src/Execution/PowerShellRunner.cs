using System.Security.Principal;
using Dravobex.Diagnostics.Core.Protocol;
using Microsoft.Win32.SafeHandles;

namespace Dravobex.Diagnostics.Core.Execution;

/// <summary>Runs command work as the identity its privilege calls for.</summary>
public sealed class PowerShellRunner
{
    /// <summary>
    /// The runner works as the process it is in: an elevated process serves administrator commands and a
    /// non-elevated one standard commands; any other pairing is refused.
    /// </summary>
    public WindowsExecutionIdentity OpenIdentity(string privilege)
    {
        ProtocolEncoding.RequirePrivilege(privilege);
        using var current = WindowsIdentity.GetCurrent();
        if (new WindowsPrincipal(current).IsInRole(WindowsBuiltInRole.Administrator) != (privilege == "administrator"))
            throw new InvalidOperationException("execution_identity_privilege_mismatch");
        return WindowsExecutionIdentity.CurrentProcess();
    }
}

/// <summary>An identity work runs as: the current process itself, or a logon token to impersonate.</summary>
public sealed class WindowsExecutionIdentity : IDisposable
{
    private WindowsExecutionIdentity(SafeAccessTokenHandle token, bool useCurrentProcess)
    {
        Token = token;
        UseCurrentProcess = useCurrentProcess;
    }

    public SafeAccessTokenHandle Token { get; }
    /// <summary>True when work runs directly in this process, without impersonation.</summary>
    public bool UseCurrentProcess { get; }

    public static WindowsExecutionIdentity CurrentProcess() => new(SafeAccessTokenHandle.InvalidHandle, true);
    public static WindowsExecutionIdentity FromToken(SafeAccessTokenHandle token) => new(token, false);

    public void Dispose() => Token.Dispose();
}
