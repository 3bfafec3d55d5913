namespace Dravobex.ContentCentral.WebUI.DocumentDetail {

	/// <summary>
	/// Constants of the document detail page.
	/// </summary>
	public static class Constants {

		/// <summary>
		/// File extensions (lower case, with the dot) the viewer treats specially.
		/// </summary>
		public static class FileType {
			public const string acrobat = ".pdf";
			public const string textFile = ".txt";
			public const string msWord = ".doc";
			public const string msWordXml = ".docx";
			public const string msExcel = ".xls";
			public const string msExcelXml = ".xlsx";
			public const string msExcelXmlMacro = ".xlsm";
			public const string msPowerPoint = ".ppt";
			public const string msPowerPointXml = ".pptx";
			public const string msProject = ".mpp";
			public const string visio = ".vsd";
			public const string autoCAD = ".dwf";
			public const string dwg = ".dwg";
			public const string tif = ".tif";
			public const string tiff = ".tiff";
			public const string emailMessage = ".msg";
			public const string emailEml = ".eml";
			public const string mp4 = ".mp4";
			public const string webm = ".webm";
		}
	}
}
