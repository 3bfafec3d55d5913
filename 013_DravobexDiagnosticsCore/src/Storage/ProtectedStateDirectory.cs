/*
 * Validates a local state directory and secures it so that only the current user, SYSTEM and the
 * Administrators group are granted access, and no part of its path is a reparse point. The
 * constructor accepts only a canonical, fully qualified local path, creates the directory with a
 * protected ACL or checks an existing one, and repeats the reparse check afterwards. File and
 * PrivateFile turn one plain name into a path inside the directory, and Directory nests new
 * instances one level at a time.
 */
using System.Security.AccessControl;
using System.Security.Principal;

namespace Dravobex.Diagnostics.Core.Storage;

public sealed class ProtectedStateDirectory
{
    public string Path { get; }

    public ProtectedStateDirectory(string path)
    {
        // Paths starting with \\ (UNC paths) are refused, so state stays on a local volume.
        if (!System.IO.Path.IsPathFullyQualified(path) || path.StartsWith(@"\\",StringComparison.Ordinal)) throw new InvalidDataException("local_state_path_required");
        Path = System.IO.Path.GetFullPath(path).TrimEnd(System.IO.Path.DirectorySeparatorChar);
        // GetFullPath must leave the input unchanged apart from case and trailing backslashes, so
        // a path containing . or .. segments or forward slashes fails. Drive roots fail on length,
        // because C:\ trims to C:, which is 2 characters.
        if (Path.Length<=3||!string.Equals(Path,path.TrimEnd('\\'),StringComparison.OrdinalIgnoreCase)) throw new InvalidDataException("canonical_state_path_required");
        AssertNoReparsePoints();
        using var identity = WindowsIdentity.GetCurrent();
        var owner = identity.User ?? throw new InvalidOperationException("state_owner_unavailable");
        var security = new DirectorySecurity();
        // Protection drops inherited rules, so only the rules added below apply. Distinct avoids a
        // duplicate rule when the current user is SYSTEM.
        security.SetAccessRuleProtection(true, false);
        security.SetOwner(owner);
        foreach (var sid in new[]{owner,
            new SecurityIdentifier(WellKnownSidType.LocalSystemSid,null),
            new SecurityIdentifier(WellKnownSidType.BuiltinAdministratorsSid,null)}.Distinct())
            security.AddAccessRule(new FileSystemAccessRule(sid, FileSystemRights.FullControl,
                InheritanceFlags.ContainerInherit | InheritanceFlags.ObjectInherit, PropagationFlags.None, AccessControlType.Allow));
        var info = new DirectoryInfo(Path);
        if (!info.Exists) info.Create(security);
        else
        {
            // An existing directory is only checked, not repaired: inheritance must be off, and
            // the owner and every Allow rule must belong to the three allowed SIDs. Deny rules are
            // not examined.
            var observed = info.GetAccessControl();
            if (!observed.AreAccessRulesProtected) throw new InvalidDataException("state_acl_not_protected");
            // The two literals are the string forms of the LocalSystem and BuiltinAdministrators
            // SIDs granted access above.
            var allowed = new HashSet<string>(StringComparer.Ordinal){owner.Value,"S-1-5-18","S-1-5-32-544"};
            if (observed.GetOwner(typeof(SecurityIdentifier)) is not SecurityIdentifier recordedOwner || !allowed.Contains(recordedOwner.Value))
                throw new InvalidDataException("state_owner_not_trusted");
            foreach (FileSystemAccessRule rule in observed.GetAccessRules(true,true,typeof(SecurityIdentifier)))
                if (rule.AccessControlType==AccessControlType.Allow && !allowed.Contains(rule.IdentityReference.Value))
                    throw new InvalidDataException("state_acl_too_broad");
        }
        // Repeated after the directory is created or checked, so a reparse point that appeared
        // during setup is still caught.
        AssertNoReparsePoints();
    }

    public void AssertNoReparsePoints()
    {
        // Walks from the directory up to its root and skips any level that does not exist yet.
        for (var info = new DirectoryInfo(Path);info!=null;info=info.Parent)
            if (info.Exists && (info.Attributes & FileAttributes.ReparsePoint)!=0) throw new InvalidDataException("state_reparse_point");
    }
    /// <summary>A protected subdirectory, one plain name per level, each level created with the same rules.</summary>
    public ProtectedStateDirectory Directory(params string[] names)
    {
        // An empty list returns this instance unchanged.
        var directory = this;
        // File checks the name, so a level cannot leave its parent.
        foreach (var name in names) directory = new ProtectedStateDirectory(directory.File(name));
        return directory;
    }
    public string File(string name)
    {
        // The invalid filename characters include both path separators, so a name can only address
        // a direct child. A file that does not exist is still returned, checked only by its name.
        if (name.Length<1||name.Length>128||name.IndexOfAny(System.IO.Path.GetInvalidFileNameChars())>=0||name=="."||name=="..") throw new InvalidDataException("invalid_state_filename");
        AssertNoReparsePoints();var path=System.IO.Path.Combine(Path,name);if(System.IO.File.Exists(path)&&(System.IO.File.GetAttributes(path)&FileAttributes.ReparsePoint)!=0)throw new InvalidDataException("state_file_reparse_point");return path;
    }
    public string PrivateFile(string name,long maxLength)
    {
        if(maxLength<0)throw new ArgumentOutOfRangeException(nameof(maxLength));
        // A file that does not exist yet passes with no size or ACL check. An existing file must
        // be at most maxLength bytes, and its owner and every Allow rule must come from the same
        // allowed set as the directory.
        var path=File(name);var info=new FileInfo(path);if(!info.Exists)return path;if(info.Length>maxLength)throw new InvalidDataException("protected_file_too_large");
        using var current=WindowsIdentity.GetCurrent();var allowed=new HashSet<string>(StringComparer.Ordinal){current.User!.Value,"S-1-5-18","S-1-5-32-544"};
        var security=info.GetAccessControl();if(security.GetOwner(typeof(SecurityIdentifier)) is not SecurityIdentifier owner||!allowed.Contains(owner.Value))throw new InvalidDataException("protected_file_owner_untrusted");
        foreach(FileSystemAccessRule rule in security.GetAccessRules(true,true,typeof(SecurityIdentifier)))if(rule.AccessControlType==AccessControlType.Allow&&!allowed.Contains(rule.IdentityReference.Value))throw new InvalidDataException("protected_file_acl_too_broad");
        return path;
    }
}
