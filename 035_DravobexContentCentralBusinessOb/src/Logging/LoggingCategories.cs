/*
 * Holds the logging category names as string constants so callers pass one agreed spelling.
 */
namespace Dravobex.ContentCentral.BusinessObjects.Logging
{
	/// <summary>
	/// These are const fields, so their values are copied into calling code at compile time, and
	/// changing one needs those callers rebuilt. Some values contain spaces and others do not, so
	/// the value and not the constant's name is what gets recorded.
	/// </summary>
	public class LoggingCategories
	{
		public const string Security = "Security";
		public const string ContentViewer = "Content Viewer";
		public const string CaptureService = "Capture Service";
		public const string CatalogService = "Catalog Service";
		public const string CatalogManager = "Catalog Manager";
		public const string ContentDirector = "Content Director";
		public const string OCR = "OCR";
		public const string Search = "Search";
		public const string QCard = "QCard";
		public const string PDF = "PDF";
		public const string Barcode = "Barcode";
		public const string ODBC = "ODBC";
		public const string Workflow = "Workflow";
		public const string Imaging = "Imaging";
		public const string WorkdayIntegration = "WorkdayIntegration";
		public const string QuickBooksDesktopIntegration = "QuickBooksDesktopIntegration";
		public const string Sage50Integration = "Sage50Integration";
		public const string QuickBooksOnlineIntegration = "QuickBooksOnlineIntegration";
		public const string EpicorIntegration = "EpicorIntegration";
	}
}
