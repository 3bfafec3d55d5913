/*
 * Base query type whose properties hand out column references built from
 * DocTypeFieldSpentNumericValueMetadata names and types, working against the metadata singleton
 * that Meta returns.
 */
namespace Dravobex.ContentCentral.BusinessObjects
{
  using System;
  using EntitySpaces.Core;
  using EntitySpaces.Interfaces;

	[Serializable]
	abstract public class esDocTypeFieldSpentNumericValueQuery : esDynamicQuery
	{
		override protected IMetadata Meta
		{
			get	{	return DocTypeFieldSpentNumericValueMetadata.Meta();	}
		}

        #region QueryItem Members

        /// <summary>
        /// Builds a fresh esQueryItem on every access, so an expression such as query.Id == id gets
        /// its own item each time.
        /// </summary>
        public esQueryItem Id
        {
            get { return new esQueryItem(this, DocTypeFieldSpentNumericValueMetadata.ColumnNames.Id, esSystemType.Guid); }
        }

        public esQueryItem DocTypeFieldId
        {
            get { return new esQueryItem(this, DocTypeFieldSpentNumericValueMetadata.ColumnNames.DocTypeFieldId, esSystemType.Guid); }
        }

        public esQueryItem SpentValue
        {
            get { return new esQueryItem(this, DocTypeFieldSpentNumericValueMetadata.ColumnNames.SpentValue, esSystemType.Int64); }
        }

		#endregion
		
	}
}
