using System;
using System.Data;
using System.Text;
using EntitySpaces.Interfaces;
using EntitySpaces.DynamicQuery;
using EntitySpaces.Core;

namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	public class DocumentPath : esDocumentPath
	{
		#region Custom Methods - Public		

		/// <summary>
		/// Loads document path for the document version.
		/// </summary>
		/// <param name="docVersionId"></param>
		/// <returns></returns>
		public bool LoadByDocumentVersion(Guid docVersionId)
		{
			StringBuilder sb = new StringBuilder();
			// NOEXPAND makes SQL Server read the indexed view's own index instead of expanding the
			// view definition.
			sb.AppendFormat("SELECT * FROM [{0}] WITH (NOEXPAND)", es.Source);
			sb.AppendFormat(" WHERE [{0}] = @docVersionId", DocumentPathMetadata.ColumnNames.DocumentVersionId);

			esParameters esParams = new esParameters();
			// The version id is passed as a parameter; only the table and column names are
			// formatted into the text.
			esParams.Add("docVersionId", docVersionId);

			return base.Load(esQueryType.Text, sb.ToString(), esParams);
		}

		/// <summary>
		/// Loads document path for the specified document path.
		/// </summary>
		/// <param name="docPath"></param>
		/// <returns></returns>
		public bool LoadByDocPath(string docPath)
		{
			StringBuilder sb = new StringBuilder();
			// Same NOEXPAND view read as LoadByDocumentVersion, filtered by an exact path match.
			sb.AppendFormat("SELECT * FROM [{0}] WITH (NOEXPAND)", es.Source);
			sb.AppendFormat(" WHERE [{0}] = @docPath", DocumentPathMetadata.ColumnNames.DocPath);

			esParameters esParams = new esParameters();
			esParams.Add("docPath", docPath);

			return base.Load(esQueryType.Text, sb.ToString(), esParams);
		}

		#endregion

		#region Object Construction

		public DocumentPath()
		{

		}

		public DocumentPath(DataRow row) : base(row) 
		{
		}

        #endregion
		
		#region IDynamicQuery Members

		override protected IMetadata Meta
		{
			get
			{
				return DocumentPathMetadata.Meta();
			}
		}
		
		DocumentPathQuery query = null;
		/// <summary>
		/// The query is created lazily and cached, so repeated calls build on the same query object
		/// until QueryReset.
		/// </summary>
		override protected esDocumentPathQuery GetDynamicQuery()
		{
			if (null == query)
			{
				query = new DocumentPathQuery();
				this.InitQuery(query);
			}
			return query;
		}
		
        /// <summary>
        /// Retrieve an IDynamicQuery instance based on the current state of
        /// the DocumentPath instance.
        /// </summary>
        /// <returns></returns>
        [System.ComponentModel.Browsable(false)]
		public DocumentPathQuery Query
		{
			get
			{
				if (null == this.query)
				{
					this.query = new DocumentPathQuery();
					this.InitQuery(query);
				}
			
				return this.query;
			}
		}

		/// <summary>
		/// Resets the IDynamicQuery object for more queries
		/// </summary>
		public void QueryReset()
		{
			// Clearing the cached query makes the next Query access start from a fresh, unfiltered
			// query.
			this.query = null;
		}

		/// <summary>
		/// Load with the query
		/// </summary>
		/// <returns></returns>
		public bool Load(DocumentPathQuery query)
		{
			// The supplied query replaces the cached one, so later Query access returns this
			// caller's query.
			this.query = query;
			this.InitQuery(this.query);
			return this.Query.Load();
		}
		#endregion		
	}
}
