/*
 * Uploads each output artifact listed in a receipt to the device transport, then sends a signed
 * receipt for it. Each artifact goes through a fixed sequence: begin a transfer, append the
 * spooled file in sequential chunks, seal the transfer, then sign and send the receipt. Every
 * transport response is checked by Validate against the receipt's manifest, and any mismatch
 * aborts the whole upload with InvalidDataException.
 */
using Dravobex.Diagnostics.Core.Protocol; using Dravobex.Diagnostics.Core.Storage; using Dravobex.Diagnostics.Core.Transport; using System; using System.IO; using System.Linq; using System.Threading; using System.Threading.Tasks;
namespace Dravobex.Diagnostics.Core.Execution;
public sealed class OutputArchiveUploader(DeviceTransport transport,ExecutionJournal journal,InstallationKey key,TimeProvider clock){
  public async Task UploadAsync(ExecutionReceipt receipt,CancellationToken token){
    // With no artifacts the transport is never contacted.
    if(receipt.OutputArtifacts.Length==0)return;
    foreach(var artifact in receipt.OutputArtifacts){var manifest=receipt.Manifest(artifact)??throw new InvalidDataException("output_manifest_missing");
      var begin=await transport.BeginOutputAsync(manifest,token);Validate(begin,manifest);
      // Only a fresh transfer is accepted, with zero bytes and no offset, so an interrupted upload
      // is never resumed from a server-side position.
      if(begin.UploadedBytes!=0||begin.UploadOffset!=null||!new[]{"uploading","receiving"}.Contains(begin.State))throw new InvalidDataException("output_transfer_state_invalid");
      await using var stream=new FileStream(StateDirectories.File(journal.Store.Root,artifact.Name),FileMode.Open,FileAccess.Read,FileShare.Read,65536,FileOptions.SequentialScan);
      // The 262144-byte buffer matches the multiple that Validate demands of every non-final
      // UploadedBytes value.
      var bytes=new byte[262144];var offset=0L;
      while(true){
        var read=await stream.ReadAsync(bytes.AsMemory(),token);if(read==0)break;
        // ToArray copies the bytes, so the payload and its hash do not depend on the reused
        // buffer.
        var previous=offset;var payload=bytes.AsSpan(0,read).ToArray();
        var response=await transport.AppendOutputAsync(artifact.TransferId,new ArtifactChunk(previous,Microsoft.IdentityModel.Tokens.Base64UrlEncoder.Encode(payload),ProtocolEncoding.Hash(payload)),token);Validate(response,manifest);
        // The server must acknowledge at least the end of this chunk before the next one is read.
        if(response.UploadedBytes<previous+payload.Length)throw new InvalidDataException("output_transfer_progress_mismatch");
        offset=previous+payload.Length;
      }
      var sealed1=await transport.SealOutputAsync(artifact.TransferId,token);Validate(sealed1,manifest);
      // For ByteLength 600000, full reads send chunks at 0, 262144 and 524288, and the seal must
      // then report offset 600000.
      if(offset!=manifest.ByteLength||sealed1.State!="receiving"||sealed1.UploadOffset!=offset)throw new InvalidDataException("output_transfer_state_invalid");
      var signed=SignedArtifactReceipt.Sign(key,artifact,receipt.Claims!,receipt.Done!,clock.GetUtcNow());
      await transport.SendArtifactReceiptAsync(artifact.TransferId,signed,token);
    }
  }
  private static ValidatedArtifact Validate(OutputTransferResponse response,ArtifactManifest expected){
    var encoded=ProtocolEncoding.Decode(response.EncodedManifest,8192);
    var manifest=ProtocolEncoding.ReadStrict<ArtifactManifest>(encoded);
    // The manifest echoed by the server must equal the local one. UploadedBytes must be a multiple
    // of 262144 unless it equals the full length, so for length 600000, 524288 passes and 300000
    // fails.
    if(manifest!=expected||response.UploadedBytes<0||response.UploadedBytes>manifest.ByteLength||(response.UploadedBytes!=manifest.ByteLength&&response.UploadedBytes%262144!=0)||response.State is not("uploading" or "ready" or "receiving" or "complete" or "failed" or "cancelled"))throw new InvalidDataException("output_transfer_response_mismatch");
    // The ready, receiving and complete states all require the full length.
    if(response.State is "ready" or "receiving" or "complete"&&response.UploadedBytes!=manifest.ByteLength)throw new InvalidDataException("output_transfer_response_mismatch");
    return new(manifest,ProtocolEncoding.Hash(encoded));
  }
}
