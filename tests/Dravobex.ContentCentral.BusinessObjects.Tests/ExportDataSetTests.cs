/*
 * Builds export DataSets from document ids with ExportDataSetGenerator, over FakeDatabase rows for
 * documents, their summary rows, the type's fields and each document's field values. The first
 * test expects one table with one row per document: name, catalog and type columns under localized
 * headers, then one column per field. Each field column is headed by the localized field prefix
 * and the display name, holds the text or date value formatted by the field's Format, and follows
 * TemplateFieldOrder. The second test checks that fields hidden in the UI get no column and that a
 * document whose type is Guid.Empty gives no row.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Dravobex.ContentCentral.BusinessObjects.ResourceFiles;
using Xunit;

namespace Dravobex.ContentCentral.BusinessObjects.Tests
{
	public class ExportDataSetTests
	{
		[Fact]
		public void An_export_has_a_row_per_document_with_its_catalog_type_and_named_field_columns()
		{
			FakeDatabase database = FakeDatabase.Install();
			Guid documentId = Guid.NewGuid(), docTypeId = Guid.NewGuid(), numberFieldId = Guid.NewGuid(), dateFieldId = Guid.NewGuid();
			database.Add("Document", new { Id = documentId, DocTypeId = docTypeId });
			database.Add("Document_S", new { DocumentId = documentId, DocTypeId = docTypeId, CurrentBaseName = "INV-42.pdf", CatalogName = "Accounts Payable", DocTypeName = "Invoice" });
			database.Add("DocTypeField", new { Id = numberFieldId, DocTypeId = docTypeId, Name = "InvoiceNumber", DisplayName = "Invoice Number", DataType = "Text", IsLineItem = false, TemplateFieldOrder = 1 });
			// This field carries a Format, so its value is expected as text in that pattern rather
			// than as a DateTime.
			database.Add("DocTypeField", new { Id = dateFieldId, DocTypeId = docTypeId, Name = "InvoiceDate", DisplayName = "Invoice Date", DataType = "Date", Format = "yyyy-MM-dd", IsLineItem = false, TemplateFieldOrder = 2 });
			database.Add("DocumentField", new { Id = Guid.NewGuid(), DocumentId = documentId, DocTypeFieldId = numberFieldId, IndexFieldText = "42" });
			// Text values sit in IndexFieldText and dates in IndexFieldDate; each value row points
			// at its document and at its field definition.
			database.Add("DocumentField", new { Id = Guid.NewGuid(), DocumentId = documentId, DocTypeFieldId = dateFieldId, IndexFieldDate = new DateTime(2024, 3, 5) });

			DataSet export = ExportDataSetGenerator.GenerateFromDocumentIds(new List<Guid> { documentId }, GridColumn.TypeOfGrid.Search, null);

			DataTable table = export.Tables.Cast<DataTable>().Single();
			DataRow row = table.Rows.Cast<DataRow>().Single();
			Assert.Equal("INV-42.pdf", row[LocalizedResources.SR_ColumnHeader_Name]);
			Assert.Equal("Accounts Payable", row[LocalizedResources.SR_ColumnHeader_Catalog]);
			Assert.Equal("Invoice", row[LocalizedResources.SR_ColumnHeader_DocumentType]);
			Assert.Equal("42", row[LocalizedResources.SR_FieldColon + " Invoice Number"]);
			// The yyyy-MM-dd pattern turns the stored date into the ten-character text compared
			// here.
			Assert.Equal("2024-03-05", row[LocalizedResources.SR_FieldColon + " Invoice Date"]);
			// TemplateFieldOrder 1 and 2 set the order of the two field columns.
			Assert.True(table.Columns.IndexOf(LocalizedResources.SR_FieldColon + " Invoice Number") < table.Columns.IndexOf(LocalizedResources.SR_FieldColon + " Invoice Date"));
		}

		[Fact]
		public void Hidden_fields_and_documents_without_a_type_are_left_out()
		{
			FakeDatabase database = FakeDatabase.Install();
			Guid typed = Guid.NewGuid(), untyped = Guid.NewGuid(), docTypeId = Guid.NewGuid();
			database.Add("Document", new { Id = typed, DocTypeId = docTypeId });
			database.Add("Document_S", new { DocumentId = typed, DocTypeId = docTypeId, CurrentBaseName = "a.pdf" });
			// The untyped document has only a Document_S row, and its type id is empty.
			database.Add("Document_S", new { DocumentId = untyped, DocTypeId = Guid.Empty, CurrentBaseName = "b.pdf" });
			database.Add("DocTypeField", new { Id = Guid.NewGuid(), DocTypeId = docTypeId, Name = "Secret", DisplayName = "Secret", DataType = "Text", IsLineItem = false, HideFieldInUI = true });

			DataTable table = ExportDataSetGenerator.GenerateFromDocumentIds(new List<Guid> { typed }, GridColumn.TypeOfGrid.Search, null).Tables[0];
			// The typed document's name is read from the first column.
			Assert.Equal("a.pdf", table.Rows.Cast<DataRow>().Single()[0]);
			Assert.DoesNotContain(table.Columns.Cast<DataColumn>(), column => column.ColumnName.Contains("Secret"));

			// Exporting only the untyped document still returns a table, but one with no rows.
			Assert.Empty(ExportDataSetGenerator.GenerateFromDocumentIds(new List<Guid> { untyped }, GridColumn.TypeOfGrid.Search, null).Tables[0].Rows);
		}
	}
}
