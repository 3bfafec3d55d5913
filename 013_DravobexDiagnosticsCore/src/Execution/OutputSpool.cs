/*
 * Captures stdout and stderr bytes into two new files in a protected state directory, hashing each
 * file as it is written and capping it at 1 GiB. Finish turns each non-empty stream into an
 * OutputArtifact, or deletes its file. If either file cannot be created, the spool is marked
 * unavailable and later appends are dropped. Calls go in the order: construct, Append any number
 * of times, Finish, Dispose.
 */
using Dravobex.Diagnostics.Core.Protocol; using Dravobex.Diagnostics.Core.Storage; using Microsoft.IdentityModel.Tokens; using System; using System.IO; using System.Linq; using System.Security.Cryptography;
namespace Dravobex.Diagnostics.Core.Execution;
internal sealed class OutputSpool:IDisposable{
  private readonly CapturedStream? stdout,stderr;private readonly bool unavailable;
  /// <summary>
  /// Any of these three exceptions during setup disables the whole spool and closes whichever
  /// stream had already opened.
  /// </summary>
  public OutputSpool(ProtectedStateDirectory directory){try{stdout=new(directory,"stdout");stderr=new(directory,"stderr");}catch(Exception exception) when(exception is IOException or UnauthorizedAccessException or InvalidDataException){unavailable=true;stdout?.Dispose();stderr?.Dispose();}}
  public void Append(ReadOnlySpan<byte> bytes,bool isError){if(!unavailable)(isError?stderr:stdout)?.Append(bytes);}
  public (OutputArtifact[]? Artifacts,string? Condition) Finish(bool needed){
    if(unavailable)return(null,needed?"local-output-storage-unavailable":null);
    // A stream yields an artifact only when output is needed, the stream has not failed, and it
    // holds bytes. A missing artifact is filtered out.
    var artifacts=new[]{stdout?.Finish(needed),stderr?.Finish(needed)}.Where(value=>value!=null).Cast<OutputArtifact>().ToArray();
    // An empty result is returned as null. The condition is set only when output was needed and a
    // stream failed.
    return(artifacts.Length==0?null:artifacts,needed&&(unavailable||(stdout?.Failed??false)||(stderr?.Failed??false))?"local-output-storage-unavailable":null);
  }
  public void Dispose(){stdout?.Dispose();stderr?.Dispose();}
  private sealed class CapturedStream:IDisposable{
    /// <summary>
    /// The fresh GUID names the data file and is also the artifact id.
    /// </summary>
    private readonly string id=Guid.NewGuid().ToString(),stream,path;
    private readonly FileStream output;
    private readonly IncrementalHash hash=IncrementalHash.CreateHash(HashAlgorithmName.SHA256);
    private long length;private bool truncated;public bool Failed{get;private set;}
    public CapturedStream(ProtectedStateDirectory directory,string stream){this.stream=stream;path=directory.File(id+".data");output=new(path,FileMode.CreateNew,FileAccess.Write,FileShare.Read,65536,FileOptions.SequentialScan);}
    /// <summary>
    /// With length 1073741000 and 2000 incoming bytes, allowed is 824 and truncated is set. A write
    /// error marks the stream Failed, and later appends are then ignored.
    /// </summary>
    public void Append(ReadOnlySpan<byte> bytes){if(Failed)return;var allowed=(int)Math.Min(bytes.Length,1024L*1024*1024-length);if(allowed!=bytes.Length)truncated=true;if(allowed==0)return;try{output.Write(bytes[..allowed]);hash.AppendData(bytes[..allowed]);length+=allowed;}catch(Exception exception) when(exception is IOException or UnauthorizedAccessException){Failed=true;}}
    /// <summary>
    /// Flush(true) forces the data to disk before the length and hash are reported. Any other
    /// outcome deletes the file.
    /// </summary>
    public OutputArtifact? Finish(bool needed){try{output.Flush(true);output.Dispose();if(needed&&!Failed&&length>0)return new(stream,id,length,Base64UrlEncoder.Encode(hash.GetHashAndReset()),truncated);File.Delete(path);}catch(Exception exception) when(exception is IOException or UnauthorizedAccessException){Failed=true;}return null;}
    /// <summary>
    /// The hash is disposed even when closing the file throws.
    /// </summary>
    public void Dispose(){try{output.Dispose();}catch(Exception exception) when(exception is IOException or UnauthorizedAccessException){Failed=true;}finally{hash.Dispose();}}
  }
}
