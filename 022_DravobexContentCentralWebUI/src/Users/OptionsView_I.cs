/*
 * User options page view. Language and catalog combo boxes get on-demand data sources, with their
 * selections readable and writable. Boolean preferences cover the classic view, email notices,
 * QCard auto-printing and PDF streaming, plus write-only switches that hide whole option groups.
 * Signature texts each travel with a font name.
 */
using Controls = Dravobex.ASPNET.Controls.MaterialDesign.Controls;
using Dravobex.ASPNET.Controls.MaterialDesign.DataAccess;
using Dravobex.ContentCentral.WebUI.Base;

namespace Dravobex.ContentCentral.WebUI.Users
{
	public interface OptionsView_I : IViewBase
	{
		#region Data Source UI
		OnDemandComboBox2dDataTableDataSource LanguageDataSource { set; }
		string SelectedLanguage { set; get; }
		OnDemandComboBox2dDataTableDataSource CatalogDataSource { set; }
		string SelectedCatalog { set; get; }
		bool CatalogIsVisible { set; }
		bool UseClassicView { set; get; }
		bool SendEmailCopy { set; get; }
		bool SendApprovalMessage { set; get; }
		bool SendWorkQueueMessage { set; get; }
		bool SendZonalRecognitionMessage { set; get; }
		bool AdminSendUnprocessedMessage { set; get; }
		bool AutoPrintQCard { set; get; }
		bool AutoPrintQCardUseDefaultPrinter { set; get; }

		/// <summary>
		/// Write-only and separate from the readable DisablePDFStreaming flag below, so callers
		/// cannot read this state back.
		/// </summary>
		bool PDFStreamingEnabled { set; }
		bool DisablePDFStreaming { set; get; }

		/// <summary>
		/// These visibility switches are write-only; they hide option groups but never report their
		/// state.
		/// </summary>
		bool AdminOptionsIsVisible { set; }
		bool SendEmailCopyIsVisible { set; }
		bool ApprovalQueueOptionsIsVisible { set; }
		bool ZonalRecognitionOptionsIsVisible { set; }
		bool QCardOptionsIsVisible { set; }
		#endregion

		#region Signature UI
		/// <summary>
		/// Each signature text, printed name and initials value is paired with its own font name,
		/// all readable and writable.
		/// </summary>
		string Signature_SignatureText { set; get; }
		string Signature_SignatureTextFontName { set; get; }
		string Signature_PrintedName { set; get; }
		string Signature_PrintedNameFontName { set; get; }
		string Signature_Initials { set; get; }
		string Signature_InitialsFontName { set; get; }
		#endregion
	}
}
