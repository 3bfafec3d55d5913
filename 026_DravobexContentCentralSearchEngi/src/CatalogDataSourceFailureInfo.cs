/*
 * Carries a read-only summary of a catalog data source failure (phase, exception type name,
 * out-of-memory flag, optional document id), fixed once by the constructor.
 */
using System;

namespace Dravobex.ContentCentral.SearchEngine
{

	/// <summary>Catalog 資料來源失敗的摘要：失敗階段、例外型別、是否記憶體不足與文件 Id。</summary>
	public sealed class CatalogDataSourceFailureInfo
	{
		/// <summary>失敗階段代號；未提供時為 Unknown。</summary>
		public string Phase { get; private set; }
		/// <summary>例外型別的 Name；未提供時為 Unknown。</summary>
		public string ExceptionType { get; private set; }
		/// <summary>該例外是否為 OutOfMemoryException 或其子類別。</summary>
		public bool IsOutOfMemory { get; private set; }
		/// <summary>相關文件的 DocumentId；無法取得時為 null。</summary>
		public Guid? DocumentId { get; private set; }

		/// <summary>
		/// Internal, so only this assembly creates instances. Private setters mean values never
		/// change after construction, and isOutOfMemory is stored as given without being checked.
		/// </summary>
		internal CatalogDataSourceFailureInfo(string phase, string exceptionType, bool isOutOfMemory, Guid? documentId)
		{
			Phase = string.IsNullOrEmpty(phase) ? "Unknown" : phase;
			ExceptionType = string.IsNullOrEmpty(exceptionType) ? "Unknown" : exceptionType;
			IsOutOfMemory = isOutOfMemory;
			DocumentId = documentId;
		}
	}

}
