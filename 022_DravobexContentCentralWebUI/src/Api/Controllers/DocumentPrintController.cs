/*
 * Builds one merged PDF from a user's selected documents and serves it back under a random
 * 64-character hex token. Prepare checks the selection, access and access reason, converts non-PDF
 * files and copies their pages into one output. It saves the output as .part, renames it to .pdf,
 * writes a JSON manifest beside it and writes audit entries. Read finds the pair by token and
 * rechecks owner, expiry, access and current version before streaming. Old files are removed
 * before each preparation, by Read on expiry, and by a timer worker.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Web;
using Dravobex.ContentCentral.WebUI.Action;
using System.Text.RegularExpressions;
using System.Threading;
using Newtonsoft.Json; using O2S.Components.PDF4NET; using System.Linq; using System.Security.Cryptography; using Dravobex.ContentCentral.BusinessObjects; using static Dravobex.ContentCentral.BusinessObjects.XmlKeyedSection; using Dravobex.ContentCentral.BusinessObjects.Imaging.FileConversion; using Dravobex.ContentCentral.WebUI.Api.Helpers; using System.Web.Http; using System.Web.Hosting;

namespace Dravobex.ContentCentral.WebUI.Api.Controllers {
 /// <summary>
 /// MaximumInputBytes is 256 × 1024 × 1024 = 268,435,456 bytes and caps both the summed source
 /// sizes and the saved merged file. Root is resolved through the current request's Context each
 /// time it is read.
 /// </summary>
 [RoutePrefix("api/react/documents/print")] public sealed class DocumentPrintController : ReactApiController { const long MaximumInputBytes=256L*1024*1024; const int MaximumPages=2000; private string Root=>Context.Server.MapPath("~/App_Data/Print_Temp");
/// <summary>
/// Rejections come in this order: no user, unparseable ids (400), a configured maximum of zero or
/// less, more ids than that maximum (a maximum of 50 with 51 ids gives 400), then busy slots.
/// Wait(0) never blocks, so with both slots taken the call returns 503 at once. Once a slot is
/// taken, every exit passes through the finally that releases it, including the returns inside the
/// loop.
/// </summary>
[HttpPost][Route("prepare")] public IHttpActionResult Prepare([FromBody]PrepareDocumentPrintRequest request){var user=GetCurrentUser(); if(user==null)return UnauthorizedError("Unauthorized"); Guid[] ids; int max; try{ids=DocumentBatchPolicy.ParseDocumentIds(request?.DocumentIds);}catch(ArgumentException e){return Error("INVALID_PRINT_SELECTION",e.Message,System.Net.HttpStatusCode.BadRequest);}max=new Dravobex.ContentCentral.BusinessObjects.XmlKeyedSection.PrintSettings().MaxPrintDocuments;if(max<=0)return ForbiddenError("Printing is disabled by your administrator.");if((ids).Length>max)return Error("PRINT_LIMIT_EXCEEDED","Select up to "+max+" documents for printing.",System.Net.HttpStatusCode.BadRequest);if(!PreparationSlots.Wait(0))return Error("PRINT_BUSY","Print preparation is busy. Please try again shortly.",System.Net.HttpStatusCode.ServiceUnavailable,true);var disposables=new System.Collections.Generic.List<IDisposable>();string temporaryPath=null,publishedPath=null,manifestPath=null;var published=false;try{Directory.CreateDirectory(Root);CleanupExpiredFiles(Root);var clock=Stopwatch.StartNew();var cancellationToken=GetRequestCancellationToken();var manifest=new PreparedPrintManifest{UserId=user.Id.Value,ExpiresUtc=DateTime.UtcNow.Add(Lifetime),Source=request.Source};
// The 32 random bytes become 64 lowercase hex characters, the only form that Read and
// CleanupExpiredFiles accept. Each pass first honours cancellation and a 90-second overall budget,
// then reloads the document and checks access for the request's source. A reason is needed only
// when the document type asks for one, but the 500-character and XSS checks apply to any reason
// sent.
var token=new byte[32];using(var generator=RandomNumberGenerator.Create())generator.GetBytes(token);var name="batch-"+BitConverter.ToString(token).Replace("-","").ToLowerInvariant();publishedPath=Path.Combine(Root,name+".pdf");temporaryPath=publishedPath+".part";manifestPath=Path.Combine(Root,name+".json");long inputBytes=0;using(var output=new O2S.Components.PDF4NET.PDFDocument()){PrintPresenter.ConfigurePrintDocument(output);foreach(var id in ids){cancellationToken.ThrowIfCancellationRequested();if(clock.Elapsed>TimeSpan.FromSeconds(90))throw new PrintSelectionException("This selection takes too long to prepare. Select fewer documents.");var document=new Document();if(!document.LoadByPrimaryKey(id)||!BatchDocumentReadAccess.Allows(user,document,request.Source))return ForbiddenError("One or more selected documents are no longer available for printing.");var requiresReason=DocType.GetRequireReasonForAccessInSearchAndFolderBrowserCountByDocumentIds(new List<Guid>{id})>0;if(requiresReason&&string.IsNullOrWhiteSpace(request.ReasonForAccess))return Error("REASON_REQUIRED","Enter a reason for accessing the selected documents.",System.Net.HttpStatusCode.BadRequest);if((request.ReasonForAccess??"").Length>500||!BusinessObjects.Security.StringIsXssSafe(request.ReasonForAccess??""))return Error("INVALID_REASON","Enter a valid access reason of up to 500 characters.",System.Net.HttpStatusCode.BadRequest);
// Sizes add up from the source files, so three 100 MiB files fail on the third (300 MiB > 256
// MiB). A non-PDF file must convert to a non-empty PDF stream. Sources, converters and streams
// stay in disposables until the finally, which runs after the output is saved. The page check runs
// before copying: 1,990 pages plus a 15-page file makes 2,005 and fails.
var version=document.CurrentVersionMajor;var sourcePath=version.GetDocPath();var sourceInfo=new FileInfo(sourcePath);if(!sourceInfo.Exists)throw new PrintSelectionException("A selected document file is unavailable. No partial print file was created.");inputBytes+=sourceInfo.Length;if(inputBytes>MaximumInputBytes)throw new PrintSelectionException("This selection is too large to print together. Select fewer documents.");PDFDocument pages;if(sourceInfo.Extension.Equals(".pdf",StringComparison.OrdinalIgnoreCase))pages=new PDFDocument(sourcePath);else{var converter=new FileConverter(sourcePath,false,false);disposables.Add(converter);if(!Path.GetExtension(converter.FilePath).Equals(".pdf",StringComparison.OrdinalIgnoreCase))throw new PrintSelectionException("A selected format cannot be printed. No documents were omitted.");var converted=converter.TryGetConvertedFileStream(Root);if(converted==null||converted.Length==0)throw new PrintSelectionException("A selected format cannot be printed. No documents were omitted.");disposables.Add(converted);pages=new PDFDocument(converted);}disposables.Add(pages);if(output.Pages.Count+pages.Pages.Count>MaximumPages)throw new PrintSelectionException("Select up to 2,000 pages per print preparation.");foreach(O2S.Components.PDF4NET.PDFPage page in pages.Pages) output.Pages.Add(page);manifest.Documents.Add(new PreparedPrintDocument{Id=id,VersionId=version.Id.Value});}
// The output is saved under the .part name and renamed to .pdf only after the size check passes
// and the using block ends. The manifest is written after the rename, and Read needs both files.
cancellationToken.ThrowIfCancellationRequested();if(output.Pages.Count==0)throw new PrintSelectionException("No printable pages were found.");output.Save(temporaryPath);if(new FileInfo(temporaryPath).Length>MaximumInputBytes)throw new PrintSelectionException("The prepared file is too large. Select fewer documents.");manifest.PageCount=(int)output.Pages.Count;}File.Move(temporaryPath,publishedPath);File.WriteAllText(manifestPath,JsonConvert.SerializeObject(manifest));
// One View audit entry is written for each included document; an audit failure is logged and
// swallowed, so it cannot fail the print.
foreach(var item in manifest.Documents){try{var entry=new Dravobex.ContentCentral.BusinessObjects.LogEntry();entry.AddNew();entry.UserId=user.Id.Value;entry.DomainUserName=user.DomainUserName;entry.Action=Dravobex.ContentCentral.BusinessObjects.LogEntry.ActionType.View.ToString();entry.DocumentPath=Dravobex.ContentCentral.BusinessObjects.Document.GetDocPathByDocId(item.Id);entry.IPAddress=Context.Request.UserHostAddress;entry.ReasonForAccess=request.ReasonForAccess;entry.Save();}catch(Exception audit){LogException(audit);}}
// published is set only once the files and audit entries exist, and it tells the finally to keep
// them. Substring(6) drops the batch- prefix, leaving the token that Read expects. The finally
// disposes in reverse creation order, guarding each call, deletes the unpublished .part, .pdf and
// .json paths, and always releases the slot.
published=true;return Success(new{url=VirtualPathUtility.ToAbsolute("~/api/react/documents/print/"+name.Substring(6)),count=ids.Length,pages=manifest.PageCount,expiresUtc=manifest.ExpiresUtc});}catch(OperationCanceledException){return Error("PRINT_CANCELLED","Print preparation was cancelled.",System.Net.HttpStatusCode.BadRequest);}catch(PrintSelectionException e){return Error("PRINT_PREPARATION_FAILED",e.Message,System.Net.HttpStatusCode.BadRequest);}catch(Exception e){LogException(e);return Error("PRINT_PREPARATION_FAILED","Unable to prepare the selected documents. No incomplete print file was published.",System.Net.HttpStatusCode.BadRequest);}finally{try{for(var i=disposables.Count-1;i>=0;--i){try{disposables[i].Dispose();}catch(Exception e){LogException(e);}}if(!published){DeleteOwnedFile(temporaryPath);DeleteOwnedFile(publishedPath);DeleteOwnedFile(manifestPath);}}finally{PreparationSlots.Release();}}}
/// <summary>
/// Any token other than exactly 64 characters of 0-9 or lowercase a-f gives 404. A missing file, an
/// unreadable manifest and another user's manifest give 404 too, so all of these look alike. An
/// expired pair is deleted and answered with 410. A document now denied, or with a different
/// current version, gives 403. FileShare.Delete lets cleanup remove the file while it is being
/// served. The response is inline, no-store and private, and it advertises byte ranges. An invalid
/// range returns 416 with the total length in Content-Range.
/// </summary>
[HttpGet][Route("{token}")] public HttpResponseMessage Read(string token){var user=GetCurrentUser();if(user==null||token==null||token.Length!=64||token.Any(c=>(c<'0'||c>'9')&&(c<'a'||c>'f')))return Request.CreateResponse(System.Net.HttpStatusCode.NotFound);var path=Path.Combine(Root,"batch-"+token+".pdf");var manifestPath=Path.Combine(Root,"batch-"+token+".json");if(!File.Exists(manifestPath)||!File.Exists(path))return Request.CreateResponse(System.Net.HttpStatusCode.NotFound);PreparedPrintManifest manifest;try{manifest=JsonConvert.DeserializeObject<PreparedPrintManifest>(File.ReadAllText(manifestPath));}catch{return Request.CreateResponse(System.Net.HttpStatusCode.NotFound);}if(manifest==null||manifest.UserId!=user.Id.Value)return Request.CreateResponse(System.Net.HttpStatusCode.NotFound);if(manifest.ExpiresUtc<=DateTime.UtcNow){DeleteOwnedFile(path);DeleteOwnedFile(manifestPath);return Request.CreateResponse(System.Net.HttpStatusCode.Gone);}foreach(var item in manifest.Documents){var doc=new Document();if(!doc.LoadByPrimaryKey(item.Id)||!BatchDocumentReadAccess.Allows(user,doc,manifest.Source)||doc.CurrentVersionMajor.Id!=item.VersionId)return Request.CreateResponse(System.Net.HttpStatusCode.Forbidden);}var stream=new FileStream(path,FileMode.Open,FileAccess.Read,FileShare.Read|FileShare.Delete);var response=Request.Headers.Range!=null?Request.CreateResponse(System.Net.HttpStatusCode.PartialContent):Request.CreateResponse(System.Net.HttpStatusCode.OK);
// Let ASP.NET validate arbitrary ranges; serve multi-range requests correctly.
if(Request.Headers.Range!=null){try{response.Content=new ByteRangeStreamContent(stream,Request.Headers.Range,"application/pdf");}catch(InvalidByteRangeException){var total=stream.Length;stream.Dispose();response.Dispose();var invalid=Request.CreateResponse(System.Net.HttpStatusCode.RequestedRangeNotSatisfiable);invalid.Content=new ByteArrayContent(new byte[0]);invalid.Content.Headers.ContentRange=new ContentRangeHeaderValue(total);return invalid;}}else response.Content=new StreamContent(stream);if(Request.Headers.Range==null)response.Content.Headers.ContentType=new MediaTypeHeaderValue("application/pdf");response.Content.Headers.ContentDisposition=new ContentDispositionHeaderValue("inline"){FileName="Selected documents.pdf"};response.Headers.CacheControl=new CacheControlHeaderValue{NoStore=true,Private=true};response.Headers.AcceptRanges.Add("bytes");response.Headers.Add("X-Content-Type-Options","nosniff");return response;}
/// <summary>
/// Deletes only names that fully match batch-&lt;64 lowercase hex&gt; ending in .pdf, .json or
/// .pdf.part and that were last written more than Lifetime plus five minutes ago. With Lifetime at
/// 10 minutes, a file written 16 minutes ago is deleted and one written 14 minutes ago stays. A
/// missing root, or a root that is a reparse point, is skipped.
/// </summary>
internal static void CleanupExpiredFiles(string root){if(!Directory.Exists(root)||(File.GetAttributes(root)&FileAttributes.ReparsePoint)==FileAttributes.ReparsePoint)return;foreach(var path in Directory.EnumerateFiles(root,"batch-*")){var name=Path.GetFileName(path);if(Regex.IsMatch(name,@"^batch-[a-f0-9]{64}\.(pdf|json|pdf\.part)$")&&File.GetLastWriteTimeUtc(path)<DateTime.UtcNow.Subtract(Lifetime).AddMinutes(-5))DeleteOwnedFile(path);}}
/// <summary>
/// A null path is skipped and IO or access errors are swallowed. File.Delete doesn't throw on a
/// missing file, so callers can pass paths that were never created.
/// </summary>
private static void DeleteOwnedFile(string path){if(path!=null)try{File.Delete(path);}catch(IOException){}catch(UnauthorizedAccessException){}}
/// <summary>
/// The semaphore is static, so it is shared across the process: at most two preparations run at
/// once. Lifetime sets the manifest expiry and the cleanup age.
/// </summary>
private static readonly SemaphoreSlim PreparationSlots=new SemaphoreSlim(2);private static readonly TimeSpan Lifetime=TimeSpan.FromMinutes(10);
/// <summary>
/// Prepare returns its message to the caller as-is, with status 400.
/// </summary>
private sealed class PrintSelectionException : Exception { public PrintSelectionException(string message):base(message){} }
/// <summary>
/// The worker registers with the hosting environment, so Stop is called on shutdown, and its timer
/// runs a pass at once and then every five minutes. The Interlocked flag makes an overlapping tick
/// return instead of starting a second pass.
/// </summary>
internal sealed class CleanupWorker:IRegisteredObject{private readonly Timer timer;private readonly string root;private int active;internal CleanupWorker(string root){this.root=root;HostingEnvironment.RegisterObject(this);timer=new Timer(Clean,null,TimeSpan.Zero,TimeSpan.FromMinutes(5));}private void Clean(object state){if(Interlocked.Exchange(ref active,1)!=0)return;try{CleanupExpiredFiles(root);}catch(IOException){}catch(UnauthorizedAccessException){}finally{Interlocked.Exchange(ref active,0);}}public void Stop(bool immediate){timer.Dispose();HostingEnvironment.UnregisterObject(this);}}
/// <summary>
/// Request body: DocumentIds are parsed by DocumentBatchPolicy, Source feeds the access checks and
/// the manifest, and ReasonForAccess is limited to 500 characters.
/// </summary>
public sealed class PrepareDocumentPrintRequest { public string[] DocumentIds { get; set; } public string Source { get; set; } public string ReasonForAccess { get; set; } }
/// <summary>
/// JSON sidecar that Read uses to recheck owner, expiry, access source and document versions.
/// </summary>
private sealed class PreparedPrintManifest { public Guid UserId { get; set; } public string Source { get; set; } public DateTime ExpiresUtc { get; set; } public int PageCount { get; set; } public System.Collections.Generic.List<PreparedPrintDocument> Documents { get; set; } = new System.Collections.Generic.List<PreparedPrintDocument>(); }
/// <summary>
/// Document id and current major version id recorded at preparation.
/// </summary>
private sealed class PreparedPrintDocument { public Guid Id { get; set; } public Guid VersionId { get; set; } }
}
}
