/*
 * Extracts plain text from a PDF by trying PdfPig's content-order extractor first and falling back
 * to Aspose.Pdf when PdfPig declines the document or throws. PdfPig declines documents with
 * AcroForm fields and pages whose rotated text comes out split into single characters; Aspose then
 * flattens any form and absorbs the text. The limited path overload enforces a page cap and a
 * character cap on both engines and honours cancellation, while the other overloads apply only
 * MaximumTextCharacters. Setting CC_SEMANTIC_PDFPIG_STRICT to "1" turns a PdfPig failure into an
 * error instead of a fallback.
 */
using Dravobex.ContentCentral.BusinessObjects.Imaging.FileConversion;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using UglyToad.PdfPig;
using UglyToad.PdfPig.AcroForms;
using UglyToad.PdfPig.Content;
using UglyToad.PdfPig.DocumentLayoutAnalysis.TextExtractor;
using AsposePdf = Aspose.Pdf;
using AsposeText = Aspose.Pdf.Text;

namespace Dravobex.ContentCentral.BusinessObjects.Imaging.Pdf
{
public static class PdfSemanticTextExtractor
{
public const int MaximumTextCharacters = 50000000;

public static string ExtractText(
string path,
int maximumCharacters,
int maximumPages,
CancellationToken cancellationToken)
{
if (string.IsNullOrWhiteSpace(path))
{
throw new ArgumentException("A PDF path is required.", "path");
}
if (maximumCharacters < 1 || maximumCharacters > MaximumTextCharacters)
{
throw new ArgumentOutOfRangeException("maximumCharacters");
}
if (maximumPages < 1)
{
throw new ArgumentOutOfRangeException("maximumPages");
}
cancellationToken.ThrowIfCancellationRequested();
try
{
using (var document = PdfDocument.Open(path))
{
// The page count is checked before any text is read, so an oversized document fails at once; the
// Aspose branch repeats the check because it reopens the file.
if (document.NumberOfPages > maximumPages)
{
throw new PdfTextReadLimitException();
}
string fastText;
if (TryExtractWithPdfPig(document, out fastText, maximumCharacters, cancellationToken))
{
return fastText;
}
}
}
catch (OperationCanceledException)
{
// Cancellation, the read-limit error and out-of-memory pass through unchanged, so they are not
// treated as a PdfPig failure that would trigger the Aspose fallback.
throw;
}
catch (PdfTextReadLimitException)
{
throw;
}
catch (OutOfMemoryException)
{
throw;
}
catch (Exception ex)
{
// Any other PdfPig error, including a regex timeout from the skewed-text check, falls through to
// Aspose unless the strict variable is exactly "1".
if (string.Equals(
Environment.GetEnvironmentVariable("CC_SEMANTIC_PDFPIG_STRICT"),
"1",
StringComparison.Ordinal))
{
throw new InvalidOperationException("The fast PDF text extractor failed.", ex);
}
}
cancellationToken.ThrowIfCancellationRequested();
using (var document = new AsposePdf.Document(path))
{
if (document.Pages.Count > maximumPages)
{
throw new PdfTextReadLimitException();
}
return ExtractWithAspose(document, maximumCharacters, cancellationToken);
}
}

public static string ExtractText(string path)
{
if (string.IsNullOrWhiteSpace(path))
{
throw new ArgumentException("A PDF path is required.", "path");
}
try
{
using (var document = PdfDocument.Open(path))
{
string fastText;
if (TryExtractWithPdfPig(document, out fastText))
{
return fastText;
}
}
}
catch (Exception ex)
{
// Unlike the limited overload, every exception here, cancellation and memory errors included,
// counts as a PdfPig failure.
if (string.Equals(
Environment.GetEnvironmentVariable("CC_SEMANTIC_PDFPIG_STRICT"),
"1",
StringComparison.Ordinal))
{
throw new InvalidOperationException("The fast PDF text extractor failed.", ex);
}
}

using (var document = new AsposePdf.Document(path))
{
return ExtractWithAspose(document);
}
}

public static string ExtractText(byte[] pdfBytes)
{
if (pdfBytes == null || pdfBytes.Length == 0)
{
throw new ArgumentException("PDF content is required.", "pdfBytes");
}

try
{
using (var document = PdfDocument.Open(pdfBytes))
{
string fastText;
if (TryExtractWithPdfPig(document, out fastText))
{
return fastText;
}
}
}
catch (Exception ex)
{
if (string.Equals(
Environment.GetEnvironmentVariable("CC_SEMANTIC_PDFPIG_STRICT"),
"1",
StringComparison.Ordinal))
{
throw new InvalidOperationException("The fast PDF text extractor failed.", ex);
}
}

using (var stream = new System.IO.MemoryStream(pdfBytes, false))
using (var document = new AsposePdf.Document(stream))
{
return ExtractWithAspose(document);
}
}

private static bool TryExtractWithPdfPig(
PdfDocument document,
out string text,
int maximumCharacters = MaximumTextCharacters,
CancellationToken cancellationToken = default(CancellationToken))
{
AcroForm form;
// Documents with form fields are left to Aspose, which flattens them so that field values become
// page content.
if (document.TryGetForm(out form) && form.Fields.Count > 0)
{
text = string.Empty;
return false;
}
var builder = new StringBuilder();
foreach (Page page in document.GetPages())
{
cancellationToken.ThrowIfCancellationRequested();
var pageText = ContentOrderTextExtractor.GetText(page) ?? string.Empty;
// One fragmented page rejects the whole PdfPig result and discards the pages already collected.
if (HasFragmentedSkewedText(page, pageText))
{
text = string.Empty;
return false;
}
// Only what still fits is appended, and pages are joined with no separator. Example: with a cap of
// 10, 7 characters held and a 5-character page, 3 are appended, the length reaches 10 and the loop
// stops.
builder.Append(
pageText,
0,
Math.Min(pageText.Length, maximumCharacters - builder.Length));
if (builder.Length >= maximumCharacters)
{
break;
}
}
cancellationToken.ThrowIfCancellationRequested();
text = builder.ToString();
return true;
}

/// <summary>
/// Returns true when a word from a rotated text sequence appears in the extracted text only as
/// whitespace-split characters. Example: skewed "Total" extracted as "T o t al" matches the pattern
/// T\s*o\s*t\s*a\s*l, and that match holds three standalone single characters, which meets the
/// required two.
/// </summary>
private static bool HasFragmentedSkewedText(Page page, string text)
{
var checkedWords = new HashSet<string>(StringComparer.Ordinal);
foreach (var sequence in page.Letters.GroupBy(letter => letter.TextSequence))
{
if (!sequence.Any(letter => letter.TextOrientation == TextOrientation.Other))
{
continue;
}
var skewed = string.Concat(sequence.Select(letter => letter.Value));
foreach (Match word in Regex.Matches(skewed, @"[\p{L}\p{M}\p{Nd}]{4,}"))
{
// Words over 256 characters, repeats, and words found intact in the text are skipped; the 100 ms
// timeout on the next match bounds the cost of the whitespace-tolerant pattern.
if (word.Length > 256 || !checkedWords.Add(word.Value) || text.IndexOf(word.Value, StringComparison.Ordinal) >= 0)
{
continue;
}
var glyphPattern = string.Join(
@"\s*",
word.Value.Select(character => Regex.Escape(character.ToString())));
var sourceMatch = Regex.Match(text, glyphPattern, RegexOptions.None, TimeSpan.FromMilliseconds(100));
if (sourceMatch.Success &&
Regex.Matches(sourceMatch.Value, @"(?<!\S)[\p{L}\p{Nd}](?!\S)").Count >= 2)
{
return true;
}
}
}
return false;
}

private static string ExtractWithAspose(
AsposePdf.Document document,
int maximumCharacters = MaximumTextCharacters,
CancellationToken cancellationToken = default(CancellationToken))
{
// The Aspose license is applied from the shared license stream on every call, before the document
// is read.
using (var licenseStream = FileConverter.Licensing.GetLicenseStream(null))
{
var license = new AsposePdf.License();
license.SetLicense(licenseStream);
}
if (document.Form != null && document.Form.Fields.Length > 0)
{
document.Flatten();
}
// The per-page loop runs whenever a custom cap or a cancellable token is given; otherwise the
// whole document is absorbed in one pass and truncated afterwards.
if (maximumCharacters != MaximumTextCharacters || cancellationToken.CanBeCanceled)
{
var builder = new StringBuilder();
foreach (AsposePdf.Page page in document.Pages)
{
cancellationToken.ThrowIfCancellationRequested();
var absorber = new AsposeText.TextAbsorber();
page.Accept(absorber);
var pageText = absorber.Text ?? string.Empty;
// Pages are separated by a newline here, unlike the PdfPig path; because the loop stops once the
// cap is reached, the separator never pushes the text past maximumCharacters.
if (builder.Length > 0)
{
builder.Append('\n');
}
builder.Append(
pageText,
0,
Math.Min(pageText.Length, maximumCharacters - builder.Length));
if (builder.Length >= maximumCharacters)
{
break;
}
}
cancellationToken.ThrowIfCancellationRequested();
return builder.ToString();
}
var textAbsorber = new AsposeText.TextAbsorber();
document.Pages.Accept(textAbsorber);
var text = textAbsorber.Text ?? String.Empty;
if (text.Length > MaximumTextCharacters)
{
return text.Substring(0, MaximumTextCharacters);
}
return text;
}
}

/// <summary>
/// Raised when a document has more pages than the caller allows; ExtractText rethrows it rather
/// than falling back.
/// </summary>
public sealed class PdfTextReadLimitException : Exception
{
public PdfTextReadLimitException()
: base("The PDF exceeds the interactive text read limits.")
{
}
}
}
