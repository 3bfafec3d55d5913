/*
 * Handles two command-line modes for installer diagnostics under the common application data
 * folder. The prepare mode creates a per-attempt folder readable by one account, records a start
 * time, and waits up to three seconds for a background request that turns a stored token into an
 * authorization report. The collect mode checks that folder again, copies recent provisioning logs
 * into it with locked-down ACLs, and writes a collection marker. CheckPath and CheckOwner run
 * before any folder is used.
 */
using System;
using System.Globalization;
using System.IO;
using System.Net;
using System.Security.AccessControl;
using System.Security.Principal;
using System.Text;
using System.Threading.Tasks;
using System.Web.Script.Serialization;
using Dravobex.ContentCentral.MachineSecurity;
using Dravobex.DiagnosticsIntegration;
namespace SetupHelper {
 internal static class InstallerDiagnosticHandoff {
  /// <summary>
  /// Returns false only when the first argument is neither mode. Any recognized mode returns true
  /// with exitCode 0, even when the arguments are bad or a step throws.
  /// </summary>
  internal static bool TryRun(string[] args,out int exitCode) { exitCode=0; if(args.Length==0||(args[0]!="-PrepareInstallerDiagnostics"&&args[0]!="-CollectInstallerDiagnostics")) return false;
   // Needs exactly three arguments: the mode, an attempt GUID and a SID string. A malformed SID
   // throws, and the outer catch swallows that.
   try { Guid attempt; if(args.Length!=3||!Guid.TryParse(args[1],out attempt)) return true; SecurityIdentifier user=new SecurityIdentifier(args[2]); if(!user.IsAccountSid()) return true;
    SecurityIdentifier owner=MachineProtectedStoreSecurity.GetTrustedCurrentOwner(); string root=Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData),"Dravobex","Content Central","InstallerReports");
    // An ACL passed to CreateDirectory applies only to a new folder, so CheckOwner afterwards
    // validates whatever folder already exists.
    CheckPath(root); DirectorySecurity rootSecurity=Security(owner,null); Directory.CreateDirectory(root,rootSecurity);
    CheckOwner(root);
    // The "D" format yields the hyphenated GUID, so each attempt maps to one folder.
    string directory=Path.Combine(root,attempt.ToString("D"));
    // An existing attempt folder is left alone, so prepare acts once per GUID. The Wait only
    // limits blocking, and the task may keep running after it ends.
    if(args[0]=="-PrepareInstallerDiagnostics") { if(Directory.Exists(directory)) return true; Directory.CreateDirectory(directory,Security(owner,user)); File.WriteAllText(Path.Combine(directory,"started-utc.txt"),DateTime.UtcNow.ToString("o")); Task.Run(()=>CaptureAuthorization(directory,attempt)).Wait(TimeSpan.FromSeconds(3)); return true; }
    // Collect needs the marker written by prepare, and RoundtripKind keeps the UTC kind written by
    // the "o" format.
    CheckPath(directory); CheckOwner(directory); DateTime started; if(!DateTime.TryParse(File.ReadAllText(Path.Combine(directory,"started-utc.txt")),null,DateTimeStyles.RoundtripKind,out started)) return true;
    if(started.ToUniversalTime()<DateTime.UtcNow.AddDays(-1)) return true;
    string logs=Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData),"Dravobex","Content Central","InstallerLogs");
    CheckPath(logs); if(!Directory.Exists(logs)) return true; int count=0;
    foreach(string path in Directory.EnumerateFiles(logs,"smart-search-provisioning-*.json")) {
     // Skips links, files over 64 KiB, and files stamped before the attempt started or in the
     // future.
     FileInfo info=new FileInfo(path); if(info.Attributes.HasFlag(FileAttributes.ReparsePoint)||info.Length>65536||info.LastWriteTimeUtc<started.ToUniversalTime()||info.LastWriteTimeUtc>DateTime.UtcNow) continue;
     // Only files that pass the filters are counted, so at most 32 are handled. A file already
     // copied still uses up a slot.
     if(++count>32) break; string destination=Path.Combine(directory,info.Name); if(File.Exists(destination)) continue; File.Copy(path,destination,false);
     // The copy gets a protected ACL with no inherited rules, giving full control to LocalSystem
     // and Administrators and read access to the user.
     FileSecurity fsec=new FileSecurity(); fsec.SetOwner(owner); fsec.SetAccessRuleProtection(true,false); fsec.AddAccessRule(new FileSystemAccessRule(MachineProtectedStoreSecurity.LocalSystem,FileSystemRights.FullControl,AccessControlType.Allow));
     fsec.AddAccessRule(new FileSystemAccessRule(MachineProtectedStoreSecurity.Administrators,FileSystemRights.FullControl,AccessControlType.Allow)); fsec.AddAccessRule(new FileSystemAccessRule(user,FileSystemRights.Read,AccessControlType.Allow)); File.SetAccessControl(destination,fsec);
    }
    File.WriteAllText(Path.Combine(directory,"collected-utc.txt"),DateTime.UtcNow.ToString("o"));
   } catch { }
   return true;
  }
  /// <summary>
  /// Breaks inheritance and drops inherited rules. A null reader leaves the two admin identities as
  /// the only ones with access, and their rules pass down to subfolders and files.
  /// </summary>
  private static DirectorySecurity Security(SecurityIdentifier owner,SecurityIdentifier reader) { var s=new DirectorySecurity(); s.SetOwner(owner); s.SetAccessRuleProtection(true,false);
   foreach(var SID in new[] {MachineProtectedStoreSecurity.LocalSystem,MachineProtectedStoreSecurity.Administrators}) s.AddAccessRule(new FileSystemAccessRule(SID,FileSystemRights.FullControl,InheritanceFlags.ContainerInherit|InheritanceFlags.ObjectInherit,PropagationFlags.None,AccessControlType.Allow));
   if(reader!=null) s.AddAccessRule(new FileSystemAccessRule(reader,FileSystemRights.ReadAndExecute,InheritanceFlags.ContainerInherit|InheritanceFlags.ObjectInherit,PropagationFlags.None,AccessControlType.Allow)); return s; }
  /// <summary>
  /// The finally block zeroes the handoff bytes whether the call succeeds, returns early or fails.
  /// </summary>
  private static void CaptureAuthorization(string directory,Guid attempt) { byte[] pmsaBytes=null;
   try { pmsaBytes=DiagnosticsLicenseHandoff.Read(); if(pmsaBytes==null) return; var serializer=new JavaScriptSerializer { MaxJsonLength=98304 };
    // Stops unless the JSON has a string under "authToken".
    if(!(serializer.Deserialize<System.Collections.Generic.Dictionary<string,object>>(Encoding.UTF8.GetString(pmsaBytes))).TryGetValue("authToken",out object machine)||!(machine is string token)) return;
    // Three-second timeouts and no redirects.
    var requestObject=(HttpWebRequest)WebRequest.Create("https://diagnostics.example/api/telemetry/installer-authorization"); requestObject.Method="POST"; requestObject.ContentType="application/json"; requestObject.Timeout=3000; requestObject.ReadWriteTimeout=3000; requestObject.AllowAutoRedirect=false; requestObject.Headers["Authorization"]="Bearer "+token;
    byte[] body=Encoding.UTF8.GetBytes(serializer.Serialize(new { attempt=attempt.ToString("D") }));
    requestObject.ContentLength=body.Length; using(var stream=requestObject.GetRequestStream()) stream.Write(body,0,body.Length);
    // Reads in 4 KiB chunks. Eight full chunks reach 32768 bytes, and a ninth non-empty read
    // returns before any file is written.
    using(var response=requestObject.GetResponse())
    using(var stream=response.GetResponseStream())
    using(var ms=new MemoryStream())
    { byte[] buffer=new byte[4096]; int read; while((read=stream.Read(buffer,0,buffer.Length))>0) { if(ms.Length+read>32768) return; ms.Write(buffer,0,read); } File.WriteAllBytes(Path.Combine(directory,"report-authorization.json"),ms.ToArray()); }
   } catch { } finally { if(pmsaBytes!=null) Array.Clear(pmsaBytes,0,pmsaBytes.Length); } }
  /// <summary>
  /// Walks up from the path to its root. Levels that don't exist are skipped, so the target may
  /// still be missing.
  /// </summary>
  private static void CheckPath(string path) { for(DirectoryInfo d=new DirectoryInfo(path);d!=null;d=d.Parent) if(d.Exists&&d.Attributes.HasFlag(FileAttributes.ReparsePoint)) throw new IOException("Linked diagnostic directories are unsupported."); }
  private static void CheckOwner(string path) { var security=Directory.GetAccessControl(path); if(!MachineProtectedStoreSecurity.IsTrustedOwner(security.GetOwner(typeof(SecurityIdentifier))))throw new UnauthorizedAccessException("Untrusted diagnostic directory owner.");
   // Deny rules are ignored, and any Allow rule for an untrusted identity with write, delete,
   // permission or ownership rights throws.
   foreach(FileSystemAccessRule a in security.GetAccessRules(true,true,typeof(SecurityIdentifier)))
    if(a.AccessControlType==AccessControlType.Allow&&!MachineProtectedStoreSecurity.IsTrustedOwner(a.IdentityReference)&&(a.FileSystemRights&(FileSystemRights.WriteData|FileSystemRights.AppendData|FileSystemRights.WriteExtendedAttributes|FileSystemRights.DeleteSubdirectoriesAndFiles|FileSystemRights.WriteAttributes|FileSystemRights.Delete|FileSystemRights.ChangePermissions|FileSystemRights.TakeOwnership))!=0)throw new UnauthorizedAccessException("Diagnostic directory allows untrusted writes."); }
 }
}
