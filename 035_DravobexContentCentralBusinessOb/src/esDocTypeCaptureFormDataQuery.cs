/*
 * Abstract dynamic-query base for DocTypeCaptureFormData. Meta points the query at the shared
 * metadata instance, and each column property returns a new esQueryItem with that column's name
 * and type for use in Where clauses, such as the primary-key load.
 */
using System;
using System.Data.SqlClient;
using System.Data.Common;
using EntitySpaces.Interfaces;
using EntitySpaces.Core;

namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	abstract public class esDocTypeCaptureFormDataQuery : esDynamicQuery
	{
		override protected IMetadata Meta
		{
			get
			{
				return DocTypeCaptureFormDataMetadata.Meta();
			}
		}

		public esQueryItem DocTypeCaptureFormId
		{
			get
			{
				return new esQueryItem(this, DocTypeCaptureFormDataMetadata.ColumnNames.DocTypeCaptureFormId, esSystemType.Guid);
			}
		}
		
		public esQueryItem ItemData
		{
			get
			{
				return new esQueryItem(this, DocTypeCaptureFormDataMetadata.ColumnNames.ItemData, esSystemType.ByteArray);
			}
		}

		protected esDocTypeCaptureFormDataQuery()
		{

		}
	}
}
