/*
 * Turns an exception chain into a support code string. Each exception contributes a category label
 * and its HResult in hex, joined after a fixed prefix and capped at four causes. It also hashes a
 * record identifier into a short reference.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Security.Cryptography;
using System.Text;

namespace Dravobex.ContentCentral.BusinessObjects
{
	// Creates support codes from exception types and HResults; exception messages are
	// never copied in.
	internal static class DatabaseMigrationDiagnosticSanitizer
	{
		/// <summary>
		/// Cap on cause codes, checked on entry and after each aggregate child so the code stays
		/// bounded.
		/// </summary>
		private const int MaximumCauses = 4;

		internal static string CreateOperatorMessage(Exception exception)
		{
			return "The database operation failed. Review recovery guidance and contact Dravobex "
				+ "Support with support code " + CreateSupportCode(exception) + ".";
		}

		internal static string CreateSupportCode(Exception exception)
		{
			List<string> causes = new List<string>();
			AddCauseCodes(exception, causes);
			// Reached when the exception is null or an aggregate has no children.
			if (causes.Count == 0) {
				causes.Add("UNEXPECTED-00000000");
			}
			return "CCDB-" + string.Join("-", causes.ToArray());
		}

		// Opaque record reference: the record value is hashed so it cannot be recovered,
		// and repeated failures on one record share one reference.
		internal static string CreateRecordReference(string recordId)
		{
			// A null identifier hashes the same as an empty one.
			byte[] data = Encoding.UTF8.GetBytes(recordId ?? string.Empty);
			using (SHA256 hash = SHA256.Create()) {
				byte[] digest = hash.ComputeHash(data);
				StringBuilder reference = new StringBuilder("CCREC-", 6 + 16);
				// Only the first 8 digest bytes are used, giving 16 hex characters after the
				// 6-character prefix, which matches the builder's capacity of 22.
				for (int i = 0; i < 8; i += 1) {
					reference.Append(digest[i].ToString("X2", CultureInfo.InvariantCulture));
				}
				return reference.ToString();
			}
		}

		private static void AddCauseCodes(Exception exception, ICollection<string> causes)
		{
			if (exception == null || causes.Count >= MaximumCauses) {
				return;
			}
			// An aggregate adds no code of its own; its children are walked depth-first, each with
			// its inner chain, until the cap is hit.
			AggregateException aggregate = exception as AggregateException;
			if (aggregate != null) {
				foreach (Exception child in aggregate.InnerExceptions) {
					AddCauseCodes(child, causes);
					if (causes.Count >= MaximumCauses) {
						break;
					}
				}
				return;
			}

			// Casting to uint keeps negative HResults as eight hex digits: an HResult of -1 gives
			// FFFFFFFF, so a timeout would read TIMEOUT-FFFFFFFF.
			causes.Add(Classify(exception) + "-"
				+ ((uint)exception.HResult).ToString("X8", CultureInfo.InvariantCulture));
			AddCauseCodes(exception.InnerException, causes);
		}

		private static string Classify(Exception exception)
		{
			string fullName = exception.GetType().FullName;
			// Matches exact type names, so either SqlException class is recognized by name alone,
			// while subclasses of them are not.
			if (string.Equals(fullName, "System.Data.SqlClient.SqlException", StringComparison.Ordinal)
				|| string.Equals(fullName, "Microsoft.Data.SqlClient.SqlException", StringComparison.Ordinal)) {
				return "SQL";
			}
			// Checks run in order and the first match wins; anything derived from
			// InvalidOperationException, such as RepairStepFailedException, becomes OPERATION.
			if (exception is TimeoutException) {
				return "TIMEOUT";
			}
			if (exception is UnauthorizedAccessException) {
				return "ACCESS";
			}
			if (exception is System.IO.IOException) {
				return "IO";
			}
			if (exception is InvalidOperationException) {
				return "OPERATION";
			}
			return "UNEXPECTED";
		}
	}
}
