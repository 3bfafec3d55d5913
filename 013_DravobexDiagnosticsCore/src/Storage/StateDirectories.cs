namespace Dravobex.Diagnostics.Core.Storage;

/// <summary>A state root and the plain file names inside it.</summary>
public sealed record StateDirectories(string Root)
{
    /// <summary>The path of one plain file name directly inside the protected root.</summary>
    public static string File(string root, string name) => new ProtectedStateDirectory(root).File(name);
}
