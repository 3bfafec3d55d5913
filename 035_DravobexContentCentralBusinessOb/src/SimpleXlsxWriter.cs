/*
 * Packs a DataTable into a minimal one-sheet XLSX zip. WriteEntry writes four fixed XML parts that
 * chain the package root to xl/worksheets/sheet1.xml, and that sheet is then streamed with an
 * XmlWriter. Row 1 holds the column captions and the data rows follow from row 2. CellReference
 * addresses each cell, and IsNumeric decides between a number cell and an inline string from
 * WriteTextCell.
 */
using System;
using System.Data;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Text;
using System.Xml;

namespace Dravobex.ContentCentral.BusinessObjects
{
	/// <summary>
	/// A simple XLSX writer without external dependencies.
	/// Writes a DataTable as a one-sheet workbook: a header row of column captions, then one row per
	/// data row. Numeric columns become number cells, everything else inline text.
	/// </summary>
	public static class SimpleXlsxWriter
	{
		/// <summary>
		/// Every worksheet element is written in this namespace without a prefix, so the XmlWriter
		/// declares it once as the default namespace on the root.
		/// </summary>
		private const string SpreadsheetNamespace = "http://schemas.openxmlformats.org/spreadsheetml/2006/main";

		/// <summary>
		/// Writes a DataTable to an XLSX stream.
		/// </summary>
		/// <param name="table">The DataTable to write</param>
		/// <param name="output">The output stream to write to</param>
		public static void WriteDataTableToXlsx(DataTable table, Stream output)
		{
			if (table == null)
				throw new ArgumentNullException("table");
			if (output == null)
				throw new ArgumentNullException("output");

			// leaveOpen keeps the caller's stream usable after the archive is disposed, as with the
			// CSV and XML writers.
			using (var archive = new ZipArchive(output, ZipArchiveMode.Create, true))
			{
				// The override part names must match the entry names created below, with a leading
				// slash; the two defaults cover the .rels parts and any other .xml part.
				WriteEntry(archive, "[Content_Types].xml",
					"<?xml version=\"1.0\" encoding=\"UTF-8\" standalone=\"yes\"?>" +
					"<Types xmlns=\"http://schemas.openxmlformats.org/package/2006/content-types\">" +
					"<Default Extension=\"rels\" ContentType=\"application/vnd.openxmlformats-package.relationships+xml\"/>" +
					"<Default Extension=\"xml\" ContentType=\"application/xml\"/>" +
					"<Override PartName=\"/xl/workbook.xml\" ContentType=\"application/vnd.openxmlformats-officedocument.spreadsheetml.sheet.main+xml\"/>" +
					"<Override PartName=\"/xl/worksheets/sheet1.xml\" ContentType=\"application/vnd.openxmlformats-officedocument.spreadsheetml.worksheet+xml\"/>" +
					"</Types>");
				WriteEntry(archive, "_rels/.rels",
					"<?xml version=\"1.0\" encoding=\"UTF-8\" standalone=\"yes\"?>" +
					"<Relationships xmlns=\"http://schemas.openxmlformats.org/package/2006/relationships\">" +
					"<Relationship Id=\"rId1\" Type=\"http://schemas.openxmlformats.org/officeDocument/2006/relationships/officeDocument\" Target=\"xl/workbook.xml\"/>" +
					"</Relationships>");
				// r:id rId1 must match the worksheet relationship Id in
				// xl/_rels/workbook.xml.rels; it is separate from the rId1 of the package
				// relationships.
				WriteEntry(archive, "xl/workbook.xml",
					"<?xml version=\"1.0\" encoding=\"UTF-8\" standalone=\"yes\"?>" +
					"<workbook xmlns=\"" + SpreadsheetNamespace + "\" xmlns:r=\"http://schemas.openxmlformats.org/officeDocument/2006/relationships\">" +
					"<sheets><sheet name=\"Sheet1\" sheetId=\"1\" r:id=\"rId1\"/></sheets>" +
					"</workbook>");
				WriteEntry(archive, "xl/_rels/workbook.xml.rels",
					"<?xml version=\"1.0\" encoding=\"UTF-8\" standalone=\"yes\"?>" +
					"<Relationships xmlns=\"http://schemas.openxmlformats.org/package/2006/relationships\">" +
					"<Relationship Id=\"rId1\" Type=\"http://schemas.openxmlformats.org/officeDocument/2006/relationships/worksheet\" Target=\"worksheets/sheet1.xml\"/>" +
					"</Relationships>");

				// Without a byte order mark the sheet matches the parts from WriteEntry; the
				// nested usings close the writer and entry stream before the archive is disposed.
				using (var stream = archive.CreateEntry("xl/worksheets/sheet1.xml").Open())
				using (var xml = XmlWriter.Create(stream, new XmlWriterSettings { Encoding = new UTF8Encoding(false) }))
				{
					xml.WriteStartDocument(true);
					xml.WriteStartElement("worksheet", SpreadsheetNamespace);
					xml.WriteStartElement("sheetData", SpreadsheetNamespace);

					// Header row
					xml.WriteStartElement("row", SpreadsheetNamespace);
					xml.WriteAttributeString("r", "1");
					// DataColumn.Caption falls back to ColumnName when no caption was set, so each
					// column gets a header text.
					for (int c = 0; c < table.Columns.Count; c++)
						WriteTextCell(xml, c, 1, table.Columns[c].Caption);
					xml.WriteEndElement();

					// Data rows; null and DBNull cells are left out, which leaves them empty.
					int rowNumber = 1;
					foreach (DataRow row in table.Rows)
					{
						// Incremented before use, so the first data row is row 2, directly under
						// the header.
						rowNumber++;
						xml.WriteStartElement("row", SpreadsheetNamespace);
						xml.WriteAttributeString("r", rowNumber.ToString(CultureInfo.InvariantCulture));
						for (int c = 0; c < table.Columns.Count; c++)
						{
							object value = row[c];
							// DBNull is a singleton, so the reference comparison catches database
							// nulls; a skipped cell writes no c element at all.
							if (value == null || value == DBNull.Value)
								continue;
							// No t attribute is written, so the cell takes the default number type
							// and v holds the raw value.
							if (IsNumeric(value))
							{
								xml.WriteStartElement("c", SpreadsheetNamespace);
								xml.WriteAttributeString("r", CellReference(c, rowNumber));
								// Invariant formatting keeps the decimal point: 1234.5m becomes
								// "1234.5" even under a culture that writes "1234,5".
								xml.WriteElementString("v", SpreadsheetNamespace, Convert.ToString(value, CultureInfo.InvariantCulture));
								xml.WriteEndElement();
							}
							else
							{
								// Any other value, such as a DateTime, bool or Guid, is stored as
								// its ToString text under the current culture.
								WriteTextCell(xml, c, rowNumber, value.ToString());
							}
						}
						xml.WriteEndElement();
					}

					xml.WriteEndElement();
					xml.WriteEndElement();
					xml.WriteEndDocument();
				}
			}
		}

