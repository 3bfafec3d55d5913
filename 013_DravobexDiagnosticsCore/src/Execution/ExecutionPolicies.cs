using System.Text.RegularExpressions;

namespace Dravobex.Diagnostics.Core.Execution;

/// <summary>The local Windows account standard-privilege work runs as.</summary>
public static class LocalWorkerAccount
{
    private static readonly Regex LocalSid = new(@"^S-1-5-21(-[0-9]{1,10}){4}$", RegexOptions.CultureInvariant);

    /// <summary>A local or domain account SID (S-1-5-21-…) whose relative id names an ordinary account (1000 or
    /// above), not a built-in one.</summary>
    public static string ParseSid(string sid)
    {
        if (sid is null || !LocalSid.IsMatch(sid) || !uint.TryParse(sid[(sid.LastIndexOf('-') + 1)..], out var rid) || rid < 1000)
            throw new InvalidDataException("invalid_worker_sid");
        return sid;
    }
}

/// <summary>Runs work as the signed-in user the agent serves.</summary>
public static class CurrentUserExecutionPolicy
{
    private static readonly Regex CloudSid = new(@"^S-1-12-1(-[0-9]{1,10}){4}$", RegexOptions.CultureInvariant);

    /// <summary>An ordinary user SID: a local or domain account, or a cloud (S-1-12-1-…) account.</summary>
    public static string ParseUserSid(string sid)
    {
        if (sid is not null && CloudSid.IsMatch(sid)) return sid;
        try { return LocalWorkerAccount.ParseSid(sid!); }
        catch (InvalidDataException) { throw new InvalidDataException("invalid_user_sid"); }
    }
}

/// <summary>Work done on behalf of the whole machine.</summary>
public static class ServiceExecutionPolicy
{
    /// <summary>Machine-wide setup runs only in a service host running as LocalSystem.</summary>
    public static void RequireSystemHost()
    {
        using var identity = System.Security.Principal.WindowsIdentity.GetCurrent();
        if (!identity.IsSystem) throw new InvalidOperationException("system_host_required");
    }
}
