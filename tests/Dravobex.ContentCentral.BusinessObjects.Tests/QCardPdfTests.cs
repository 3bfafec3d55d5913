/*
 * Stores a user, a catalog, a document type and the reserved stop card in the FakeDatabase, then
 * renders a cover sheet with QCardPdf into memory. The PDF is read back with PdfPig to check the
 * page count and the printed text, and to count barcode bars on the cover.
 */
using System;
using System.IO;
using System.Linq;
using Dravobex.ContentCentral.BusinessObjects.ResourceFiles;
using UglyToad.PdfPig;
using UglyToad.PdfPig.Content;
using Xunit;

namespace Dravobex.ContentCentral.BusinessObjects.Tests
{
	public class QCardPdfTests
	{
		// Code 39 draws five bars for each character, the start and stop '*' included.
		private static int Bars(Page page)
		{
			// Bars are counted as filled paths whose bounding box is 54 units high, within one
			// unit, so other filled shapes are not counted.
			return page.Paths.Count(path => path.IsFilled && Math.Abs(path.GetBoundingRectangle().Value.Height - 54) < 1);
		}

		[Fact]
		public void A_cover_sheet_prints_its_title_and_both_barcodes_with_the_stop_sheet_after_it()
		{
			FakeDatabase database = FakeDatabase.Install();
			User user = new User();
			user.AddNew();
			user.Id = Guid.NewGuid();
			user.DomainUserName = @"CORP\carol";
			database.Add(user);
			Guid catalogId = Guid.NewGuid();
			Guid docTypeId = Guid.NewGuid();
			// Catalog and document type rows are added by their source table and linked through
			// CatalogId.
			database.Add(new Catalog().es.Source, new { Id = catalogId, Name = "Accounts Payable" });
			database.Add(new DocType().es.Source, new { Id = docTypeId, CatalogId = catalogId, Name = "Invoice" });
			QCard stop = new QCard();
			stop.AddNew();
			// The stop card is stored under the reserved Id, because CreateQCardPdf is given
			// QCardReserved.Stop and its sheet is expected as page two.
			stop.Id = (int)QCardReserved.Stop;
			stop.Barcode = "STOP";
			database.Add(stop);

			QCard qcard = new QCard();
			qcard.AddNew();
			qcard.Barcode = "3F2A1";
			qcard.ActionEnum = QCardAction.Create;
			qcard.CodingTimeEnum = QCardCodingTime.PostCapture;
			qcard.UserId = user.Id;
			qcard.DocTypeId = docTypeId;
			qcard.FixedPageCount = 3;

			MemoryStream pdf = new MemoryStream();
			new QCardPdf().CreateQCardPdf(qcard, pdf, QCardReserved.Stop, AutoPrintQCardOnOpen.NoPrint);

			using (PdfDocument document = PdfDocument.Open(pdf.ToArray()))
			{
				Assert.Equal(2, document.NumberOfPages);
				Page cover = document.GetPage(1);
				// Spaces are stripped so the checks do not depend on how the extracted text is
				// spaced.
				string text = cover.Text.Replace(" ", "");
				Assert.Contains("3F2A1", text);
				Assert.Contains(QCard.QCardVersionCurrent, text);
				Assert.Contains(LocalizedResources.SR_QCardPdf_CreatePostCapture.Replace(" ", ""), text);
				// There are two barcodes, each framed by start and stop characters. The
				// five-character card barcode gives 5 × (5 + 2) = 35 bars, and the version barcode
				// adds 5 × (its length + 2).
				Assert.Equal(5 * ("3F2A1".Length + 2) + 5 * (QCard.QCardVersionCurrent.Length + 2), Bars(cover));
				Assert.Contains("STOP", document.GetPage(2).Text);
			}
		}
	}
}
