/*
 * Returns a bounded portion of a document version's text from a character offset, reading the
 * stored full-text row first and otherwise extracting embedded text from a PDF source file. PDF
 * extraction is bounded by file size, page and character counts, a 20 second budget and two
 * concurrent extractions. Extracted text goes into an in-process cache of at most eight entries,
 * each kept two minutes and evicted least recently used first, so later portions of the same file
 * need no new extraction. Portion and Unavailable build each Result, with a status string and the
 * next offset while more text remains.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.IO;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Dravobex.ContentCentral.BusinessObjects;
using Dravobex.ContentCentral.BusinessObjects.Imaging.Pdf;
using Dravobex.ContentCentral.ClaudeConnect;

namespace Dravobex.ContentCentral.WebUI.Api.Services
{
	internal static class ClaudeDocumentTextReader
	{
		/// <summary>
		/// TextAvailable is null only when the text could not be examined at all; NextOffset is
		/// null when no later portion exists.
		/// </summary>
		internal sealed class Result
		{
			public string Text;
			public bool? TextAvailable;
			public int? NextOffset;
			public string Source;
			public string Status;
			public bool ReadLimitReached;
			public string Message;
		}

		const long MaximumPdfBytes=16L*1024*1024;
		const int MaximumPdfPages=200;
		const int MaximumPdfCharacters=1000000;
		/// <summary>
		/// Used as a non-blocking gate with two slots: when both are taken, the caller gets "busy"
		/// at once instead of waiting.
		/// </summary>
		static readonly SemaphoreSlim PdfCapacity=new SemaphoreSlim(2,2);
		static readonly object CacheLock=new object();
		/// <summary>
		/// Cache and CacheRecency change only under CacheLock; the list holds keys, most recently
		/// used at the front.
		/// </summary>
		static readonly Dictionary<string,CachedText> Cache=new Dictionary<string,CachedText>();
		static readonly LinkedList<string> CacheRecency=new LinkedList<string>();

		sealed class CachedText
		{
			public string Text;
			public DateTime ExpiresUtc;
			public LinkedListNode<string> Recency;
		}

		internal static async Task<Result> ReadAsync(DocumentVersion version,int offset,CancellationToken token)
		{
			token.ThrowIfCancellationRequested();
			//Old imports can retain the source document despite having no full-text row.
			//Re-read the shared database row at the start of every bounded portion.
			using (var connection=new SqlConnection(DB.EsDefaultConnectionString))
			using (var command=new SqlCommand(@"SELECT SUBSTRING(FullText COLLATE Latin1_General_100_BIN2, @start, @count),
                DATALENGTH(FullText) FROM dbo.DocumentVersionFullText WHERE DocumentVersionId=@version",connection))
			{
				command.CommandTimeout=10;
				// SUBSTRING is 1-based, so offset 0 reads from position 1.
				command.Parameters.Add("@start",SqlDbType.Int).Value=offset+1;command.Parameters.Add("@count",SqlDbType.Int).Value=24001;
				command.Parameters.Add("@version",SqlDbType.UniqueIdentifier).Value=version.Id.Value;
				await connection.OpenAsync(token); using (var reader=await command.ExecuteReaderAsync(CommandBehavior.SingleRow,token))
					if(await reader.ReadAsync(token) && !reader.IsDBNull(1) && Convert.ToInt64(reader[1])>0)
						return Portion(reader.IsDBNull(0)?string.Empty:reader.GetString(0),offset,"database",false,true);
			}
			token.ThrowIfCancellationRequested();
			string path=version.GetDocPath();
			if(string.IsNullOrWhiteSpace(path) || !File.Exists(path)) return Unavailable("source_unavailable","The document file could not be read. Try again or contact your administrator.");
			// Only PDFs are extracted; any other file without a full-text row reports
			// no_stored_text.
			if(!string.Equals(Path.GetExtension(path),".pdf",StringComparison.OrdinalIgnoreCase))
				return Unavailable("no_stored_text","This file has no stored searchable text. This connector currently extracts embedded text from PDF files only.");
			// An offset at or past the character cap can never be served, so no extraction is
			// attempted.
			if(offset>=MaximumPdfCharacters) return Unavailable("read_limit_exceeded","The remaining PDF text exceeds the connector's interactive read limit.",true);
			var info=new FileInfo(path);
			if(info.Length>MaximumPdfBytes) return Unavailable("read_limit_exceeded","This PDF exceeds the connector's interactive read limits.",true);
			// The key includes size and last write time, so an edited or replaced file misses the
			// cache.
			var key=version.Id.Value.ToString("N")+":"+path+":"+info.Length+":"+info.LastWriteTimeUtc.Ticks;
			string cached; if(TryGetCachedText(key,DateTime.UtcNow,out cached)) return PdfPortion(cached,offset);
			if(!await PdfCapacity.WaitAsync(0,token)) return Unavailable("busy","Document text readers are busy. Retry this tool shortly.");
			try
			{
				using (var budget=CancellationTokenSource.CreateLinkedTokenSource(token))
				{
					//Pathological or non-conforming PDFs can take inordinate time to parse.
					budget.CancelAfter(TimeSpan.FromSeconds(20));
					string text;
					try
					{
						// The extractor is asked for one character over the cap so PdfPortion can
						// tell the text was cut. It runs on the thread pool under the 20 second
						// linked token.
						text=await Task.Run(()=>PdfSemanticTextExtractor.ExtractText(
							path,MaximumPdfCharacters+1,MaximumPdfPages,budget.Token),budget.Token);
					}
					catch(OperationCanceledException) when(!token.IsCancellationRequested)
					{
						// Only the budget's timeout lands here; cancellation of the caller's own
						// token is rethrown.
						return Unavailable("read_limit_exceeded","Reading this PDF exceeded the interactive time budget. Try again or open it in Content Central.",true);
					}
					catch(PdfTextReadLimitException)
					{
						return Unavailable("read_limit_exceeded","This PDF exceeds the connector's interactive read limits.",true);
					}
					token.ThrowIfCancellationRequested(); var after=new FileInfo(path);
					// Size and write time are compared before and after extraction; a change
					// returns source_changed and nothing is cached.
					if(!after.Exists || after.Length!=info.Length || after.LastWriteTimeUtc!=info.LastWriteTimeUtc)
						return Unavailable("source_changed","The document changed while being read. Retry from the beginning.");
					RememberText(key,text,DateTime.UtcNow); return PdfPortion(text,offset);
				}
			}
			finally
			{
				// The slot is released on every exit, including limit, busy-free and cancellation
				// results.
				PdfCapacity.Release();
			}
		}

		static Result PdfPortion(string text,int offset)
		{
			//Take one character beyond the portion so a following portion can be detected,
			//and emit the same portions as database text.
			var tooLarge=text.Length>MaximumPdfCharacters;
			// Example: 1,000,001 characters gives tooLarge true and take 1,000,000. If the
			// characters at 999,999 and 1,000,000 form a surrogate pair, take drops to 999,999 so
			// the pair is not split.
			int take=Math.Min(text.Length,MaximumPdfCharacters);
			if(take>0 && take<text.Length && char.IsHighSurrogate(text[take-1]) && char.IsLowSurrogate(text[take])) take--;
			// With take 30,000, offset 24,000 yields 6,000 characters; an offset at or past take
			// yields an empty string.
			var bounded=offset<take?text.Substring(offset,Math.Min(take-offset,24001)):string.Empty;
			// Availability is judged on the whole extracted text, not on this portion.
			return Portion(bounded,offset,"pdf",tooLarge,!string.IsNullOrWhiteSpace(text));
		}

		/// <summary>
		/// A live hit moves its node to the front; an expired entry found here is removed.
		/// </summary>
		static bool TryGetCachedText(string key,DateTime now,out string text)
		{
			lock(CacheLock)
			{
				CachedText cached;
				if(Cache.TryGetValue(key,out cached))
				{
					if(cached.ExpiresUtc>now)
					{
						CacheRecency.Remove(cached.Recency);
						CacheRecency.AddFirst(cached.Recency);
						text=cached.Text;
						return true;
					}
					RemoveCachedText(key);
				}
				text=null;
				return false;
			}
		}

		/// <summary>
		/// Purges expired entries, replaces any entry for the same key, then evicts from the back
		/// until fewer than eight remain, so the cache never holds more than eight.
		/// </summary>
		static void RememberText(string key,string text,DateTime now)
		{
			lock(CacheLock)
			{
				var expired=new List<string>();
				foreach(var entry in Cache)
					if(entry.Value.ExpiresUtc<=now) expired.Add(entry.Key);
				foreach(var outdated in expired) RemoveCachedText(outdated);
				if(Cache.ContainsKey(key)) RemoveCachedText(key);
				while(Cache.Count>=8) RemoveCachedText(CacheRecency.Last.Value);
				Cache[key]=new CachedText {Text=text,ExpiresUtc=now.AddMinutes(2),Recency=CacheRecency.AddFirst(key)};
			}
		}

		/// <summary>
		/// The caller must hold CacheLock, and the key must exist because the indexer throws
		/// otherwise.
		/// </summary>
		static void RemoveCachedText(string key)
		{
			CacheRecency.Remove(Cache[key].Recency);
			Cache.Remove(key);
		}

		static Result Portion(string text,int offset,string source,bool limited,bool available)
		{
			bool more;
			// NextOffset advances by the returned length. For example, offset 100 with 500
			// characters returned and more remaining gives 600.
			var bounded=ConnectorProtocol.TextPortion(text,out more);
			return new Result{Text=bounded,TextAvailable=available,
				NextOffset=more?(int?)(offset+bounded.Length):null,
				Source=source,Status=available?"available":"no_extractable_text",
				ReadLimitReached=limited,
				Message=limited?"Only the first portion of this PDF is available within the connector's interactive read limit. Do not treat it as the complete document."
					:available?null:"No existing text could be extracted. This does not start OCR. Do not infer document contents from its filename."};
		}

		/// <summary>
		/// Carries no text and no next offset; limited marks the read-limit cases.
		/// </summary>
		static Result Unavailable(string status,string message,bool limited=false)
		{
			return new Result{Text=string.Empty,TextAvailable=null,Status=status,Message=message,ReadLimitReached=limited};
		}
	}
}
