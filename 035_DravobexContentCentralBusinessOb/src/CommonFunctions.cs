using System;
using System.Data;
using System.IO;
using System.Management;
using System.Text;
using System.Linq;

namespace Dravobex.ContentCentral.BusinessObjects
{
	/// <summary>
	/// A simple CSV writer without external dependencies.
	/// Writes a DataTable as CSV with UTF-8 encoding.
	/// </summary>
	public static class SimpleCsvWriter
	{
		/// <summary>
		/// Writes a DataTable to a CSV stream.
		/// </summary>
		/// <param name="table">The DataTable to write</param>
		/// <param name="output">The output stream to write to</param>
		public static void WriteDataTableToCsv(DataTable table, Stream output)
		{
			if (table == null)
				throw new ArgumentNullException("table");
			if (output == null)
				throw new ArgumentNullException("output");

			// leaveOpen keeps the caller's stream usable after the writer is disposed; the caller
			// still owns and closes it.
			using (var writer = new StreamWriter(output, Encoding.UTF8, 4096, leaveOpen: true))
			{
				// Write header
				writer.WriteLine(string.Join(",", table.Columns.Cast<DataColumn>().Select(col => EscapeCsvField(col.Caption))));

				// Write rows
				foreach (DataRow row in table.Rows)
				{
					// Null and DBNull cells both become an empty field; DBNull.ToString() yields
					// an empty string.
					writer.WriteLine(string.Join(",", row.ItemArray.Select(field => EscapeCsvField(field?.ToString() ?? ""))));
				}

				// Flush before disposal so all buffered text reaches the stream, which stays open.
				writer.Flush();
			}
		}

		/// <summary>
		/// Escapes a CSV field by quoting it if it contains commas, quotes, or newlines.
		/// </summary>
		private static string EscapeCsvField(string field)
		{
			// Empty and null values are written bare, so they can't be told apart from each other
			// in the output.
			if (string.IsNullOrEmpty(field))
				return "";

			// Carriage returns are quoted too, so a field holding "\r\n" stays one record when
			// read back.
			if (field.Contains(",") || field.Contains("\"") || field.Contains("\n") || field.Contains("\r"))
			{
				// Escape quotes by doubling them and wrap in quotes
				return "\"" + field.Replace("\"", "\"\"") + "\"";
			}

			return field;
		}
	}

	/// <summary>
	/// A simple XML writer without external dependencies.
	/// Writes a DataTable as XML with Unicode encoding.
	/// </summary>
	public static class SimpleXmlWriter
	{
		/// <summary>
		/// Writes a DataTable to an XML stream using a schema-ignored XML format.
		/// </summary>
		/// <param name="table">The DataTable to write</param>
		/// <param name="output">The output stream to write to</param>
		public static void WriteDataTableToXml(DataTable table, Stream output)
		{
			if (table == null)
				throw new ArgumentNullException("table");
			if (output == null)
				throw new ArgumentNullException("output");

			// CloseOutput false leaves the caller's stream open, matching the CSV writer; Unicode
			// here means UTF-16.
			var settings = new System.Xml.XmlWriterSettings
			{
				Encoding = Encoding.Unicode,
				CloseOutput = false
			};

			using (var xmlWriter = System.Xml.XmlWriter.Create(output, settings))
			{
				// WriteStartDocument emits the XML declaration before the table data.
				xmlWriter.WriteStartDocument();
				// Use IgnoreSchema to avoid the need for schema information
				table.WriteXml(xmlWriter, XmlWriteMode.IgnoreSchema);
			}
		}
	}
}