		/// <summary>
		/// Disposing the writer closes the entry stream, which ZipArchive in create mode needs
		/// before the next entry can be created.
		/// </summary>
		private static void WriteEntry(ZipArchive archive, string name, string content)
		{
			using (var writer = new StreamWriter(archive.CreateEntry(name).Open(), new UTF8Encoding(false)))
			{
				writer.Write(content);
			}
		}

		/// <summary>
		/// Inline strings keep the text inside the cell, so the package needs no shared strings
		/// part; t="inlineStr" points readers to the is element.
		/// </summary>
		private static void WriteTextCell(XmlWriter xml, int column, int rowNumber, string text)
		{
			xml.WriteStartElement("c", SpreadsheetNamespace);
			xml.WriteAttributeString("r", CellReference(column, rowNumber));
			xml.WriteAttributeString("t", "inlineStr");
			xml.WriteStartElement("is", SpreadsheetNamespace);
			xml.WriteStartElement("t", SpreadsheetNamespace);
			// Keeps leading and trailing spaces of the text.
			xml.WriteAttributeString("xml", "space", null, "preserve");
			xml.WriteString(text ?? string.Empty);
			xml.WriteEndElement();
			xml.WriteEndElement();
			xml.WriteEndElement();
		}

		/// <summary>
		/// A1-style reference: column 0 is A, 25 is Z, 26 is AA.
		/// </summary>
		private static string CellReference(int column, int rowNumber)
		{
			string letters = string.Empty;
			// Bijective base 26: for column 27, n=28 gives 'B', then n=1 gives 'A', then n=0 ends
			// the loop, so row 5 yields "AB5".
			for (int n = column + 1; n > 0; n = (n - 1) / 26)
				letters = (char)('A' + (n - 1) % 26) + letters;
			return letters + rowNumber.ToString(CultureInfo.InvariantCulture);
		}

		/// <summary>
		/// Only these seven boxed types count as numbers; sbyte, ushort, uint and ulong values fall
		/// through to text cells.
		/// </summary>
		private static bool IsNumeric(object value)
		{
			return value is byte || value is short || value is int || value is long
				|| value is float || value is double || value is decimal;
		}
	}
}
